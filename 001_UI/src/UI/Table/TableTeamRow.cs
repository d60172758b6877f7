using Localization;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Table
{
	/// <summary>
	/// One team's line in a group table: place, flag, name, matches played, the won and lost columns and the points. The
	/// won / lost columns follow the table's tabs: matches (won with the 3:2 wins in brackets, lost with the 2:3 losses),
	/// sets, or small points.
	/// </summary>
	public class TableTeamRow : MonoBehaviour
	{
		[SerializeField] private Image _background;
		[SerializeField] private Text _position;
		[SerializeField] private Image _flag;
		[SerializeField] private Text _teamName;
		[SerializeField] private Text _matchesPlayed;
		[SerializeField] private Text _won;
		[SerializeField] private Text _lost;
		[SerializeField] private Text _points;

		private TournamentGroupTeamInfo _teamInfo;
		private SmartAsset<Sprite> _flagHolder;

		/// <summary>
		/// position counts from 0; the row shows it from 1.
		/// </summary>
		public void Init(TournamentGroupTeamInfo teamInfo, int position, TableManager tableManager,
			TeamsDataManager teamsDataManager, AssetBundleManager assetBundleManager)
		{
			_teamInfo = teamInfo;
			TeamInfo l_team = teamsDataManager.GetTeam(teamInfo.TeamId);

			_position.text = (position + 1).ToString();
			_teamName.text = l_team.TeamTranslatedName().ToUpper();
			_matchesPlayed.text = teamInfo.MatchesPlayed.ToString();
			_points.text = teamInfo.Points.ToString();

			_flagHolder = assetBundleManager.GetAssetFromBundle<Sprite>("flags", l_team.FlagFileName);
			_flag.sprite = _flagHolder.Value;

			tableManager.AddMatchesButtonClickEvent(ShowMatches);
			tableManager.AddSetsButtonClickEvent(ShowSets);
			tableManager.AddLittlePointsButtonClickEvent(ShowSmallPoints);
			ShowMatches();
		}

		public void SetColors(TableColorSet colorSet)
		{
			_background.color = colorSet.BackgroundColor;
			_position.color = colorSet.BaseColor;
			_teamName.color = colorSet.BaseColor;
			_matchesPlayed.color = colorSet.BaseColor;
			_won.color = colorSet.BaseColor;
			_lost.color = colorSet.BaseColor;
			_points.color = colorSet.PointColor;
		}

		private void ShowMatches()
		{
			_won.text = _teamInfo.MatchesWon + " (" + _teamInfo.MatchesWon32 + ")";
			_lost.text = _teamInfo.MatchesLost + " (" + _teamInfo.MatchesLost23 + ")";
		}

		private void ShowSets()
		{
			_won.text = _teamInfo.SetsWon.ToString();
			_lost.text = _teamInfo.SetsLost.ToString();
		}

		private void ShowSmallPoints()
		{
			_won.text = _teamInfo.SmallPointsScored.ToString();
			_lost.text = _teamInfo.SmallPointsLost.ToString();
		}

		private void OnDestroy()
		{
			_flagHolder?.Dispose();
		}
	}
}
