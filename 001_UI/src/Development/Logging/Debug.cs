namespace Development.Logging
{
	/// <summary>
	/// The game's logging facade: a file aliases it over UnityEngine.Debug
	/// (<c>using Debug = Development.Logging.Debug;</c>) so that its logging goes through
	/// <see cref="CoreLogger"/>, not to the engine directly. No file calls a member of it yet, so it
	/// has none.
	/// </summary>
	public static class Debug
	{
	}
}
