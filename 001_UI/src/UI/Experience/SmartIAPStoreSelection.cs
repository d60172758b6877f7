namespace UI.Experience
{
	/// <summary>
	/// The store SmartIAP sells through.
	/// </summary>
	public enum SmartIAPStoreSelection
	{
		GooglePlayStore
	}
}
