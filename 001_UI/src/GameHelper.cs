using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static helpers over PlayerPrefs, saved game state and tournament queries. Every bool flag is
/// stored as an int, where 1 means true and any other value means false.
/// </summary>
public class GameHelper
{
    public static string KEY_LAST_SCENE_NAME = "keyLastSceneName";
    public static string KEY_PLAYER_SAW_TUTORIAL = "keyPlayerSawTutorial";
    public static string KEY_GAME_LANGUAGE = "keyGameLanguage";
    public static string KEY_DONT_RESET_BALL = "keyDontResetBall";
    public static string KEY_DRINK_FROM_ADS = "keyDrinkFromAds";
    public static string KEY_SOUND_ON = "keySoundEnabled";

    //Klucze zmiennych do OKIEN INFORMACYJNYCH
    public static string KEY_TRAINING_INFO = "keyTrainingInfo";
    public static string KEY_ACHIEVEMENTS_INFO = "keyAchievementsInfo";
    public static string KEY_STARTING_LINEUP_INFO = "KeyStartingLineupInfo";
    public static string KEY_MATCH_SUMMARY_INFO = "keyMatchSummaryInfo";
    public static string KEY_TEAM_SELECT_TUTORIAL = "KeyTeamSelectTutorial";

    public static string KEY_INSTALL_PROMO = "keyInstallPromo";

    public static string KEY_CONVERSION_TEAMS_MADE = "keyConversionTeamsMade";//czy konwersja druzyn ma miejsce
    public static string KEY_CONVERSION_SAVE_MADE = "keyConversionSaveMade";//czy konwersja druzyn zostala zakonczona (nadanie nowych id)

    public static string KEY_STARTING_LINE_UP_NEW_REQUIRE_SHOWN = "keyStartingLineUpNewRequireShown"; //key podswietlenia quizu ustawiania skladu
    public static string KEY_STADIUM_NEW_REQUIRE_SHOWN = "keyStadiumNewRequireShown"; //key podswietlenia nowego stadionu
    public static string KEY_BALL_NEW_REQUIRE_SHOWN = "keyBallNewRequireShown";// key podswietlenia nowej bulki
    public static string KEY_EFFECT_NEW_REQUIRE_SHOWN = "keyEffectNewRequireShown";// key podswietlenia nowego efektu bulki

    public static int TEAM_UP_ID = 1;
    public static int TEAM_DOWN_ID = 2;

    //Ustawienie czy dzwiek jest wlaczony
    public static void SetSoundIsOn(bool vrpIsOn)
    {
        // Stored as 1 or 0, because PlayerPrefs has no bool type.
        PlayerPrefs.SetInt(KEY_SOUND_ON, vrpIsOn == true ? 1 : 0);
    }

    //Pobranie czy dzwiek jest wlaczony (domyslnie wlaczony)
    public static bool GetSoundIsOn()
    {
        // The default of 1 means sound is on until the player turns it off.
        return PlayerPrefs.GetInt(KEY_SOUND_ON,1) == 1;
    }

    //Pobranie jezyka gry (domyslnie wg jezyka systemu)
    public static En_GameLanguage GetGameLanguage()
    {
        // Only a Polish system language defaults to PL. Every other system language, including
        // unknown, defaults to ENG.
        En_GameLanguage vrlDefaulLanguage = En_GameLanguage.PL;
        if (Application.systemLanguage != SystemLanguage.Polish)
            vrlDefaulLanguage = En_GameLanguage.ENG;

        int vrpValue = (int)vrlDefaulLanguage;
        // A language saved earlier always wins over the system default, so the default applies
        // only before the first SetGameLanguage call.
        int flag = PlayerPrefs.GetInt(KEY_GAME_LANGUAGE, vrpValue);

        // The stored int is cast back without a range check. Reordering or renumbering
        // En_GameLanguage would map saved values to different languages.
        return (En_GameLanguage)flag;
    }

