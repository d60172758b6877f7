using System;

namespace MVVM
{
	/// <summary>
	/// Put on a Text field of a View: the text shows the view model's member of the same name and follows each of its
	/// changes (FireOnPropertyChanged).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class TextBindAttribute : Attribute
	{
	}
}
