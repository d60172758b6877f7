namespace UI.Difficulty
{
	using Controls;

	/// <summary>
	/// Difficulty scene rules.
	/// </summary>
	public class DifficultySceneRules : SceneRules
	{
		#region Public

		/// <summary>
		/// Raises the go back event.
		/// </summary>
		public override void OnGoBack()
		{
			// we don't allow going back
		}
		#endregion
	}
}
