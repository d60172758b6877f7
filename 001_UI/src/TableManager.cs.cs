/*
 * Builds the group standings table and switches its header between the matches, sets and
 * small-points views. Start reads the text manager, binds the three top buttons, selects the
 * matches view and then creates one row per group. It needs the tournament manager passed through
 * SceneLoader parameters, which Awake picks up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TableManager : MonoBehaviour
{
	public GameObject TableRowPrefabObj;
	public GameObject ContentObj;
	public Text HeaderTeamTitle;
	public Text HeaderWonTitle;
	public Text HeaderLostTitle;
	public Text MatchesBtnText;
	public Text SetsBtnText;
	public Text LittlePointsBtnText;
	public TopBarScript TopBar;
	public Button[] TopButtons;
	public TableColorSet PlayerColorSet;
	public TableColorSet OpponentColorSet;

	private Button MatchesBtn;
	private Button SetsBtn;
	private Button LittlePointsBtn;

	private TextManager vrcTextManager = null;
	private TournamentManager vrcTournamentManager = null;
	private ItemEnlarger vrcItemEnlarger = null;

	// METHODS
	// -----------------------------------------------------	
	private void Awake()
	{
		// The manager is only set when parameters exist; InitPrefabs later reads it without a null
		// check.
		if (SceneLoader.HasParams())
		{
			vrcTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
		}
	}

	void Start()
	{
		vrcItemEnlarger = GetComponent<ItemEnlarger>();

		// Must run before SetMatchesData, which uses the text manager that this call fetches.
		InitText();
		InitButtons();
		InitEvents();
		SetMatchesData();
		InitPrefabs();
	}

	private void InitButtons()
	{
		// Buttons are only bound when exactly three are assigned, in the order matches, sets,
		// small points.
		if (TopButtons != null && TopButtons.Length == 3)
		{
			MatchesBtn = TopButtons[0];
			SetsBtn = TopButtons[1];
			LittlePointsBtn = TopButtons[2];
		}
	}

	private void InitEvents()
	{
		if (MatchesBtn != null) MatchesBtn.onClick.AddListener(OnMatchesBtnClick);
		if (SetsBtn != null) SetsBtn.onClick.AddListener(OnSetsBtnClick);
		if (LittlePointsBtn != null) LittlePointsBtn.onClick.AddListener(OnLittlePointsBtnClick);
	}

	private void InitText()
	{
		vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
		HeaderTeamTitle.text = vrcTextManager.Get("DRUŻYNA");
		MatchesBtnText.text = vrcTextManager.Get("MECZE");
		SetsBtnText.text = vrcTextManager.Get("SETY");
		LittlePointsBtnText.text = vrcTextManager.Get("MAŁE PUNKTY");

		SetTopBarTitle();
	}

	private void SetTopBarTitle()
	{
		if (vrcTournamentManager != null)
		{
			TopBar.SetTitleTranslationLabel(vrcTournamentManager.GetTopBarGroupPhaseTitleTag());
		}
	}
	
	private void SetMatchesData()
	{
		HeaderWonTitle.text = "W (3:2)";
		HeaderLostTitle.text = vrcTextManager.Get("P (2:3)");
		// The index matches TopButtons order, so 0 disables the Matches button.
		lockOnPosition(0);
	}

	private void SetSetsData()
	{
		HeaderWonTitle.text = vrcTextManager.Get("WYG.");
		HeaderLostTitle.text = vrcTextManager.Get("PRZEG.");
		lockOnPosition(1);
	}

	private void SetLittlePointsData()
	{
		HeaderWonTitle.text = vrcTextManager.Get("ZDOB.");
		HeaderLostTitle.text = vrcTextManager.Get("STR.");
		lockOnPosition(2);
	}

	private void lockOnPosition(int position)
	{
		for (int i = 0; i < TopButtons.Length; i++)
		{
			// The button for the current view is made non-interactable, so it cannot be clicked
			// again while that view is shown.
			TopButtons[i].interactable = (i != position);
		}
	}

	private void InitPrefabs()
	{
		// pobranie obecnego stage'a:
		// ---------------------------------
		TournamentStageSaved mCurrentStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();

		TournamentStage mTournamentStage = vrcTournamentManager.Pr_TournamentData.GetStageById(mCurrentStage.Pr_StageId);

		long mPlayerTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
		// tworzenie wierszy tabeli
		// -------------------------------------------
		if (mCurrentStage.ContainsGroups())
		{
			// Every group is sorted first, then rows are created in group id order.
			List<TournamentGroupSaved> mGroupsSorted = mCurrentStage.GetGroupsSortedById();

			foreach (TournamentGroupSaved mGroup in mGroupsSorted)
			{
				TournamentManager.SortTeamsOnGroup(vrcTournamentManager.Pr_TournamentData, mGroup);
			}

			foreach (TournamentGroupSaved mGroup in mGroupsSorted)
			{
				TournamentGroup mRelatedTournamentGroup = mTournamentStage.GetGroupById(mGroup.Pr_GroupId);
				// Falls back to an empty name when the static stage data has no group with this
				// id.
				string mGroupName = (mRelatedTournamentGroup == null ? string.Empty : mRelatedTournamentGroup.Pr_GroupName);
				GameObject mTableRowGroupObj = Instantiate(TableRowPrefabObj);
				mTableRowGroupObj.transform.SetParent(ContentObj.transform, false);
				TableGroupRow mTableGroupRow = mTableRowGroupObj.GetComponent<TableGroupRow>();
				// Passes the player team id and both colour sets so the row can style the player's
				// team differently.
				mTableGroupRow.Init(mGroupName, mPlayerTeamId, PlayerColorSet, OpponentColorSet, mGroup, this, vrcItemEnlarger);
			}
		}
	}

	/// <summary>
	/// Adds an extra listener next to the built-in one from InitEvents. Both run on a click, in the
	/// order they were added.
	/// </summary>
	public void AddMatchesBtnClickEvent(Action vrpCallback)
	{
		if (MatchesBtn != null)
		{
			MatchesBtn.onClick.AddListener(() =>
			{
				vrpCallback.Invoke();
			});
		}
	}

	public void AddSetsBtnClickEvent(Action vrpCallback)
	{
		if (SetsBtn != null)
		{
			SetsBtn.onClick.AddListener(() =>
			{
				vrpCallback.Invoke();
			});
		}
	}

	public void AddLittePointsBtnClickEvent(Action vrpCallback)
	{
		if (LittlePointsBtn != null)
		{
			LittlePointsBtn.onClick.AddListener(() =>
			{
				vrpCallback.Invoke();
			});
		}
	}

	// EVENTS
	// -----------------------------------------------------			
	private void OnMatchesBtnClick()
	{
		// Each handler plays the click sound and then switches the header and the button lock.
		MenuSoundManager.PlayBtnClick(true);

		SetMatchesData();
	}

	private void OnSetsBtnClick()
	{
		MenuSoundManager.PlayBtnClick(true);

		SetSetsData();
	}

	private void OnLittlePointsBtnClick()
	{
		MenuSoundManager.PlayBtnClick(true);

		SetLittlePointsData();
	}
}
