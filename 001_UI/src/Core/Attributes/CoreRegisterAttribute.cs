using System;

namespace Core.Attributes
{
	/// <summary>
	/// Marks a class that the Core container registers (as itself, keyed by its full name, one
	/// instance) when it is built. A registration made for the class in
	/// <see cref="Core.DI.RegisterAssemblyModule"/> stays the one that is resolved.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class CoreRegisterAttribute : Attribute
	{
	}
}
