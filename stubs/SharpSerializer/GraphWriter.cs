// Part of the SharpSerializer stand-in: turns an object graph into nodes. An object met again is written as a
// reference to its first node, so shared objects and cycles come back as they were.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Polenter.Serialization.Core
{
	internal sealed class GraphWriter
	{
		private readonly Dictionary<object, int> m_ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

		public Node ToNode(object value)
		{
			if (value == null)
				return Node.Null;
			var l_type = value.GetType();
			if (TypeMembers.IsSimple(l_type))
				return new Node { Kind = NodeKind.Simple, TypeName = TypeMembers.NameOf(l_type), Text = TypeMembers.ToText(value) };

			var l_id = 0;
			if (!l_type.IsValueType)
			{
				if (m_ids.TryGetValue(value, out var l_seen))
					return new Node { Kind = NodeKind.Reference, Id = l_seen };
				l_id = m_ids.Count + 1;
				m_ids.Add(value, l_id);
			}

			var l_node = new Node { Id = l_id, TypeName = TypeMembers.NameOf(l_type) };
			if (value is IDictionary l_dictionary)
			{
				l_node.Kind = NodeKind.Dictionary;
				foreach (DictionaryEntry l_entry in l_dictionary)
				{
					l_node.Items.Add(ToNode(l_entry.Key));
					l_node.Items.Add(ToNode(l_entry.Value));
				}
			}
			else if (value is IEnumerable l_items && (value is Array || value is IList || FindAdd(l_type) != null))
			{
				if (value is Array l_array && l_array.Rank != 1)
					throw new NotSupportedException("Arrays of more than one dimension are not serialized: " + l_type);
				l_node.Kind = NodeKind.Collection;
				foreach (var l_item in l_items)
					l_node.Items.Add(ToNode(l_item));
			}
			else
			{
				l_node.Kind = NodeKind.Complex;
				foreach (var l_member in TypeMembers.Of(l_type))
					l_node.Members.Add(new KeyValuePair<string, Node>(l_member.Name, ToNode(TypeMembers.GetValue(l_member, value))));
			}
			return l_node;
		}

		/// <summary>The Add(item) of a collection that is no IList (HashSet, ...).</summary>
		internal static MethodInfo FindAdd(Type type)
		{
			foreach (var l_interface in type.GetInterfaces())
				if (l_interface.IsGenericType && l_interface.GetGenericTypeDefinition() == typeof(ICollection<>))
					return l_interface.GetMethod("Add");
			return null;
		}
	}
}
