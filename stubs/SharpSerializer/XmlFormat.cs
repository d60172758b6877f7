// Part of the SharpSerializer stand-in: the XML form. One element per node: null, ref, simple, complex, collection,
// dictionary; the member name of a complex object's child is its "name" attribute.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Polenter.Serialization.Core
{
	internal static class XmlFormat
	{
		public static void Write(Node node, Stream stream)
		{
			using (var l_writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, CloseOutput = false }))
				ToElement(node, null).WriteTo(l_writer);
		}

		public static Node Read(Stream stream)
		{
			using (var l_reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = false }))
				return FromElement(XElement.Load(l_reader, LoadOptions.PreserveWhitespace));
		}

		private static XElement ToElement(Node node, string memberName)
		{
			var l_element = new XElement(node.Kind.ToString().ToLowerInvariant());
			if (memberName != null)
				l_element.SetAttributeValue("name", memberName);
			if (node.Kind == NodeKind.Null)
				return l_element;
			if (node.Kind == NodeKind.Reference || node.Id != 0)
				l_element.SetAttributeValue("id", node.Id.ToString(CultureInfo.InvariantCulture));
			if (node.Kind == NodeKind.Reference)
				return l_element;
			l_element.SetAttributeValue("type", node.TypeName);
			if (node.Kind == NodeKind.Simple)
				l_element.Value = node.Text;
			else if (node.Kind == NodeKind.Complex)
				l_element.Add(node.Members.Select(m => ToElement(m.Value, m.Key)));
			else
				l_element.Add(node.Items.Select(i => ToElement(i, null)));
			return l_element;
		}

		private static Node FromElement(XElement element)
		{
			if (!Enum.TryParse(element.Name.LocalName, true, out NodeKind l_kind))
				throw new InvalidDataException("Unknown element " + element.Name + " in the serialized data.");
			if (l_kind == NodeKind.Null)
				return Node.Null;
			var l_id = (string)element.Attribute("id");
			var l_node = new Node
			{
				Kind = l_kind,
				Id = l_id == null ? 0 : int.Parse(l_id, CultureInfo.InvariantCulture),
				TypeName = (string)element.Attribute("type")
			};
			if (l_kind == NodeKind.Simple)
				l_node.Text = element.Value;
			else if (l_kind == NodeKind.Complex)
				foreach (var l_child in element.Elements())
					l_node.Members.Add(new System.Collections.Generic.KeyValuePair<string, Node>((string)l_child.Attribute("name"), FromElement(l_child)));
			else if (l_kind != NodeKind.Reference)
				foreach (var l_child in element.Elements())
					l_node.Items.Add(FromElement(l_child));
			return l_node;
		}
	}
}
