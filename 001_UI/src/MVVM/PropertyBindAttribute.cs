using System;

namespace MVVM
{
	/// <summary>
	/// Put on a property of a View: its setter receives the value of the view model's member of the same name each time
	/// the view model announces it (FireOnPropertyChanged). Getters of such properties are not read by the binding.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class PropertyBindAttribute : Attribute
	{
	}
}