    //Zmiana jezyka
    public static void SetGameLanguage(En_GameLanguage vrpLang)
    {
        PlayerPrefs.SetInt(KEY_GAME_LANGUAGE, (int)vrpLang);
    }

    //Overlay z samouczkiem
    public static bool GetPlayerSawTutorial()
    {
        // With no default given, GetInt returns 0 for a missing key, so a fresh install reads as
        // "tutorial not seen".
        int flag = PlayerPrefs.GetInt(KEY_PLAYER_SAW_TUTORIAL);
        return flag == 1;
    }

    //Overlay z samouczkiem
    public static void SetPlayerSawTutorial(bool vrpValue)
    {
        PlayerPrefs.SetInt(KEY_PLAYER_SAW_TUTORIAL, vrpValue == true ? 1 : 0);
    }

    //Okna informacyjne
    //Zaznaczenie czy zostalo zakonczone
    public static bool GetFlagInstructionPanel(string vrpKey)
    {
        //Get flag
        int flag = PlayerPrefs.GetInt(vrpKey);
        // Any key works here. A key that was never set reads as false, so a panel counts as not
        // finished until it is set.
        return flag == 1;
    }

    //Okna informacyjne
    //Zaznaczenie czy zostalo zakonczone
    public static void SetFlagInstructionPanel(string vrpKey, bool vrpValue)
    {
        PlayerPrefs.SetInt(vrpKey, vrpValue == true ? 1 : 0);
    }

    //Pobierz czy konwersja druzyn ma miejsce
    public static bool GetTeamConversionMade()
    {
        //Get flag
        int flag = PlayerPrefs.GetInt(KEY_CONVERSION_TEAMS_MADE, 0);
        return flag == 1;
    }

    //Ustaw czy konwersja druzyn ma miejsce
    public static void SetTeamConversionMade(bool vrpMade)
    {
        PlayerPrefs.SetInt(KEY_CONVERSION_TEAMS_MADE, vrpMade == true ? 1 : 0);
    }

    //Pobierz czy konwersja zapisu zostala zakonczona
    public static bool GetSaveConversionMade()
    {
        //Get flag
        int flag = PlayerPrefs.GetInt(KEY_CONVERSION_SAVE_MADE, 0);
        return flag == 1;
    }

    //Ustaw czy konwersja zapisu zostala zakonczona
    public static void SetSaveConversionMade(bool vrpMade)
    {
        PlayerPrefs.SetInt(KEY_CONVERSION_SAVE_MADE, vrpMade == true ? 1 : 0);
    }

    //BONUS ZA INSTALACJE Z PROMOWEJ STRONY
    //Overlay z bonusem za instalacje
    public static bool GetPlayerGotBonus()
    {
        int flag = PlayerPrefs.GetInt(KEY_INSTALL_PROMO);
        return flag == 1;
    }

    //BONUS ZA INSTALACJE Z PROMOWEJ STRONY
    //Overlay z bonusem za instalacje
    public static void SetPlayerGotBonus(bool vrpValue)
    {
        PlayerPrefs.SetInt(KEY_INSTALL_PROMO, vrpValue == true ? 1 : 0);
    }
    
    //Setter flagi ze trzba podswietlic mozliwosc ustawienia skladu pierwszy raz
    public static void SetStartingLineUpNewRequireShown(bool vrpValue)
    {
        PlayerPrefs.SetInt(KEY_STARTING_LINE_UP_NEW_REQUIRE_SHOWN, vrpValue == true ? 1 : 0);
    }

    //Getter flagi ze trzba podswietlic mozliwosc ustawienia skladu pierwszy raz
    public static bool GetStartingLineUpNewRequireShown()
    {
        //Get flag
        int flag = PlayerPrefs.GetInt(KEY_STARTING_LINE_UP_NEW_REQUIRE_SHOWN, 1);
        // The default of 1 means the highlight is pending on a fresh install until it is set to
        // false. The stadium, effect and ball flags below follow the same rule.
        return flag == 1;
    }

