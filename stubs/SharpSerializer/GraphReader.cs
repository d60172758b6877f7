// Part of the SharpSerializer stand-in: builds the object graph again from nodes, by the type names they hold.
// Members that the type no longer has are skipped; members the data lacks keep what the constructor gave them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Polenter.Serialization.Core
{
	internal sealed class GraphReader
	{
		private readonly Dictionary<int, object> m_objects = new Dictionary<int, object>();

		public object FromNode(Node node)
		{
			switch (node.Kind)
			{
				case NodeKind.Null:
					return null;
				case NodeKind.Reference:
					if (!m_objects.TryGetValue(node.Id, out var l_seen))
						throw new InvalidOperationException("The serialized data refers to object " + node.Id + " before it is written.");
					return l_seen;
				case NodeKind.Simple:
					return TypeMembers.FromText(TypeMembers.Resolve(node.TypeName), node.Text);
			}

			var l_type = TypeMembers.Resolve(node.TypeName);
			if (l_type.IsArray)
			{
				var l_array = Array.CreateInstance(l_type.GetElementType(), node.Items.Count);
				Remember(node, l_array);
				for (var i = 0; i < node.Items.Count; i++)
					l_array.SetValue(FromNode(node.Items[i]), i);
				return l_array;
			}

			var l_value = Create(l_type);
			Remember(node, l_value);
			switch (node.Kind)
			{
				case NodeKind.Dictionary:
					var l_dictionary = (IDictionary)l_value;
					for (var i = 0; i + 1 < node.Items.Count; i += 2)
						l_dictionary.Add(FromNode(node.Items[i]), FromNode(node.Items[i + 1]));
					break;
				case NodeKind.Collection:
					if (l_value is IList l_list)
					{
						foreach (var l_item in node.Items)
							l_list.Add(FromNode(l_item));
					}
					else
					{
						var l_add = GraphWriter.FindAdd(l_type);
						foreach (var l_item in node.Items)
							l_add.Invoke(l_value, new[] { FromNode(l_item) });
					}
					break;
				case NodeKind.Complex:
					foreach (var l_member in node.Members)
					{
						var l_info = TypeMembers.Find(l_type, l_member.Key);
						if (l_info != null)
							TypeMembers.SetValue(l_info, l_value, FromNode(l_member.Value));
					}
					break;
				default:
					throw new InvalidOperationException("Unknown node kind " + node.Kind + ".");
			}
			return l_value;
		}

		private void Remember(Node node, object value)
		{
			if (node.Id != 0)
				m_objects[node.Id] = value;
		}

		private static object Create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
				| System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
