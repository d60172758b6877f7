// The start's stand-in for what the editor wired by hand in the side jobs' scenes (daily rewards, academy): lists of
// slots and prefabs that the generic fill of SceneObjects can't give, and the buttons whose clicks were set in the
// editor.
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	internal static class SideJobsScenes
	{
		internal static void Arrange(SceneName scene)
		{
			switch (scene)
			{
				case SceneName.EveryDayPointsLegacy:
					ArrangeEveryDayPointsLegacy();
					break;
				case SceneName.Academy:
					ArrangeAcademy();
					break;
			}
		}

		/// <summary>
		/// Five day tiles (days 1 to 5), each with a pick-up button that claims its day.
		/// </summary>
		private static void ArrangeEveryDayPointsLegacy()
		{
			var l_grid = UnityEngine.Object.FindObjectOfType<UI.EveryDayPointsLegacy.EveryDayPointsGridManagerLegacy>();
			if (l_grid == null)
			{
				return;
			}
			SceneObjects.Fill(l_grid.GetComponent<EveryDayPointsTimer>(), 0);
			l_grid.Items = new EveryDayPointsGridItemLegacy[5];
			for (int l_day = 1; l_day <= 5; l_day++)
			{
				var l_tile = new GameObject("day" + l_day);
				l_tile.transform.SetParent(l_grid.transform, false);
				EveryDayPointsGridItemLegacy l_item = l_tile.AddComponent<EveryDayPointsGridItemLegacy>();
				l_item.Day = l_day;
				SceneObjects.Fill(l_item, 0);
				l_item.StarsText = new[] { l_item.StarText };
				var l_button = new GameObject("pickUpDay" + l_day);
				l_button.transform.SetParent(l_item.DayPickUpObj.transform, false);
				l_button.AddComponent<Button>().onClick.AddListener(l_item.OnPickUpBtnClick);
				l_grid.Items[l_day - 1] = l_item;
			}
		}

		/// <summary>
		/// The shop's product entry and redeem-code entry prefabs.
		/// </summary>
		private static void ArrangeAcademy()
		{
			var l_academy = UnityEngine.Object.FindObjectOfType<UI.Academy.AcademySceneManager>();
			if (l_academy == null)
			{
				return;
			}
			GameObject l_shopItem = Field<GameObject>(l_academy, "_shopItemPrefab");
			SceneObjects.Fill(l_shopItem.AddComponent<UI.Academy.ShopItem>(), 0);
			l_shopItem.AddComponent<Button>();

			GameObject l_redeem = Field<GameObject>(l_academy, "_redeemBonusCodePrefab");
			l_redeem.AddComponent<Button>();
		}

		private static T Field<T>(object target, string name, T value = null) where T : class
		{
			var l_field = target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			if (value != null)
			{
				l_field.SetValue(target, value);
			}
			return (T)l_field.GetValue(target);
		}
	}
}
