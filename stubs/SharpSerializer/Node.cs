// Part of the SharpSerializer stand-in: the node tree both file forms hold.
using System.Collections.Generic;

namespace Polenter.Serialization.Core
{
	internal enum NodeKind : byte
	{
		Null = 0,
		Reference = 1,
		Simple = 2,
		Complex = 3,
		Collection = 4,
		Dictionary = 5
	}

	/// <summary>
	/// One value of the graph. Simple: TypeName + Text. Complex: Id, TypeName, Members. Collection: Id, TypeName,
	/// Items. Dictionary: Id, TypeName, Items as key, value, key, value... Reference: Id of a node written before.
	/// Id is 0 for value types (they are never shared).
	/// </summary>
	internal sealed class Node
	{
		public NodeKind Kind;
		public int Id;
		public string TypeName;
		public string Text;
		public readonly List<KeyValuePair<string, Node>> Members = new List<KeyValuePair<string, Node>>();
		public readonly List<Node> Items = new List<Node>();

		public static readonly Node Null = new Node { Kind = NodeKind.Null };
	}
}
