// Stands in for SharpSerializer (Polenter.Serialization.SharpSerializer): the constructor, Serialize(object, Stream)
// and Deserialize(Stream) that the game's saves call. Own format (binary or XML, picked by the constructor), written by
// Core.GraphWriter / read back by Core.GraphReader.
using System.IO;
using Polenter.Serialization.Core;

namespace Polenter.Serialization
{
	public sealed class SharpSerializer
	{
		private readonly bool m_binary;

		/// <param name="binarySerialization">true writes the binary form, false the XML form.</param>
		public SharpSerializer(bool binarySerialization)
		{
			m_binary = binarySerialization;
		}

		/// <summary>Writes the object graph (with its type names) to the stream and leaves the stream open.</summary>
		public void Serialize(object data, Stream stream)
		{
			var l_node = new GraphWriter().ToNode(data);
			if (m_binary)
				BinaryFormat.Write(l_node, stream);
			else
				XmlFormat.Write(l_node, stream);
		}

		/// <summary>Reads one graph written by Serialize from the stream's position; bytes after it are left alone.</summary>
		public object Deserialize(Stream stream)
		{
			var l_node = m_binary ? BinaryFormat.Read(stream) : XmlFormat.Read(stream);
			return new GraphReader().FromNode(l_node);
		}
	}
}
