// Stand-in for the game's web service and match server (see README, "Stand-ins"). Filled in by the libraries' work.
namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
		}
	}
}
