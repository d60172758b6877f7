using System;

namespace Core.Attributes
{
	/// <summary>
	/// Marks a field that is filled from the Core container (by the field's type) when its owner
	/// is initialized: on Awake for a CoreBehaviour, through
	/// <see cref="Core.DI.RuntimeDependencyProvider.ResolveMyDependencies"/> for other objects.
	/// On an auto property write <c>[field: CoreInject]</c>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class CoreInjectAttribute : Attribute
	{
	}
}
