// Stands in for the Firebase Unity SDK's Remote Config (Firebase.RemoteConfig). A fetch asks the web-service stand-in
// at VOLLEYBALL_REMOTE_CONFIG_URL (when set) for its values (a JSON object of texts), and adds the ones the start or a
// test put in with FirebaseRemoteConfig.SetFetchedValue(key, value); it succeeds when it brought any (they become the
// active ones on ActivateFetched), and fails with FetchFailureReason.Error otherwise. GetValue answers the active value,
// else the default the game set, else an empty value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
	public enum LastFetchStatus
	{
		Success,
		Failure,
		Pending
	}

	public enum FetchFailureReason
	{
		Invalid,
		Throttled,
		Error
	}

	public sealed class ConfigInfo
	{
		public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
		public FetchFailureReason LastFetchFailureReason { get; internal set; } = FetchFailureReason.Invalid;
		public DateTime FetchTime { get; internal set; }
		public DateTime ThrottledEndTime { get; internal set; }
	}

	public struct ConfigValue
	{
		private readonly string m_text;

		internal ConfigValue(string text)
		{
			m_text = text;
		}

		public string StringValue
		{
			get { return m_text ?? string.Empty; }
		}

		public bool BooleanValue
		{
			get
			{
				var l_text = StringValue.Trim().ToLowerInvariant();
				return l_text == "true" || l_text == "1" || l_text == "yes" || l_text == "y" || l_text == "on";
			}
		}

		public long LongValue
		{
			get { return long.TryParse(StringValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l_value) ? l_value : 0L; }
		}
	}

	public static class FirebaseRemoteConfig
	{
		private static readonly object s_lock = new object();
		private static readonly Dictionary<string, string> s_defaults = new Dictionary<string, string>();
		private static readonly Dictionary<string, string> s_server = new Dictionary<string, string>();
		private static readonly Dictionary<string, string> s_fetched = new Dictionary<string, string>();
		private static readonly Dictionary<string, string> s_active = new Dictionary<string, string>();

		public static ConfigInfo Info { get; private set; } = new ConfigInfo();

		/// <summary>The hook for the start and tests: a value the next fetch brings (null removes it).</summary>
		public static void SetFetchedValue(string key, object value)
		{
			lock (s_lock)
			{
				if (value == null)
					s_server.Remove(key);
				else
					s_server[key] = ToText(value);
			}
		}

		/// <summary>Forgets defaults, fetched and active values and the last fetch.</summary>
		public static void Clear()
		{
			lock (s_lock)
			{
				s_defaults.Clear();
				s_server.Clear();
				s_fetched.Clear();
				s_active.Clear();
				Info = new ConfigInfo();
			}
		}

		public static void SetDefaults(IDictionary<string, object> defaults)
		{
			lock (s_lock)
			{
				s_defaults.Clear();
				foreach (var l_default in defaults)
					s_defaults[l_default.Key] = ToText(l_default.Value);
			}
		}

		public const string URL_VARIABLE = "VOLLEYBALL_REMOTE_CONFIG_URL";

		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			return Task.Run(() => Fetch(FetchFromServer()));
		}

		/// <summary>The values the server at VOLLEYBALL_REMOTE_CONFIG_URL answers; none when it is unset or can't answer.</summary>
		private static Dictionary<string, string> FetchFromServer()
		{
			var l_values = new Dictionary<string, string>();
			var l_url = Environment.GetEnvironmentVariable(URL_VARIABLE);
			if (string.IsNullOrEmpty(l_url))
				return l_values;
			try
			{
				using (var l_client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(8) })
				using (var l_document = System.Text.Json.JsonDocument.Parse(l_client.GetStringAsync(l_url).GetAwaiter().GetResult()))
				{
					foreach (var l_property in l_document.RootElement.EnumerateObject())
						l_values[l_property.Name] = l_property.Value.ValueKind == System.Text.Json.JsonValueKind.String ? l_property.Value.GetString() : l_property.Value.GetRawText();
				}
			}
			catch (Exception)
			{
				// No answer: the fetch brings what was put in here only.
			}
			return l_values;
		}

		private static void Fetch(Dictionary<string, string> fromServer)
		{
			lock (s_lock)
			{
				foreach (var l_value in s_server)
					fromServer[l_value.Key] = l_value.Value;
				var l_info = new ConfigInfo { FetchTime = Info.FetchTime };
				if (fromServer.Count > 0)
				{
					s_fetched.Clear();
					foreach (var l_value in fromServer)
						s_fetched[l_value.Key] = l_value.Value;
					l_info.LastFetchStatus = LastFetchStatus.Success;
					l_info.FetchTime = DateTime.UtcNow;
				}
				else
				{
					l_info.LastFetchStatus = LastFetchStatus.Failure;
					l_info.LastFetchFailureReason = FetchFailureReason.Error;
				}
				Info = l_info;
			}
		}

		/// <summary>Makes the last fetched values the active ones; false when there was nothing to activate.</summary>
		public static bool ActivateFetched()
		{
			lock (s_lock)
			{
				if (s_fetched.Count == 0)
					return false;
				s_active.Clear();
				foreach (var l_value in s_fetched)
					s_active[l_value.Key] = l_value.Value;
				s_fetched.Clear();
				return true;
			}
		}

		public static ConfigValue GetValue(string key)
		{
			lock (s_lock)
			{
				if (s_active.TryGetValue(key, out var l_text) || s_defaults.TryGetValue(key, out l_text))
					return new ConfigValue(l_text);
				return new ConfigValue(null);
			}
		}

		private static string ToText(object value)
		{
			if (value is bool l_bool)
				return l_bool ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
