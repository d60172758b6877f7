namespace Development.Logging
{
	/// <summary>
	/// The game's log: each line names the sender's type (and the level, where the console's kind
	/// does not) and goes to the engine's console as an error (Error, ServiceNetworkError,
	/// CheatingError), a warning (Warning, ToDo) or a message. EditorInfo lines are only written in
	/// the editor. Any object can also log as <c>this.Log(message, level)</c>.
	/// </summary>
	public static class CoreLogger
	{
		public static void Log(this object sender, string message, LogLevel level = LogLevel.Debug)
		{
			if (level == LogLevel.EditorInfo && !UnityEngine.Application.isEditor)
			{
				return;
			}

			// The console already tells an error or a warning apart; any other level is named.
			string l_line = level == LogLevel.Error || level == LogLevel.Warning
				? $"{SenderName(sender)}: {message}"
				: $"{SenderName(sender)} ({level}): {message}";
			switch (level)
			{
				case LogLevel.Error:
				case LogLevel.ServiceNetworkError:
				case LogLevel.CheatingError:
					UnityEngine.Debug.LogError(l_line);
					break;
				case LogLevel.Warning:
				case LogLevel.ToDo:
					UnityEngine.Debug.LogWarning(l_line);
					break;
				default:
					UnityEngine.Debug.Log(l_line);
					break;
			}
		}

		private static string SenderName(object sender)
		{
			switch (sender)
			{
				case null:
					return "-";
				case System.Type l_type:
					return l_type.Name;
				default:
					return sender.GetType().Name;
			}
		}
	}
}