    //Getter flagi ze trzba ustawic podswietlic nowy stadion
    public static bool GetStadiumNewRequireShown()
    {
        //Get flag
        int flag = PlayerPrefs.GetInt(KEY_STADIUM_NEW_REQUIRE_SHOWN, 1);
        return flag == 1;
    }

    //Setter flagi ze trzba ustawic podswietlic nowy stadion
    public static void SetStadiumNewRequireShown(bool vrpValue)
    {
        PlayerPrefs.SetInt(KEY_STADIUM_NEW_REQUIRE_SHOWN, vrpValue == true ? 1 : 0);
    }

    //Getter flagi ze trzba ustawic podswietlic nowy efekt
    public static bool GetEffectNewRequireShown()
    {
        //Get flag
        int flag = PlayerPrefs.GetInt(KEY_EFFECT_NEW_REQUIRE_SHOWN, 1);
        return flag == 1;
    }
    
    //Setter flagi ze trzba ustawic podswietlic nowy efekt
    public static void SetEffectNewRequireShown(bool vrpValue)
    {
        PlayerPrefs.SetInt(KEY_EFFECT_NEW_REQUIRE_SHOWN, vrpValue == true ? 1 : 0);
    }

    //Getter flagi ze trzba ustawic podswietlic nowa bulke
    public static bool GetBallNewRequireShown()
    {
        //Get flag
        int flag = PlayerPrefs.GetInt(KEY_BALL_NEW_REQUIRE_SHOWN, 1);
        return flag == 1;
    }

    //getter dla flagi podswietlenia nowej bulki
    public static Tuple<bool,int> GetBallNewRequireShown(int vrpBallId)
    {
        // Each ball has its own key, the base key plus "_" plus the id. For ball 15 that is
        // "keyBallNewRequireShown_15". This key is separate from the global ball flag above.
        string key = KEY_BALL_NEW_REQUIRE_SHOWN + "_" + vrpBallId;
        int flag = PlayerPrefs.GetInt(key, 1);
        // The second tuple item is the value from GetToShowVersionForBallId. It is 0 for any id
        // not listed there.
        int toShowVerison = GetToShowVersionForBallId(vrpBallId);
        return new Tuple<bool,int>(flag == 1, toShowVerison);
    }

    //Setter flagi ze trzba ustawic podswietlic nowa bulke
    public static void SetBallNewRequireShown(bool vrpValue)
    {
        PlayerPrefs.SetInt(KEY_BALL_NEW_REQUIRE_SHOWN, vrpValue == true ? 1 : 0);
    }

    //setter dla flagi podswietlenia nowej bulki
    public static void SetBallNewRequireShown(bool vrpValue, int vrpBallId)
    {
        string key = KEY_BALL_NEW_REQUIRE_SHOWN + "_" + vrpBallId;
        // The computed value is not used when writing. Only the flag is stored.
        int toShowVersion = GetToShowVersionForBallId(vrpBallId);

        //Update value
        PlayerPrefs.SetInt(key, vrpValue == true ? 1 : 0);
    }

    //Sprawdzenie wmersji wymaganej dla bulki o danym id
    private static int GetToShowVersionForBallId(int vrpBallId)
    {
        // Ids 15 to 19 return 1070000 and every other id returns 0. A new ball id needs a case
        // here to get a non-zero value.
        switch (vrpBallId)
        {
            case 15: { return 1070000; }
            case 16: { return 1070000; }
            case 17: { return 1070000; }
            case 18: { return 1070000; }
            case 19: { return 1070000; }
            default: { return 0; }
        }
    }





