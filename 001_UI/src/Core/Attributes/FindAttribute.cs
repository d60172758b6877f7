using System;

namespace Core.Attributes
{
	/// <summary>
	/// Marks a field of a component type that is filled, on initialization, with the first
	/// active object of that type found in the loaded scenes (null when there is none).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class FindAttribute : Attribute
	{
	}
}
