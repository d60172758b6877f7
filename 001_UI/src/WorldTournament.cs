using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the group and knockout phases, simulates the matches the player does not play, and saves
/// progress after each step that changes it.
/// </summary>
public class WorldTournament : I_Tournament
{
    /// <summary>
    /// Flaga, ktora mowi czy popup o koncu gry zostal juz pokazany
    /// </summary>
    private bool vrcGameOverPopupHasBeenShowed { get; set; }

    /// <summary>
    /// Flaga, ktora mowi czy turniej ernadomowy, czy nie
    /// </summary>
    private bool vrcRandomTournament { get; set; }

    /// <summary>
    /// Identyfikator druzyny gracza
    /// </summary>
    private int vrcPlayerTeamId { get; set; }

    /// <summary>
    /// Flaga, ktora okresla kto wykonuje serw w pierwszym secie
    /// </summary>
    private bool vrcPlayerTeamIsUp { get; set; }

    /// <summary>
    /// Flaga, ktora okresla dlugosc seta
    /// </summary>
    private int vrcSetLength { get; set; }

    /// <summary>
    /// Flaga, ktora okresla dlugosc pojedynczego tie breaka
    /// </summary>
    private int vrcTieBreakLength { get; set; }

	/// <summary>
	/// Flaga, ktora okresla poziom trudnosci turnieju
	/// </summary>
	private En_DifficultyLevel vrcTournamentDifficulty { get; set; }

	/// <summary>
	/// Faza, na ktorej aktualnie znajduje sie turniej
	/// </summary>
	private En_TournamentPhase vrcCurrentPhase;

    /// <summary>
    /// Faza grupowa posiadajaca wszystkie informacje na jej temat
    /// </summary>
    private GroupPhase vrcGroupPhase;

    /// <summary>
    /// Faza pucharowa posiadajaca wszystkie informacje na jej temat
    /// </summary>
    private PlayoffsPhase vrcPlayoffsPhase;

    /// <summary>
    /// Obiekt zawierajacy harmonagram gier turniejowych
    /// </summary>
    private I_TournamentSchedule vrcTournamentSchedule;

    /// <summary>
    /// Lista dni meczowych dla turnieju
    /// </summary>
    private List<MatchDay> vrcMatchesDayList;

    /// <summary>
    /// Lista druzyn dokonczowch wszystkie informacje na ich temat
    /// </summary>
    private List<Team> vrcTeamList;

    /// <summary>
    /// Lista druzyn biorace udzial w turnieju wraz z ich punktacja na ten moment
    /// </summary>
    private List<TournamentParticipant> vrcParticipantsList;

    /// <summary>
    /// Konstruktor tworzacy nowy turniej w oparciu o wybrane przez gracza parametry
    /// </summary>
    /// <param name="vrpRandomTournament">Flaga, ktora mowi czy turniej ernadomowy, czy nie</param>
    /// <param name="vrpPlayerTeamId">Identyfikator druzyny gracza</param>
    /// <param name="vrpSetLength">Flaga, ktora okresla dlugosc seta</param>
    /// <param name="vrpTieBreakLength">Flaga, ktora okresla dlugosc pojedynczego tie breaka</param>
    /// <param name="vrpDifficulty">Parametr okreslajacy poziom trudnosci turnieju</param>
    public WorldTournament(bool vrpRandomTournament, int vrpPlayerTeamId, int vrpSetLength, int vrpTieBreakLength, En_DifficultyLevel vrpDifficulty)
    {
        this.vrcCurrentPhase = En_TournamentPhase.Group;
        this.vrcPlayerTeamIsUp = false;

        this.LoadTeams();
        this.LoadMatchesDay();
        this.vrcParticipantsList = new List<TournamentParticipant>();
        // The schedule and both phase objects need the match days that were loaded just before.
        this.vrcTournamentSchedule = new OfficialTournamentSchedule(vrcMatchesDayList);
        this.vrcGroupPhase = new GroupPhase(this, vrpRandomTournament);
        this.vrcPlayoffsPhase = new PlayoffsPhase(this);
        this.vrcRandomTournament = vrpRandomTournament;
        this.vrcPlayerTeamId = vrpPlayerTeamId;
        this.vrcSetLength = vrpSetLength;
        this.vrcTieBreakLength = vrpTieBreakLength;
        this.vrcTournamentDifficulty = vrpDifficulty;

        // Runs last because the group phase reads settings and participants from this object.
        this.GenerateDataForPhase();
    }