    //Stworzenie nowego turnieju
    public static I_Tournament CreateNewTournament(bool vrpRandomTournament, Dictionary<string, object> vrpParams)
    {
        //Usun stan aktualnego meczu i zapisanej gry
        GameStateManager.DeleteTournamentMatchState();
        // Deleting both the match state and the saved tournament first means a new tournament
        // never mixes with the previous save.
        GameStateManager.DeleteSavedGameState(En_GameType.TOURNAMENT);

        // The casts unbox directly, so each value must be boxed as int or as the enum. Any other
        // numeric type, or a missing key, throws.
        int vrlPlayerTeamId = (int)vrpParams["keyPlayerTeamId"];
        int vrlSetLength = (int)vrpParams["keySetLength"];
        int vrlTieBreakLength = (int)vrpParams["keyTieBreakLength"];
        En_DifficultyLevel vrlMatchDifficulty = (En_DifficultyLevel)vrpParams["keyMatchDifficulty"];

        //Stworzenie nowego turnieju
        I_Tournament vrlTournament = new WorldTournament(vrpRandomTournament, vrlPlayerTeamId, vrlSetLength, vrlTieBreakLength, vrlMatchDifficulty);

        //Stworzenie danych o aktualnym stanie gry
        GameStateData vrlGameStateData = new GameStateData();
        // The tournament fills freshly created data, so nothing from an older save carries over.
        vrlTournament.SaveTournament(ref vrlGameStateData);

        //Zapisz stan gry
        GameStateManager.SaveGameState(vrlGameStateData, En_GameType.TOURNAMENT);

        return vrlTournament;
    }

    //Stworzenie nowego szybkiego meczu
    public static I_Tournament CreateNewQuickMatch(int vrpPlayerTeamId, int vrpOtherTeamId, Dictionary<string, object> vrpParams)
    {
        //Usun stan aktualnego meczu i zapisanej gry
        GameStateManager.DeleteQuickMatchState();
        // Clears only quick-match state. A saved tournament is left intact.
        GameStateManager.DeleteSavedGameState(En_GameType.QUICK_MATCH);

        int vrlSetLength = (int)vrpParams["keySetLength"];
        int vrlTieBreakLength = (int)vrpParams["keyTieBreakLength"];
        En_DifficultyLevel vrlMatchDifficulty = (En_DifficultyLevel)vrpParams["keyMatchDifficulty"];

        //Stworzenie nowego szybkiego meczu
        I_Tournament vrlTournament = new QuickMatch(vrpPlayerTeamId, vrpOtherTeamId, vrlSetLength, vrlTieBreakLength, vrlMatchDifficulty);

        //Stworzenie danych o aktualnym stanie gry
        GameStateData vrlGameStateData = new GameStateData();
        vrlTournament.SaveTournament(ref vrlGameStateData);

        //Zapisz stan gry
        GameStateManager.SaveGameState(vrlGameStateData, En_GameType.QUICK_MATCH);

        return vrlTournament;
    }

    //Zapisanie stanu gry
    public static void SaveGameState(I_Tournament vrpTournament)
    {
        //Stworzenie danych o aktualnym stanie gry
        //Czy istnieje juz plik dla wybranego stanu gry?
        GameStateData vrlGameStateData = null;
        // Loads the existing save when there is one, so SaveTournament updates it instead of
        // starting from empty data.
        if (GameStateManager.IsGameStateSaved(vrpTournament.GetGameType()) == true)
        {
            vrlGameStateData = GameStateManager.LoadGameState(vrpTournament.GetGameType());
        }
        else
        {
            vrlGameStateData = new GameStateData();
        }

        //Zapisz dane o nowym stanie gry
        vrpTournament.SaveTournament(ref vrlGameStateData);

        //Zapisz stan gry
        GameStateManager.SaveGameState(vrlGameStateData, vrpTournament.GetGameType());
    }


