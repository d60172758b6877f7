namespace UI.Popups
{
	/// <summary>
	/// A popup's answer: which button closed it, whether "never show again" was ticked, and the caller's own parameter.
	/// </summary>
	public class PopupResult
	{
		public PopupResultType ResultType { get; }

		public string CustomParam { get; }

		public bool NeverShowAgain { get; }

		public PopupResult(PopupResultType resultType, string customParam = null, bool neverShowAgain = false)
		{
			ResultType = resultType;
			CustomParam = customParam;
			NeverShowAgain = neverShowAgain;
		}
	}
}
