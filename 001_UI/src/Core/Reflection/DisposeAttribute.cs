using System;

namespace Core.Reflection
{
	/// <summary>
	/// Marks a field whose value is released when its owner is disposed: an IDisposable value is
	/// disposed, and so is every IDisposable element of a collection value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DisposeAttribute : Attribute
	{
	}
}