    /// <summary>
    /// Konstruktor tworzacy jedna z faz turneju w oparciu o dane wczytane wczesniej
    /// </summary>
    /// <param name="vrpGameState">Obiekt posiadajacy wszystkie infomracje o turnieju wczytane z pliku</param>
    public WorldTournament(GameStateData vrpGameState)
    {
        this.vrcPlayerTeamIsUp = false;

        this.LoadTeams();
        this.LoadMatchesDay();
        this.vrcTournamentSchedule = new OfficialTournamentSchedule(vrcMatchesDayList);
        // This constructor does not set the random flag and does not build the participant list,
        // because LoadTournament restores the participants from the saved state.
        this.vrcGroupPhase = new GroupPhase(this);
        this.vrcPlayoffsPhase = new PlayoffsPhase(this);
        this.LoadTournament(vrpGameState);
    }

    /// <summary>
    /// Metoda, ktora wczytuje dane o dniach meczowych z pliku xml
    /// </summary>
    private void LoadMatchesDay()
    {
        this.vrcMatchesDayList = MatchesDayLoader.LoadMatchesDayFromXML();
    }

    /// <summary>
    /// Metoda, ktora wczytuje dane o druzynach z pliku xml
    /// </summary>
    private void LoadTeams()
    {
        this.vrcTeamList = TeamDataLoader.LoadTeamsDataFromXML();
		TeamPlayersLoader.LoadPlayerNames(ref this.vrcTeamList);
    }

    /// <summary>
    /// Metoda, ktora zwraca identyfikaotr druzyny gracza
    /// </summary>
    /// <returns>Identyfikator druzyny gracza</returns>
    public int GetPlayerTeamId()
    {
        return this.vrcPlayerTeamId;
    }

    /// <summary>
    /// Metoda, ktora sprawdza czy to druzyna gracza ma zaczac turniej
    /// </summary>
    /// <returns>False, jesli nie ma, true wppw</returns>
    public bool IsPlayerTeamUp()
    {
        return this.vrcPlayerTeamIsUp;
    }

    /// <summary>
    /// Metoda, ktora sprawdza czy aktualna faza turnieu sie zakonczyla
    /// </summary>
    /// <returns>True, jesli tak, false, jesli nie</returns>
    public bool CheckIfPhaseFinished()
    {
        I_TournamentPhase phase = this.GetPhaseLogic();

        return phase.IsPhaseFinished();
    }