    //Stworzenie nowego stanu aktualnego meczu
    public static MatchStateData CreateNewMatchState(I_Tournament vrpTournament, TournamentMatch vrpMatch)
    {
        //Stworzenie nowego stanu aktualnego meczu
        MatchStateData vrlMatchState = new MatchStateData();
        // The game type picks which saved match (tournament or quick) is checked further below.
        vrlMatchState.Pr_GameType = vrpTournament.GetGameType();
        vrlMatchState.Pr_Match = vrpMatch;

        //Ustaw stanie id stadionu na to, ktory zostal wylosowany przy tworzeniu meczu
        vrlMatchState.Pr_StadiumId = vrpMatch.Pr_StadiumId;

        //Ustaw zmienne z id druzyn gora i dol
        int vrlTeamUpTemp = vrpTournament.IsPlayerTeamUp() == false ? TEAM_DOWN_ID : TEAM_UP_ID;
        // If the player team is on top, the player side gets TEAM_UP_ID and the other side gets
        // TEAM_DOWN_ID. Otherwise the two ids are swapped.
        int vrlTeamDownTemp = vrpTournament.IsPlayerTeamUp() == false ? TEAM_UP_ID : TEAM_DOWN_ID;


        //Stworz dane aktualnej gry - teamUpData i teamDownData
        TeamStateData vrlTeamUpState = new TeamStateData();
        TeamStateData vrlTeamDownState = new TeamStateData();

        // The player team gets the player side id whether it is team A or team B. The opponent
        // gets the other id.
        if (vrpTournament.GetPlayerTeamId() == vrpMatch.Pr_TeamAId)
        {
            vrpMatch.Pr_TeamA.Pr_MatchTeamId = vrlTeamUpTemp;
            vrpMatch.Pr_TeamB.Pr_MatchTeamId = vrlTeamDownTemp;
        }
        else
        {
            vrpMatch.Pr_TeamA.Pr_MatchTeamId = vrlTeamDownTemp;
            vrpMatch.Pr_TeamB.Pr_MatchTeamId = vrlTeamUpTemp;
        }

        // This relies on Pr_MatchTeamAId reflecting the Pr_MatchTeamId just set on team A.
        Team vrlUpTeam = vrpMatch.Pr_MatchTeamAId == TEAM_UP_ID ? vrpMatch.Pr_TeamA : vrpMatch.Pr_TeamB;
        Team vrlDownTeam = vrpMatch.Pr_MatchTeamAId == TEAM_DOWN_ID ? vrpMatch.Pr_TeamA : vrpMatch.Pr_TeamB;

        // The bool tells InitFromTeam which side the team is on: true for the top, false for the
        // bottom.
        vrlTeamUpState.InitFromTeam(vrlUpTeam, true);
        vrlTeamDownState.InitFromTeam(vrlDownTeam, false);

        //Ustaw stan do aktualnego meczu teamUpData i teamDownData
        vrlMatchState.Pr_TeamUpData = vrlTeamUpState;
        vrlMatchState.Pr_TeamDownData = vrlTeamDownState;

        //Wylosuj stadion (w quick matchu)
        SetStadium(vrpTournament.GetGameType(), ref vrlMatchState, vrpMatch);

        //Sprawdz czy istnieje zapisany mecz - jak jest to wczytaj stan
        bool vrlIsSaved = vrpTournament.GetGameType() != En_GameType.TOURNAMENT ? GameStateManager.IsQuickMatchSaved() : GameStateManager.IsTournamentMatchSaved();
        // A saved match replaces the fresh state only when its match id equals this match's id.
        // Otherwise the new state stands.
        if (vrlIsSaved == true)
        {
            //Kopia
            MatchStateData vrlDummyOld = GameStateManager.LoadMatchState(vrpTournament);

            //Tylko w przypadku jezeli mecz zawiera takie same ID
            if (vrlDummyOld.Pr_Match.Pr_MatchId == vrpMatch.Pr_MatchId)
            {
                vrlMatchState.InitFromOldState(vrlDummyOld);
            }
        }

        return vrlMatchState;
    }

