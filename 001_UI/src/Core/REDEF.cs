using TeamsAndContenders.Single;

namespace Core
{
	/// <summary>
	/// Redefinitions of older names in the types of the current model.
	/// </summary>
	public static class REDEF
	{
		public static class VRP
		{
			public static class VRP_Player
			{
				public static class Position
				{
					public static class PositionID
					{
						/// <summary>
						/// The libero: the one player the block picks never take as the third
						/// blocker (the older TeamPositionBlock skips it by IsLibero).
						/// </summary>
						public const ContenderPositionName RF = ContenderPositionName.LIBERO;
					}
				}
			}
		}
	}
}
