// Stands in for the Firebase Unity SDK's Realtime Database (Firebase.Database): a tree of values kept in memory.
// The tree holds what the start or a test put in with FirebaseDatabase.SetValue(path, value) (a value: string, bool,
// long, double, or an IDictionary<string, object> of children), and what the database at VOLLEYBALL_FIREBASE_URL (the
// web-service stand-in) answers for a path when a handler is added there (GET <url><path>.json); all else is absent.
// A ValueChanged handler is called once with the current value when it is added and again whenever a value at,
// above or below its path changes (through SetValue or RunTransaction).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Database
{
	public sealed class FirebaseDatabase
	{
		private static readonly FirebaseDatabase s_defaultInstance = new FirebaseDatabase();

		private readonly object m_lock = new object();
		private readonly Dictionary<string, object> m_root = new Dictionary<string, object>();
		private readonly List<KeyValuePair<string, EventHandler<ValueChangedEventArgs>>> m_listeners = new List<KeyValuePair<string, EventHandler<ValueChangedEventArgs>>>();

		public static FirebaseDatabase DefaultInstance
		{
			get { return s_defaultInstance; }
		}

		public DatabaseReference GetReference(string path)
		{
			return new DatabaseReference(this, Normalize(path));
		}

		/// <summary>The hook for the start and tests: puts a value (or a tree of values, or null to remove) at the path.</summary>
		public static void SetValue(string path, object value)
		{
			s_defaultInstance.Write(Normalize(path), value);
		}

		/// <summary>Empties the tree and drops every ValueChanged handler.</summary>
		public static void Clear()
		{
			lock (s_defaultInstance.m_lock)
			{
				s_defaultInstance.m_root.Clear();
				s_defaultInstance.m_listeners.Clear();
			}
		}

		internal static string Normalize(string path)
		{
			return string.Join("/", (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
		}

		internal object Read(string path)
		{
			lock (m_lock)
				return Copy(Find(path));
		}

		internal void Write(string path, object value)
		{
			lock (m_lock)
			{
				var l_keys = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				if (l_keys.Length == 0)
				{
					m_root.Clear();
					if (Copy(value) is Dictionary<string, object> l_children)
						foreach (var l_child in l_children)
							m_root[l_child.Key] = l_child.Value;
				}
				else
				{
					var l_parent = m_root;
					for (var i = 0; i < l_keys.Length - 1; i++)
					{
						if (!(l_parent.TryGetValue(l_keys[i], out var l_next) && l_next is Dictionary<string, object> l_nextChildren))
						{
							l_nextChildren = new Dictionary<string, object>();
							l_parent[l_keys[i]] = l_nextChildren;
						}
						l_parent = l_nextChildren;
					}
					var l_copy = Copy(value);
					if (l_copy == null)
						l_parent.Remove(l_keys[l_keys.Length - 1]);
					else
						l_parent[l_keys[l_keys.Length - 1]] = l_copy;
				}
			}
			Notify(path);
		}

		internal void AddListener(string path, EventHandler<ValueChangedEventArgs> handler, DatabaseReference sender)
		{
			var l_fetched = FetchFromServer(path);
			if (l_fetched != null)
				Write(path, l_fetched);
			lock (m_lock)
				m_listeners.Add(new KeyValuePair<string, EventHandler<ValueChangedEventArgs>>(path, handler));
			handler(sender, new ValueChangedEventArgs(new DataSnapshot(path, Read(path))));
		}

		internal void RemoveListener(string path, EventHandler<ValueChangedEventArgs> handler)
		{
			lock (m_lock)
			{
				var l_index = m_listeners.FindLastIndex(l => l.Key == path && l.Value == handler);
				if (l_index >= 0)
					m_listeners.RemoveAt(l_index);
			}
		}

		/// <summary>The value the database at VOLLEYBALL_FIREBASE_URL holds at the path; null when unset, absent or unreachable.</summary>
		private static object FetchFromServer(string path)
		{
			var l_url = Environment.GetEnvironmentVariable("VOLLEYBALL_FIREBASE_URL");
			if (string.IsNullOrEmpty(l_url))
				return null;
			try
			{
				using (var l_client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(8) })
				{
					var l_response = l_client.GetAsync(l_url.TrimEnd('/') + "/" + path + ".json").GetAwaiter().GetResult();
					if (!l_response.IsSuccessStatusCode)
						return null;
					using (var l_document = System.Text.Json.JsonDocument.Parse(l_response.Content.ReadAsStringAsync().GetAwaiter().GetResult()))
						return FromJson(l_document.RootElement);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static object FromJson(System.Text.Json.JsonElement element)
		{
			switch (element.ValueKind)
			{
				case System.Text.Json.JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(p => p.Name, p => FromJson(p.Value));
				case System.Text.Json.JsonValueKind.String:
					return element.GetString();
				case System.Text.Json.JsonValueKind.Number:
					return element.TryGetInt64(out var l_long) ? (object)l_long : element.GetDouble();
				case System.Text.Json.JsonValueKind.True:
				case System.Text.Json.JsonValueKind.False:
					return element.GetBoolean();
				default:
					return null;
			}
		}

		private void Notify(string changedPath)
		{
			List<KeyValuePair<string, EventHandler<ValueChangedEventArgs>>> l_affected;
			lock (m_lock)
				l_affected = m_listeners.Where(l => IsWithin(l.Key, changedPath) || IsWithin(changedPath, l.Key)).ToList();
			foreach (var l_listener in l_affected)
				l_listener.Value(new DatabaseReference(this, l_listener.Key), new ValueChangedEventArgs(new DataSnapshot(l_listener.Key, Read(l_listener.Key))));
		}

		private static bool IsWithin(string path, string ancestor)
		{
			return ancestor.Length == 0 || path == ancestor || path.StartsWith(ancestor + "/", StringComparison.Ordinal);
		}

		private object Find(string path)
		{
			object l_node = m_root;
			foreach (var l_key in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!(l_node is Dictionary<string, object> l_children) || !l_children.TryGetValue(l_key, out l_node))
					return null;
			}
			return l_node is Dictionary<string, object> l_dictionary && l_dictionary.Count == 0 ? null : l_node;
		}

		/// <summary>A deep copy, so that what callers hold never changes under them.</summary>
		internal static object Copy(object value)
		{
			if (value is IDictionary<string, object> l_children)
			{
				var l_copy = new Dictionary<string, object>();
				foreach (var l_child in l_children)
				{
					var l_value = Copy(l_child.Value);
					if (l_value != null)
						l_copy[l_child.Key] = l_value;
				}
				return l_copy.Count == 0 ? null : l_copy;
			}
			return value;
		}
	}

	public sealed class DatabaseReference
	{
		private readonly FirebaseDatabase m_database;
		private readonly string m_path;

		internal DatabaseReference(FirebaseDatabase database, string path)
		{
			m_database = database;
			m_path = path;
		}

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(m_database, FirebaseDatabase.Normalize(m_path + "/" + pathString));
		}

		public event EventHandler<ValueChangedEventArgs> ValueChanged
		{
			add { m_database.AddListener(m_path, value, this); }
			remove { m_database.RemoveListener(m_path, value); }
		}

		/// <summary>
		/// Runs the handler on a copy of the current value; Success writes the changed copy back and answers its
		/// snapshot, Abort fails the task and changes nothing.
		/// </summary>
		public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
		{
			var l_data = new MutableData(m_database.Read(m_path));
			TransactionResult l_result;
			try
			{
				l_result = transaction(l_data);
			}
			catch (Exception e)
			{
				return Task.FromException<DataSnapshot>(e);
			}
			if (!l_result.IsSuccess)
				return Task.FromException<DataSnapshot>(new DatabaseException("The transaction was aborted."));
			m_database.Write(m_path, l_result.Data.Value);
			return Task.FromResult(new DataSnapshot(m_path, m_database.Read(m_path)));
		}
	}

	public sealed class DataSnapshot
	{
		private readonly string m_path;
		private readonly object m_value;

		internal DataSnapshot(string path, object value)
		{
			m_path = path;
			m_value = value;
		}

		public bool Exists
		{
			get { return m_value != null; }
		}

		/// <summary>A leaf value, or an IDictionary&lt;string, object&gt; of children, or null when absent.</summary>
		public object Value
		{
			get { return FirebaseDatabase.Copy(m_value); }
		}

		public DataSnapshot Child(string path)
		{
			object l_node = m_value;
			foreach (var l_key in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!(l_node is Dictionary<string, object> l_children) || !l_children.TryGetValue(l_key, out l_node))
				{
					l_node = null;
					break;
				}
			}
			return new DataSnapshot(FirebaseDatabase.Normalize(m_path + "/" + path), l_node);
		}
	}

	/// <summary>The value a transaction works on; Child(...).Value = x writes into the whole.</summary>
	public sealed class MutableData
	{
		private readonly MutableData m_root;
		private readonly string[] m_keys;
		private object m_value;

		internal MutableData(object value)
		{
			m_root = this;
			m_keys = new string[0];
			m_value = value;
		}

		private MutableData(MutableData root, string[] keys)
		{
			m_root = root;
			m_keys = keys;
		}

		public object Value
		{
			get
			{
				var l_node = m_root.m_value;
				foreach (var l_key in m_keys)
				{
					if (!(l_node is Dictionary<string, object> l_children) || !l_children.TryGetValue(l_key, out l_node))
						return null;
				}
				return l_node;
			}
			set
			{
				if (m_keys.Length == 0)
				{
					m_root.m_value = FirebaseDatabase.Copy(value);
					return;
				}
				if (!(m_root.m_value is Dictionary<string, object> l_node))
				{
					l_node = new Dictionary<string, object>();
					m_root.m_value = l_node;
				}
				for (var i = 0; i < m_keys.Length - 1; i++)
				{
					if (!(l_node.TryGetValue(m_keys[i], out var l_next) && l_next is Dictionary<string, object> l_nextChildren))
					{
						l_nextChildren = new Dictionary<string, object>();
						l_node[m_keys[i]] = l_nextChildren;
					}
					l_node = l_nextChildren;
				}
				if (value == null)
					l_node.Remove(m_keys[m_keys.Length - 1]);
				else
					l_node[m_keys[m_keys.Length - 1]] = FirebaseDatabase.Copy(value);
			}
		}

		public MutableData Child(string path)
		{
			return new MutableData(m_root, m_keys.Concat(path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
		}
	}

	public sealed class TransactionResult
	{
		internal bool IsSuccess { get; private set; }
		internal MutableData Data { get; private set; }

		public static TransactionResult Success(MutableData resultData)
		{
			return new TransactionResult { IsSuccess = true, Data = resultData };
		}

		public static TransactionResult Abort()
		{
			return new TransactionResult();
		}
	}

	public sealed class ValueChangedEventArgs : EventArgs
	{
		internal ValueChangedEventArgs(DataSnapshot snapshot)
		{
			Snapshot = snapshot;
		}

		public DataSnapshot Snapshot { get; }

		/// <summary>Always null: the in-memory tree cannot fail to answer.</summary>
		public DatabaseError DatabaseError
		{
			get { return null; }
		}
	}

	public sealed class DatabaseError
	{
		public string Message { get; internal set; }
	}

	public sealed class DatabaseException : Exception
	{
		internal DatabaseException(string message) : base(message)
		{
		}
	}
}