    //Ustaw numer stadionu
    private static void SetStadium(En_GameType vrpGameType, ref MatchStateData vrpMatchStateData, TournamentMatch vrpMatch)
    {
        switch (vrpGameType)
        {
            // Quick matches draw a new unlocked stadium every time a match state is created.
            case En_GameType.QUICK_MATCH: { vrpMatchStateData.Pr_StadiumId = GetRandomStadiumIdFromUnlock(); } break;
            case En_GameType.TOURNAMENT: { vrpMatch.Pr_StadiumId = vrpMatch.Pr_StadiumId; } break;
        }
    }

    //Wylosuj stadion (w quick matchu)
    private static int GetRandomStadiumIdFromUnlock()
    {
        List<StadiumProduct> vrlStadiums = VirtualStoreAssets.GetStadiums();
        List<StadiumProduct> vrlStadiumsUnlock = vrlStadiums.FindAll(x => { return x.Pr_IsLock == false; });

        // Range with int bounds excludes the upper bound, so the index runs from 0 to Count minus
        // 1. With no unlocked stadiums the indexing throws.
        int vrlRandId = UnityEngine.Random.Range(0, vrlStadiumsUnlock.Count);
        return vrlStadiumsUnlock[vrlRandId].Pr_Id;
    }



    //Zwraca nazwy grup dla danej iloci grup
    public static String[] GetGroupNames(int vrpGroupCount)
    {
        String[] vrlGroupNames = new String[vrpGroupCount];
        for (int i = 0; i < vrpGroupCount; i++)
        {
            // Group names are capital letters from 'A', so 3 groups give A, B and C.
            vrlGroupNames[i] = Char.ConvertFromUtf32(65 + i);
        }
        return vrlGroupNames;
    }

    //Sprawdza do ktorej grupy w systemie round roblin nalezy druzyna
    public static string TeamGroupName(I_Tournament vrpTournament, int vrpTeamId)
    {
        // Throws instead of returning null when the team is not a participant.
        TournamentParticipant vrlParticipant = vrpTournament.GetTournamentParticipants().Find(x => x.Pr_TeamId == vrpTeamId);
        if (vrlParticipant == null)
            throw new Exception("Nie odnaleziono druzyny o podanym ID!");

        return vrlParticipant.Pr_GroupName;
    }

    //Zwraca liste druzyn ktore przeszly do play offow
    public static List<Team> GetDirectPromoTeams(I_Tournament vrpTournament)
    {
        List<Team> vrlAllTeams = vrpTournament.GetTournamentTeams();
        // Exactly one team per group is added, the first after sorting. The capacity of 64 is only
        // a starting size.
        List<Team> vrlTeams = new List<Team>(64);

        String[] vrlGroupNames = GameHelper.GetGroupNames(vrpTournament.GetGroupCount());
        List<TournamentParticipant> vrlParticipants = vrpTournament.GetTournamentParticipants();

        foreach (String vrlName in vrlGroupNames)
        {
            List<TournamentParticipant> vrlGroupParticipants = TournamentParticipant.GetTournamentParticipantForGroupId(vrlParticipants, vrlName);
            int vrlTeamId = GetFirstTeamIdOnGroup(vrlGroupParticipants);

            Team vrlTeam = Team.FindTeamById(vrlAllTeams, vrlTeamId);
            vrlTeams.Add(vrlTeam);
        }

        return vrlTeams;
    }

    //Zwraca id druzyny, ktora po posortowaniu jest pierwsza w grupie
    private static int GetFirstTeamIdOnGroup(List<TournamentParticipant> vrpGroupParticipants)
    {
        // Sorts the caller's list in place, using TournamentParticipant's comparison, and throws
        // on an empty group.
        vrpGroupParticipants.Sort();
        return vrpGroupParticipants[0].Pr_TeamId;
    }

