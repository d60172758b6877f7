using System;

namespace Core.Attributes
{
	/// <summary>
	/// Marks a field of a component type that is filled, on initialization, with the component
	/// of that type on the owner's own GameObject (null when there is none).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class GetAttribute : Attribute
	{
	}
}
