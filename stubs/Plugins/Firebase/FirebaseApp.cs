// Stands in for the Firebase Unity SDK's app module (Firebase.FirebaseApp, DependencyStatus, AppOptions): the
// dependency check answers Available at once, and the default app keeps the options the game sets.
using System;
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableDisabled,
		UnavailableOther
	}

	public sealed class AppOptions
	{
		public Uri DatabaseUrl { get; set; }
	}

	public sealed class FirebaseApp
	{
		private static readonly FirebaseApp s_defaultInstance = new FirebaseApp();

		public static FirebaseApp DefaultInstance
		{
			get { return s_defaultInstance; }
		}

		public AppOptions Options { get; } = new AppOptions();

		public static DependencyStatus CheckDependencies()
		{
			return DependencyStatus.Available;
		}

		/// <summary>Nothing is missing here, so the task is already complete.</summary>
		public static Task FixDependenciesAsync()
		{
			return Task.CompletedTask;
		}
	}
}