    //Zwraca liste drużyn uczestniczacych w play-offach
    public static List<Team> GetPlayoffsTeams(I_Tournament vrpTournament)
    {
        List<Team> vrlTeams = new List<Team>(64);
        List<Team> vrlAllTeams = vrpTournament.GetTournamentTeams();

        I_TournamentSchedule vrlSchedule = vrpTournament.GetTournamentSchedule();
        // An empty group name, index 0 and the Playoffs phase select the playoff root match day.
        MatchDay vrlPlayoffRoot = vrlSchedule.GetMatchDay(string.Empty, 0, En_TournamentPhase.Playoffs);

        int vrlPlayoffsPhaseCount = vrpTournament.GetGroupCount();

        // One playoff match per group, and each adds both teams. With 4 groups the list holds 8
        // teams.
        for (int i = 0; i < vrlPlayoffsPhaseCount; i++)
        {
            int vrlTeamAId, vrlTeamBId, vrlMatchId;
            vrlPlayoffRoot.GetMatchParticipants(vrpTournament, i, out vrlTeamAId, out vrlTeamBId, out vrlMatchId);

            Team vrlTeamA = Team.FindTeamById(vrlAllTeams, vrlTeamAId);
            Team vrlTeamB = Team.FindTeamById(vrlAllTeams, vrlTeamBId);

            vrlTeams.Add(vrlTeamA);
            vrlTeams.Add(vrlTeamB);
        }

        return vrlTeams;
    }

    //Sprawdza czy gracz przeszel do play offow
    public static bool CheckIfPlayerTeamPlaysPlayoffs(I_Tournament vrpTournament)
    {
        List<Team> vrlPlayofTeams = GetPlayoffsTeams(vrpTournament);
        Team vrlPlayerTeam = vrlPlayofTeams.Find(x => x.Pr_TeamId == vrpTournament.GetPlayerTeamId());

        return vrlPlayerTeam != null;
    }

    //Czy to pierwszy mecz polfinalowy
    public static bool IsFirstSemiFinalMatch(I_Tournament vrpTournament, TournamentMatch vrpMatch)
    {
        // Callable only in the semifinal phase, and assumes the first listed match is the first
        // semifinal.
        if (vrpTournament.GetCurrentPhase() != En_TournamentPhase.Semifinals)
            throw new Exception("Nie jestes w fazie półfinałowej - nie mozesz sprawdzic czy pierwszy mecz półfinałowy został rozegrany");

        List<TournamentMatch> vrlSemifinalMatches = vrpTournament.GetMatchesList();
        TournamentMatch vrlFirstMatch = vrlSemifinalMatches[0];//pierwszy mecz

        return vrlFirstMatch.Pr_MatchId == vrpMatch.Pr_MatchId;
    }
    
    //Czy wystepuje druzyna grajca w finale
    public static bool CheckIfPlayerTeamWasInTheFinal(I_Tournament vrpTournament)
    {
        TournamentMatch vrlFinalMatch = GetFinalMatch(vrpTournament);
        int vrlPlayerTeamId = vrpTournament.GetPlayerTeamId();

        return vrlFinalMatch.Pr_TeamAId == vrlPlayerTeamId || vrlFinalMatch.Pr_TeamBId == vrlPlayerTeamId;
    }

    //Czy wystepuje druzyna grajaca w finale i wygrała
    public static bool CheckIfPlayerTeamWinFinalMatch(I_Tournament vrpTournament)
    {
        // Both checks below only work in the final phase, because GetFinalMatch throws outside it.
        if (vrpTournament.GetCurrentPhase() != En_TournamentPhase.Final)
            throw new Exception("Nie jestes w fazie finalowej!");

        if (CheckIfPlayerTeamWasInTheFinal(vrpTournament) == false)
            return false;

        int vrlPlayerTeamId = vrpTournament.GetPlayerTeamId();
        TournamentMatch vrlFinalMatch = GetFinalMatch(vrpTournament);

        // An unfinished final always counts as not won.
        return vrlFinalMatch.IsMatchEnded() == true && vrlFinalMatch.GetWinTeamId() == vrlPlayerTeamId;
    }