    /// <summary>
    /// Metoda, ktora wykonuje logike, kiedy aktualna faza turnieju byla pierwsza po rozpoczeciu turnieju
    /// </summary>
    /// <returns>True, jesli faza wystartowala, false wpp</returns>
    public bool CheckIfPhaseStarted()
    {
        // Indexes the first match directly, so it throws if the current phase has no matches.
        TournamentMatch closestPlayerMatch = this.GetMatchesList()[0];

        if (closestPlayerMatch != null && closestPlayerMatch.IsMatchEnded() == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Metoda, ktora zwraca liczbe grup
    /// </summary>
    /// <returns>Liczba grup</returns>
    public int GetGroupCount()
    {
        return 4;
    }

    /// <summary>
    /// Metoda, ktora zwraca wielkosc grupy
    /// </summary>
    /// <returns>Wielkosc grupy</returns>
    public int GetTeamsOnGroup()
    {
        return 4;
    }

    /// <summary>
    /// Metoda,ktora odczytuje aktualna faze turnieju
    /// </summary>
    /// <returns>Aktualna faza turnieju</returns>
    public En_TournamentPhase GetCurrentPhase()
    {
        return this.vrcCurrentPhase;
    }

    /// <summary>
    /// Metoda, ktora przechodzi do nastepnej fazy turnieju
    /// </summary>
    public void ProceedToNextPhase()
    {
        // Relies on the order of En_TournamentPhase, and the next phase logic is built from the
        // new value.
        this.vrcCurrentPhase = this.vrcCurrentPhase + 1;

		this.GenerateDataForPhase();

		// Saves after the next phase data is generated, so a saved game never points to a phase
		// whose matches are empty.
		GameHelper.SaveGameState(this);
    }

    /// <summary>
    /// Metoda, ktora odpowiedzialna jest za zebranie danych do nastepnej fazy turnieju
    /// </summary>
    private void GenerateDataForPhase()
    {
        I_TournamentPhase phase = this.GetPhaseLogic();
        phase.MakeNextStageMatches();
    }

    /// <summary>
    /// Metoda, ktora zwraca scene odpowiedzialna za prowadzenie aktualnej fazy turnieju
    /// </summary>
    /// <returns>Scena, na ktorej aktualnie znajduje sie turniej</returns>
    public string GetCurrentPhaseSceneName()
    {
        // Unlisted phases, including Group, open the timetable scene.
        switch (this.GetCurrentPhase())
        {
            default:
                return "TimeTableScene";
            case En_TournamentPhase.Playoffs:
            case En_TournamentPhase.Quarterfinals:
            case En_TournamentPhase.Semifinals:
                return "SemiFinalsScene";
            case En_TournamentPhase.Final:
                return "FinalScene";
        }
    }

    /// <summary>
    /// Metona, ktora zwraca ilosc wszystkich faz turnieju
    /// </summary>
    /// <returns>Liczba wszystkich faz</returns>
    public int GetPhaseCount()
    {
        return 6;
    }

    /// <summary>
    /// Metoda, ktora sprawdza czy aktualny turniej jest juz zapisany
    /// </summary>
    /// <returns>True, jesli turniej jest juz zapisany, false, wpp</returns>
    private bool CheckIfTournamentStateSaved()
    {
        return GameStateManager.CheckIfFileExist("TournamentGameData.bin");
    }

    /// <summary>
    /// Metoda, ktora zwraca liste wszystkich druzyn w turnieju
    /// </summary>
    /// <returns>Lista wszystkich druzyn w turnieju</returns>
    public List<Team> GetTournamentTeams()
    {
        return this.vrcTeamList;
    }

    /// <summary>
    /// Metoda, ktora zwraca informacje o rozkladzie w turnieju
    /// </summary>
    /// <returns>Obiekt przechowujacy liste dni meczy</returns>
    public I_TournamentSchedule GetTournamentSchedule()
    {
        return this.vrcTournamentSchedule;
    }

    /// <summary>
    /// Metoda, ktora zwraca obiekt logiczny obslugujacy tworzenie i przeprowadzenie poszczegolnych faz turnieju
    /// </summary>
    /// <returns>Obiekt logiczny obslugujacy aktualna faze turnieju</returns>
    public I_TournamentPhase GetPhaseLogic()
    {
        // Every phase except Group, including Final through the default branch, shares one
        // playoffs phase object.
        switch(this.vrcCurrentPhase)
        {
            case En_TournamentPhase.Group:
                return this.vrcGroupPhase;
            case En_TournamentPhase.Playoffs:
            case En_TournamentPhase.Quarterfinals:
            case En_TournamentPhase.Semifinals:
            default:
                return this.vrcPlayoffsPhase;
        }
    }

	/// <summary>
	/// Metoda, ktora zwraca obiekt logiczny obslugujacy tworzenie i przeprowadzenie poprzednich faz turnieju
	/// </summary>
	/// <returns>Obiekt logiczny obslugujacy poprzednia faze turnieju</returns>
	public I_TournamentPhase GetLastPhaseLogic()
	{
		if (this.vrcCurrentPhase == En_TournamentPhase.Group)
		{
			throw new Exception("Faza grupowa rozpoczyna turniej - brak logiki dla poprzedniej fazy!");
		}
		else if (this.vrcCurrentPhase == En_TournamentPhase.Playoffs)
		{
			return this.vrcGroupPhase;
		}
		else
		{
			return this.vrcPlayoffsPhase;
		}
			
	}

	/// <summary>
	/// Metoda, ktora zwraca liste wszystkich spotkan w aktualnej fazie
	/// </summary>
	/// <returns>Lista wszystkich spotkan w fazie turniejowej</returns>
	public List<TournamentMatch> GetMatchesList()
    {
        return this.GetPhaseLogic().GetMatchesList();
    }

    /// <summary>
    /// Metoda, ktora sprawdza wszystkie druzyny bioarace udzial w turnieju wraz z ich wynikami
    /// </summary>
    /// <returns>Lista wszystkich druzyn branych pod uwage przy turnieju</returns>
    public List<TournamentParticipant> GetTournamentParticipants()
    {
        return this.vrcParticipantsList;
    }

    /// <summary>
    /// Metoda ustawiajaca nowa liste uczestnikow turnieju
    /// </summary>
    /// <param name="vrpTournamentParticipantsList">Lista z nowa zawartoscia</param>
    public void SetTournamentParticipants(List<TournamentParticipant> vrpTournamentParticipantsList)
    {
        this.vrcParticipantsList = vrpTournamentParticipantsList;
    }

	/// <summary>
	/// Metoda, ktora sprawdza czy nadszedl koniec gry i uzytkownik nie mozem kontynuowac mistrzostw
	/// </summary>
	/// <returns>True, jesli koniec gry, false wpp</returns>
	public bool IsGameOver()
    {
        bool result = false;
        
        // Despite its name, this list also holds finished matches. It is empty when the player's
        // team has no match in the current phase.
        List<TournamentMatch> listOfMyMacthesUnEnded = this.GetMatchesList().FindAll(x => x.Pr_TeamAId == this.GetPlayerTeamId() || x.Pr_TeamBId == this.GetPlayerTeamId());

        result = (listOfMyMacthesUnEnded == null || listOfMyMacthesUnEnded.Count == 0);

		// At the start of the playoffs, the player is out only if their team is missing from the
		// teams promoted directly.
		if (result == true && this.GetCurrentPhase() == En_TournamentPhase.Playoffs)
		{
			// Sprawdzenie czy gra jest skonczona na etapie playoffow i gracz stracil miejsce w nast. fazie.
			// Sprawdzenie czy druzyna gracza jest wsrod tych, ktore awansowaly z poprzedniej fazy
			List<Team> listOfthisPhasesTeam = GameHelper.GetDirectPromoTeams(this);
			Team myTeam = listOfthisPhasesTeam.Find(x => x.Pr_TeamId == this.GetPlayerTeamId());

			return (myTeam == null);
		}
		else if (result == false && this.GetCurrentPhase() == En_TournamentPhase.Final)
		{
			// In the final, the game is over once the player's team has lost the first match in
			// the list.
			TournamentMatch closestWithPlayerTeamMatch = listOfMyMacthesUnEnded[0];

			if (closestWithPlayerTeamMatch.Pr_MatchId == this.GetMatchesList()[0].Pr_MatchId && closestWithPlayerTeamMatch.IsMatchEnded() == true && closestWithPlayerTeamMatch.GetWinTeamId() != this.GetPlayerTeamId() )
			{
				return true;
			}
		}

		return result;
    }

    /// <summary>
    /// Cehcek, czy popup pokazujecy, ze gra jest zakonczona, zostal juz juz pokazany, zeby nie zasypywac gracza popupami
    /// </summary>
    /// <returns>Tru, jesli popup byl juz pokazany, false wpp</returns>
    public bool IsGameOverPopupHasBeenShowed()
    {
        return this.vrcGameOverPopupHasBeenShowed;
    }

    /// <summary>
    /// Zmiana wartosci na true, przez co nie bedziemy pokazywac popupu z inforamcja, ze gra jest zakonczona uzytkownikowi jeden raz, po uaktualnieniu danych
    /// </summary>
    public void SetGameOverPopupIsShown()
    {
        this.vrcGameOverPopupHasBeenShowed = true;
    }

    /// <summary>
    /// Metoda, ktora zwraca mecz gracza, najblizej odbywajacy sie w czasie
    /// </summary>
    /// <param name="vrpTeamId">Identyfikator druzyny gracza</param>
    /// <returns>Mecz gracza, ktory najblizej odbedzie sie w czasie</returns>
    public TournamentMatch GetClosestMatchToPlay(int vrpTeamId)
    {
        List<TournamentMatch> listOfMatches = this.GetMatchesList();
        // Assumes the phase match list is in date order, so the first unfinished match found is
        // the earliest one.
        TournamentMatch closestMatch = listOfMatches.FirstOrDefault(x => x.IsMatchEnded() == false && (x.Pr_TeamAId == vrpTeamId || x.Pr_TeamBId == vrpTeamId));

        return closestMatch;
    }

	/// <summary>
	/// Metoda, ktora zwraca ostatni mecz gracza, ktory mial miejsce w czasie
	/// </summary>
	/// <param name="vrpTeamId">Identyfikator druzyny gracza</param>
	/// <returns>Mecz gracza, ktory ostatni mial miejsce</returns>
	public TournamentMatch GetLastMatchEnded(int vrpTeamId)
	{
		List<TournamentMatch> listOfMatches = this.GetMatchesList();
		TournamentMatch closestMatch = listOfMatches.LastOrDefault(x => x.IsMatchEnded() == true && (x.Pr_TeamAId == vrpTeamId || x.Pr_TeamBId == vrpTeamId));

		return closestMatch;
	}

	/// <summary>
	/// Metoda, ktora zwraca mecz, najblizej odbywajacy sie w czasie
	/// </summary>
	/// <returns>Mecz, ktory najblizej odbedzie sie w czasie</returns>
	public TournamentMatch GetNextMatchToPlay()
	{
		List<TournamentMatch> listOfMatches = this.GetMatchesList();
		TournamentMatch closestMatch = listOfMatches.FirstOrDefault(x => x.IsMatchEnded() == false);

		return closestMatch;
	}

    /// <summary>
    /// Metoda, ktora ustawia wynik pomiedzy druzynami
    /// </summary>
    /// <param name="vrpMatch">Mecz pomiedzy dwoma druzynami</param>
    /// <param name="vrpTeamASmallPoints">Liczba malych punktow zdobyta przez druzyne A</param>
    /// <param name="vrpTeamBSmallPoints">Liczba malych punktow zdobyta przez druzyne B</param>
    public void SetMatchResult(TournamentMatch vrpMatch, int vrpTeamASmallPoints, int vrpTeamBSmallPoints)
    {
        // Only group matches change the table, so results in other phases leave the participants
        // untouched.
        if (this.vrcCurrentPhase != En_TournamentPhase.Group)
        {
            return;
        }

        // Find returns null for a team that is not in the participant list, which would throw
        // below.
        TournamentParticipant teamA = this.GetTournamentParticipants().Find(x => x.Pr_TeamId == vrpMatch.Pr_TeamAId);
        TournamentParticipant teamB = this.GetTournamentParticipants().Find(x => x.Pr_TeamId == vrpMatch.Pr_TeamBId);

        teamA.AddMatchPlayed(vrpMatch.Pr_TeamAId, vrpMatch.Pr_TeamBId, vrpMatch.Pr_TeamASetsWon, vrpMatch.Pr_TeamBSetsWon);
        teamB.AddMatchPlayed(vrpMatch.Pr_TeamAId, vrpMatch.Pr_TeamBId, vrpMatch.Pr_TeamASetsWon, vrpMatch.Pr_TeamBSetsWon);

        // A draw counts as a win for team B.
        if (vrpMatch.Pr_TeamASetsWon > vrpMatch.Pr_TeamBSetsWon)
        {
            teamA.Pr_MatchesWon += 1;
            teamB.Pr_MatchesLost += 1;
        }
        else
        {
            teamB.Pr_MatchesWon += 1;
            teamA.Pr_MatchesLost += 1;
        }

        teamA.Pr_SetsWon += vrpMatch.Pr_TeamASetsWon;
        teamB.Pr_SetsWon += vrpMatch.Pr_TeamBSetsWon;
        teamA.Pr_SetsLost += vrpMatch.Pr_TeamBSetsWon;
        teamB.Pr_SetsLost += vrpMatch.Pr_TeamASetsWon;

        teamA.Pr_SmallPointsScored += vrpTeamASmallPoints;
        teamB.Pr_SmallPointsScored += vrpTeamBSmallPoints;
        teamA.Pr_SmallPointsLost += vrpTeamBSmallPoints;
        teamB.Pr_SmallPointsLost += vrpTeamASmallPoints;

        teamA.AddPointsForResult(vrpMatch.Pr_TeamASetsWon, vrpMatch.Pr_TeamBSetsWon);
        teamB.AddPointsForResult(vrpMatch.Pr_TeamBSetsWon, vrpMatch.Pr_TeamASetsWon);
        // Wins and losses by 3:2 are counted separately from table points.
        if (vrpMatch.Pr_TeamASetsWon == 3 && vrpMatch.Pr_TeamBSetsWon == 2)
        {
            teamA.Pr_MatchesWon_3_2 += 1;
            teamB.Pr_MatchesLost_2_3 += 1;
        }
        else if (vrpMatch.Pr_TeamBSetsWon == 3 && vrpMatch.Pr_TeamASetsWon == 2)
        {
            teamB.Pr_MatchesWon_3_2 += 1;
            teamA.Pr_MatchesLost_2_3 += 1;
        }
    }


    /// <summary>
    /// Metoda, ktora generuje losowo mozliwy wynik
    /// </summary>
    /// <param name="vrpMatch">Mecz turniejowy, dla ktorego generowany jest wynik</param>
	public void SetRandomMatchResult(TournamentMatch vrpMatch)
	{
		int winTeamId = 0;

        TournamentParticipant teamA = this.GetTournamentParticipants().Find(x => x.Pr_TeamId == vrpMatch.Pr_TeamAId);
        TournamentParticipant teamB = this.GetTournamentParticipants().Find(x => x.Pr_TeamId == vrpMatch.Pr_TeamBId);

        // Each weight is the team's base weight plus its group wins so far. Teams that are already
        // doing well are favoured.
        int[] teamWeights = new int[2];

		teamWeights[0] = vrpMatch.Pr_TeamA.TeamWeight() + teamA.Pr_MatchesWon;
		teamWeights[1] = vrpMatch.Pr_TeamB.TeamWeight() + teamB.Pr_MatchesWon;

		// A tie gets a random 10% boost to one side, so the weights always differ before the
		// favourite bonus is added.
		if (teamWeights[0] == teamWeights[1])
		{
			if (UnityEngine.Random.Range(0, 100) % 2 == 0)
			{
				teamWeights[0] += (int)(0.1f * teamWeights[0]);
			}
			else
			{
				teamWeights[1] += (int)(0.1f * teamWeights[1]);
			}
		}

		// The favourite gets +40 and the other side -10. For example, 50 vs 45 becomes 90 vs 35,
		// so the favourite wins about 72% of the time.
		if (teamWeights[0] > teamWeights[1])
		{
			teamWeights[0] += 40;
			teamWeights[1] -= 10;
		}
		else
		{
			teamWeights[1] += 40;
			teamWeights[0] -= 10;
		}

		int totalWeight = teamWeights[0] + teamWeights[1];

		// Weighted pick: a roll below the first weight picks team A, otherwise team B. Weights of
		// zero or below skew or break this.
		int randResult = UnityEngine.Random.Range(0, totalWeight);

		for(int i = 0; i < 2; ++i)
		{
			if(randResult < teamWeights[i])
			{
				winTeamId = i;
				break;
			}

			randResult -= teamWeights[i];
		}

		int m_iTeamAsetswon = 0;
		int m_iTeamBsetswon = 0;
		int iSetsWon = 0;

		// Ustalenie proporcji wygranych setow
		int randRatioResult = UnityEngine.Random.Range(0, 3);
		
		if (randRatioResult == 0)
		{
			iSetsWon = 2;
		}
		else if (randRatioResult == 1)
		{
			iSetsWon = 1;
		}
		else if (randRatioResult == 2)
		{
			iSetsWon = 0;
		}

		if (winTeamId == 0)
		{
			m_iTeamAsetswon = 3;
			m_iTeamBsetswon = iSetsWon;
		}
		else
		{
			m_iTeamAsetswon = iSetsWon;
			m_iTeamBsetswon = 3;
		}

		// A lost set scores in [0.6·len, len-2), because Random.Range with ints excludes the upper
		// bound. For len 25 that is 15 to 22 points, while each won set scores exactly len.
		int originalSmallPointOffset = (int)(0.6f * this.vrcSetLength); // Mozliwa ilosc wygrania orginalnego seta. Czasami set odpowiednik zwyciestwa lub porazki, mimo mniejszej przewagi punktowej od przeciwnika
		int smallPointOffset = this.vrcSetLength - 2; // Bufor na ilosc pkt w jednym secie do obliczen wygranych punktow
		int teamAScorePoints = m_iTeamBsetswon * UnityEngine.Random.Range(originalSmallPointOffset, smallPointOffset) + m_iTeamAsetswon * this.vrcSetLength; 
		int teamBScorePoints = m_iTeamAsetswon * UnityEngine.Random.Range(originalSmallPointOffset, smallPointOffset) + m_iTeamBsetswon * this.vrcSetLength;

		vrpMatch.Pr_TeamASetsWon = m_iTeamAsetswon;
		vrpMatch.Pr_TeamBSetsWon = m_iTeamBsetswon;
		// The set counts must be stored on the match before SetMatchResult reads them.
		this.SetMatchResult(vrpMatch, teamAScorePoints, teamBScorePoints);
	}

	/// <summary>
	/// Metoda,ktora bedaca rozszerzeniem metody SetRandomMatchResult, dba aby wszysktie mecze, zachodzace przed meczem turniejowym gracza byly rozegrane
	/// </summary>
	/// <param name="vrpClosestPlayerMatch">Mecz gracza, ktory najblizej obedzie sie w czasie</param>
	/// <returns>Flaga mowiaca czu czy mecz z udzialem gracza nalezy rozegrac, czy nie</returns>
	private bool PlayEarlierMatches(TournamentMatch vrpClosestPlayerMatch)
    {
        // Znalezienie spotkan, ktore mialby zachodzic przed meczem gracza i przeprowadzenie dla nich losowej symulacji wyniku
        List<TournamentMatch> listOfMatchesBeforePlayerMatch = this.GetMatchesList().FindAll(x => x.Pr_MatchDate.CompareTo(vrpClosestPlayerMatch.Pr_MatchDate) < 0 && x.IsMatchEnded() == false);

        if (listOfMatchesBeforePlayerMatch == null || listOfMatchesBeforePlayerMatch.Count == 0)
        {
            return true;
        }

        foreach(TournamentMatch match in listOfMatchesBeforePlayerMatch)
        {
            this.SetRandomMatchResult(match);
        }

        // Returns false after simulating, so the caller goes back before showing the player's
        // match.
        return false;
    }

    /// <summary>
    /// Metoda, ktora losowo generuje wynik dla kazdego meczu z podanej listy
    /// </summary>
    /// <param name="vrpMatchesList">Lista meczy</param>
	public void PlayMatches(List<TournamentMatch> vrpMatchesList)
    {
        if (vrpMatchesList == null)
        {
            return;
        }

        foreach(TournamentMatch match in vrpMatchesList)
        {
            this.SetRandomMatchResult(match);
        }
    }

    /// <summary>
    /// Metoda,ktora bedaca rozszerzeniem metody SetRandomMatchResult, dba aby wszysktie mecze, zachodzace przed meczem turniejowym gracza byly rozegrane
    /// </summary>
	/// <returns>Flaga mowiaca czu czy mecz z udzialem gracza nalezy rozegrac, czy nie</returns>
	public bool ProceedToClosestPlayerMatch()
    {
        TournamentMatch closestPlayerMatch = this.GetClosestMatchToPlay(this.vrcPlayerTeamId);

        // When the player has no match left, every remaining match in the phase is simulated so
        // the phase can finish.
        if (closestPlayerMatch == null)
        {
            List<TournamentMatch> listOfMatchesWithoutResult = this.GetMatchesList().FindAll(x => x.IsMatchEnded() == false);

            if (listOfMatchesWithoutResult != null)
            {
                this.PlayMatches(listOfMatchesWithoutResult);
            }

            GameHelper.SaveGameState(this);
            return false;
        }

        bool letShowMatch = this.PlayEarlierMatches(closestPlayerMatch);

		GameHelper.SaveGameState(this);

		return letShowMatch;
    }

    /// <summary>
    /// Metoda, ktora respektuje dane czasowe turnieju. Jesli przed meczem gracza odbywaja sie mecze, to sa one generowane losowo. Podobna sytuacja zachodzi, jak mecz z udzialem 
    /// gracza obywa sie w tym samym czasie co inny, ktory nie zawiera udzialu gracza.
    /// </summary>
    /// <param name="vrpClosestMatchToPlay">Mecz gracza, ktory najblizej odbedzie sie w czasie</param>
    public void PlayMatchInTheSameTime(TournamentMatch vrpClosestMatchToPlay)
    {
        // Excludes the player's own match so that only the parallel matches get random results.
        List<TournamentMatch> matchesInTheSameTime = this.GetMatchesList().FindAll(x => x.Pr_MatchDate.CompareTo(vrpClosestMatchToPlay.Pr_MatchDate) == 0 && x.IsMatchEnded() == false && x.Pr_MatchId != vrpClosestMatchToPlay.Pr_MatchId);

        if (matchesInTheSameTime == null || matchesInTheSameTime.Count == 0)
        {
            return;
        }

        foreach(TournamentMatch match in matchesInTheSameTime)
        {
            if (match.IsMatchEnded() == false)
            {
                this.SetRandomMatchResult(match);
            }
        }

        GameHelper.SaveGameState(this);
    }

    /// <summary>
    /// Metoda, ktora zwraca poziom trudnosci turnieju
    /// </summary>
    /// <returns>Wybrany poziom trudnosci turnieju</returns>
    public En_DifficultyLevel GetTournamentDifficulty()
    {
        return this.vrcTournamentDifficulty;
    }

    /// <summary>
    /// Metoda, ktora zwraca dlugosc seta dla turnieju
    /// </summary>
    /// <returns>Dlugosc seta</returns>
    public int GetSetLength()
    {
        return this.vrcSetLength;
    }

    /// <summary>
    /// Metoda, ktora zwraca dlugosc tiebreaka w secie dla turnieju
    /// </summary>
    /// <returns>Dlugosc tiebreaka w secie</returns>
    public int GetTieBreakLength()
    {
        return this.vrcTieBreakLength;
    }

    /// <summary>
    /// Metoda, ktora wczytuje zapisany wczesniej stan gry
    /// </summary>
    /// <param name="vrpStateData">Obiekt zawierajacy infomracje o stanie gry</param>
    public void LoadTournament(GameStateData vrpStateData)
    {
        this.vrcCurrentPhase = vrpStateData.Pr_TournamentPhase;
        this.vrcPlayerTeamId = vrpStateData.Pr_PlayerTeamId;
        this.vrcGameOverPopupHasBeenShowed = vrpStateData.Pr_GameOverPopupHasBeenShowed;
        this.vrcSetLength = vrpStateData.Pr_SetLength;
		this.vrcTournamentDifficulty = vrpStateData.Pr_TournamentDifficulty;
        this.vrcTieBreakLength = vrpStateData.Pr_TieBreakLength;
        // Shares the saved list instead of copying it.
        this.vrcParticipantsList = vrpStateData.Pr_TournamentParticipantsList;

        // Only the active phase is restored. The other phase object stays as the constructor left
        // it.
        switch(this.vrcCurrentPhase)
        {
            case En_TournamentPhase.Group:
                this.vrcGroupPhase.LoadState(vrpStateData);
                break;
            default:
                this.vrcPlayoffsPhase.LoadState(vrpStateData);
                break;
        }
    }

    /// <summary>
    /// Metoda, ktora zapisuje stan gry
    /// </summary>
    /// <param name="vrpStateData">Obiekt zawierajacy infomracje o stanie gry</param>
    public void SaveTournament(ref GameStateData vrpStateData)
    {
        vrpStateData.Pr_TournamentPhase = this.vrcCurrentPhase;
        vrpStateData.Pr_PlayerTeamId = this.vrcPlayerTeamId;
        vrpStateData.Pr_SetLength = this.vrcSetLength;
        vrpStateData.Pr_TieBreakLength = this.vrcTieBreakLength;
		vrpStateData.Pr_TournamentDifficulty = this.vrcTournamentDifficulty;
		vrpStateData.Pr_GameType = this.GetGameType();
        vrpStateData.Pr_TournamentParticipantsList = this.vrcParticipantsList;
		vrpStateData.Pr_GameOverPopupHasBeenShowed = this.vrcGameOverPopupHasBeenShowed;

		// Only the active phase writes its matches, which matches how LoadTournament restores
		// them.
		switch (this.vrcCurrentPhase)
        {
            case En_TournamentPhase.Group:
                this.vrcGroupPhase.SaveState(ref vrpStateData);
                break;
            default:
                this.vrcPlayoffsPhase.SaveState(ref vrpStateData);
                break;
        }
    }

    /// <summary>
    /// Metoda, ktora zwraca typ gry
    /// </summary>
    /// <returns>Typ gry</returns>
    public En_GameType GetGameType()
    {
        return En_GameType.TOURNAMENT;
    }

    /// <summary>
    /// Metoda, ktora na nowo wczytuje druzyny
    /// </summary>
    public void ReloadTournamentTeams()
    {
        this.LoadTeams();
    }

    /// <summary>
    /// Metoda, ktora updatuje wynik meczu w odpowiedniej fazie
    /// </summary>
    /// <param name="vrpMatch">Mecz z nowymi danymi</param>
    public void UpdateMatch(TournamentMatch vrpMatch)
    {
        this.GetPhaseLogic().UpdateMatch(vrpMatch);
    }
}
