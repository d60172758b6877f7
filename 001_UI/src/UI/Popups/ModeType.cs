namespace UI.Popups
{
	/// <summary>
	/// Mode ids handed to the match set-up, in the place of its ball id (the other screens pass 1 there).
	/// </summary>
	public static class ModeType
	{
		public const int Play = 1;
	}
}