    //Czy wystepuje druzyna o 3 miejsce
    public static bool CheckIfPlayerTeamWasInTheThirdPlaceMatch(I_Tournament vrpTournament)
    {
        TournamentMatch vrlFinalMatch = GetThirdPlaceMatch(vrpTournament);
        int vrlPlayerTeamId = vrpTournament.GetPlayerTeamId();

        return vrlFinalMatch.Pr_TeamAId == vrlPlayerTeamId || vrlFinalMatch.Pr_TeamBId == vrlPlayerTeamId;
    }

    //Czy wystepuje druzyna o 3 miejsce i wygrala
    public static bool CheckIfPlayerTeamWinThirdPlaceMatch(I_Tournament vrpTournament)
    {
        if (vrpTournament.GetCurrentPhase() != En_TournamentPhase.Final)
            throw new Exception("Nie jestes w fazie finalowej!");

        if (CheckIfPlayerTeamWasInTheThirdPlaceMatch(vrpTournament) == false)
            return false;

        int vrlPlayerTeamId = vrpTournament.GetPlayerTeamId();
        TournamentMatch vrlFinalMatch = GetThirdPlaceMatch(vrpTournament);

        return vrlFinalMatch.IsMatchEnded() == true && vrlFinalMatch.GetWinTeamId() == vrlPlayerTeamId;
    }

    //Zwraca mecz o 3 miejsce
    public static TournamentMatch GetThirdPlaceMatch(I_Tournament vrpTournament)
    {
        if (vrpTournament.GetCurrentPhase() != En_TournamentPhase.Final)
            throw new Exception("Nie jestes w fazie finalowej!");

        int vrlPlayerTeamId = vrpTournament.GetPlayerTeamId();
        List<TournamentMatch> vrlMatches = vrpTournament.GetMatchesList();
        // Index 0 is the third place match, matching the order noted in IsThirdPlaceMatch.
        return vrlMatches[0];
    }

    //Zwraca finałowy mecz
    public static TournamentMatch GetFinalMatch(I_Tournament vrpTournament)
    {
        if (vrpTournament.GetCurrentPhase() != En_TournamentPhase.Final)
            throw new Exception("Nie jestes w fazie finalowej!");

        int vrlPlayerTeamId = vrpTournament.GetPlayerTeamId();
        List<TournamentMatch> vrlMatches = vrpTournament.GetMatchesList();

        // Index 1 needs at least two matches in the final phase list.
        return vrlMatches[1];//finałowy mecz
    }

    //Czy to 3 mecz
    public static bool IsThirdPlaceMatch(I_Tournament vrpTournament, TournamentMatch vrpMatch)
    {
        if (vrpTournament.GetCurrentPhase() != En_TournamentPhase.Final)
            throw new Exception("Nie jestes w fazie finalowej - nie mozesz sprawdzic czy jest to mecz o 3 miejsce!");

        List<TournamentMatch> vrlMatches = vrpTournament.GetMatchesList();

        //mecz o 3 miejsce zawsze sie odbywa jako pierwszy
        //dzieki temu zawsze bedzie count == 2 i mecz o 1 miejsce bedzie na drugim miejscu
        return vrlMatches[0].Pr_MatchId == vrpMatch.Pr_MatchId;
    }

    //Zwraca druzyne na gorza
    public static Team GetTeamUp(I_Tournament vrpTournament, TournamentMatch vrpMatch)
    {
        // Both GetTeamUp and GetTeamDown depend on the side ids set in CreateNewMatchState. The
        // tournament argument is not read.
        if (vrpMatch.Pr_MatchTeamAId == TEAM_UP_ID)
            return vrpMatch.Pr_TeamA;

        return vrpMatch.Pr_TeamB;
    }

    //Zwraca druzyne na dol
    public static Team GetTeamDown(I_Tournament vrpTournament, TournamentMatch vrpMatch)
    {
        if (vrpMatch.Pr_MatchTeamAId == TEAM_DOWN_ID)
            return vrpMatch.Pr_TeamA;

        return vrpMatch.Pr_TeamB;
    }
}
