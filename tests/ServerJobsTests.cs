using System;
using System.Collections.Generic;
using System.Linq;
using Core.DI;
using Saveable;
using UI;
using UnityEngine;
using VolleyballChampionshipsMultiWebServiceProvider.Types;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs that rest on the web-service stand-in's data and on the host's typing: the catalogue (women's teams),
	/// the news and the CMS popups, the inbox, the bonus code.
	/// </summary>
	[Collection("Game")]
	public class ServerJobsTests : IDisposable
	{
		public void Dispose()
		{
			MenuWalk.CloseOpenPopups();
			EngineHost.Reset();
			EngineHost.SceneLoading = null;
		}

		/// <summary>
		/// J14: Women → the women's Nations Cup → the team screen lists the 32 women's teams; Unlock pays the
		/// current team's price (its men's team's) in stars and unlocks it.
		/// </summary>
		[Fact]
		public void WomensTeamsShowOnTheTeamScreenAndUnlockWithStars()
		{
			MenuWalk.StartToMainMenu();
			MenuWalk.Click("tournamentButton");
			if (MenuWalk.Texts().Contains("This is your first tournament. Would you like to see how to play first?"))
			{
				MenuWalk.Click("negativeButton");
			}
			MenuWalk.Click("button", 3);
			MenuWalk.Click("button", 2);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Difficulty.ToString()));
			MenuWalk.Click("easyButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MatchLength.ToString()));
			MenuWalk.Click("shortButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.SelectTeam.ToString()));
			Assert.Equal(32, Host.SceneObjects.ActiveObjects().Count(o => o.name == "slotButton"));

			var l_store = God.PrayFor<StoreAssets>();
			var l_shop = God.PrayFor<VirtualStoreAssets>();
			int l_stars = l_store.Pr_Stars;
			List<int> l_locked = l_shop.GetTeams().Where(t => t.Pr_Id > 100 && t.Pr_IsLock).Select(t => t.Pr_Id).ToList();
			MenuWalk.Click("unlockButton");

			TeamProduct l_unlocked = l_shop.GetTeams().Single(t => l_locked.Contains(t.Pr_Id) && !t.Pr_IsLock);
			// The price is paid; the first unlocked team's achievement pays less back.
			Assert.True(l_store.Pr_Stars < l_stars);
			Assert.Equal(l_shop.GetTeam(l_unlocked.Pr_Id - 100).Pr_Price, l_unlocked.Pr_Price);
		}

		/// <summary>
		/// The server's price and the player's items reach a women's team product as they do a men's.
		/// </summary>
		[Fact]
		public void ServerPriceAndOwnedItemReachAWomensTeam()
		{
			var l_owned = new Item(105, 0, "team_105", new Currency { Quantity = 333 }, ItemCategory.team, 1);

			VirtualShopState l_state = new VirtualShopState().InitShopItems(new List<Item> { l_owned }, new List<Item> { l_owned });

			TeamProduct l_team = l_state.Pr_Teams.Single(t => t.Pr_Id == 105);
			Assert.Equal(333, l_team.Pr_Price);
			Assert.False(l_team.Pr_IsLock);
			Assert.Equal(l_state.Pr_Teams.Single(t => t.Pr_Id == 6).Pr_Price, l_state.Pr_Teams.Single(t => t.Pr_Id == 106).Pr_Price);
		}
	}
}
