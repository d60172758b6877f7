// Part of the SharpSerializer stand-in: the binary form. A 4-byte mark, then the nodes depth first; each type name is
// written once and afterwards by its number.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Polenter.Serialization.Core
{
	internal static class BinaryFormat
	{
		private static readonly byte[] s_mark = { (byte)'S', (byte)'S', (byte)'B', 1 };

		public static void Write(Node node, Stream stream)
		{
			using (var l_writer = new BinaryWriter(stream, Encoding.UTF8, true))
			{
				l_writer.Write(s_mark);
				WriteNode(l_writer, node, new Dictionary<string, int>());
			}
		}

		public static Node Read(Stream stream)
		{
			using (var l_reader = new BinaryReader(stream, Encoding.UTF8, true))
			{
				var l_mark = l_reader.ReadBytes(s_mark.Length);
				for (var i = 0; i < s_mark.Length; i++)
					if (l_mark.Length != s_mark.Length || l_mark[i] != s_mark[i])
						throw new InvalidDataException("The stream holds no binary serialized data.");
				return ReadNode(l_reader, new List<string>());
			}
		}

		private static void WriteNode(BinaryWriter writer, Node node, Dictionary<string, int> types)
		{
			writer.Write((byte)node.Kind);
			switch (node.Kind)
			{
				case NodeKind.Null:
					return;
				case NodeKind.Reference:
					writer.Write(node.Id);
					return;
				case NodeKind.Simple:
					WriteType(writer, node.TypeName, types);
					writer.Write(node.Text);
					return;
			}
			writer.Write(node.Id);
			WriteType(writer, node.TypeName, types);
			if (node.Kind == NodeKind.Complex)
			{
				writer.Write(node.Members.Count);
				foreach (var l_member in node.Members)
				{
					writer.Write(l_member.Key);
					WriteNode(writer, l_member.Value, types);
				}
			}
			else
			{
				writer.Write(node.Items.Count);
				foreach (var l_item in node.Items)
					WriteNode(writer, l_item, types);
			}
		}

		private static Node ReadNode(BinaryReader reader, List<string> types)
		{
			var l_node = new Node { Kind = (NodeKind)reader.ReadByte() };
			switch (l_node.Kind)
			{
				case NodeKind.Null:
					return Node.Null;
				case NodeKind.Reference:
					l_node.Id = reader.ReadInt32();
					return l_node;
				case NodeKind.Simple:
					l_node.TypeName = ReadType(reader, types);
					l_node.Text = reader.ReadString();
					return l_node;
				case NodeKind.Complex:
				case NodeKind.Collection:
				case NodeKind.Dictionary:
					break;
				default:
					throw new InvalidDataException("Unknown node kind " + (byte)l_node.Kind + " in the serialized data.");
			}
			l_node.Id = reader.ReadInt32();
			l_node.TypeName = ReadType(reader, types);
			var l_count = reader.ReadInt32();
			for (var i = 0; i < l_count; i++)
			{
				if (l_node.Kind == NodeKind.Complex)
				{
					var l_name = reader.ReadString();
					l_node.Members.Add(new KeyValuePair<string, Node>(l_name, ReadNode(reader, types)));
				}
				else
					l_node.Items.Add(ReadNode(reader, types));
			}
			return l_node;
		}

		private static void WriteType(BinaryWriter writer, string name, Dictionary<string, int> types)
		{
			if (types.TryGetValue(name, out var l_index))
			{
				writer.Write(l_index);
				return;
			}
			writer.Write(types.Count);
			writer.Write(name);
			types.Add(name, types.Count);
		}

		private static string ReadType(BinaryReader reader, List<string> types)
		{
			var l_index = reader.ReadInt32();
			if (l_index == types.Count)
				types.Add(reader.ReadString());
			else if (l_index < 0 || l_index > types.Count)
				throw new InvalidDataException("Type number " + l_index + " of the serialized data is unknown.");
			return types[l_index];
		}
	}
}
