namespace Resources.ResourcesManagement
{
	/// <summary>
	/// Positions in a group table of a tournament stage, counted from 0 (the group winner).
	/// </summary>
	public static class Tabela
	{
		public static class GroupSystem
		{
			public static class TablePosition
			{
				public const int First = 0;
			}
		}
	}
}
