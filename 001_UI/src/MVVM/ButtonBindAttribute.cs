using System;

namespace MVVM
{
	/// <summary>
	/// Put on a Button field of a View: a click calls the view model's method named by methodName (no parameters, any
	/// access). When canClickPropertyName is given (not null), the view model's property of that name decides whether the
	/// button can be clicked: each change of it (FireOnPropertyChanged) is written to the button's interactable flag.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ButtonBindAttribute : Attribute
	{
		public string MethodName { get; }

		public string CanClickPropertyName { get; }

		public ButtonBindAttribute(string methodName, string canClickPropertyName = null)
		{
			MethodName = methodName;
			CanClickPropertyName = canClickPropertyName;
		}
	}
}
