using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

/// classa odpowiedzialna za pobieranie obecnej sceny i zmiane na inna scene
public class SceneLoader : MonoBehaviour
{
    //Hastable zawierajace zmienne globalne
    private Hashtable vrcParams;

    //Pole z wzorcem singleton
    private static SceneLoader vrcInstance;

    //Mtoda odpogwiedzialna za inicjalizacje sceny
    private void Awake()
    {
        // Keeps a single loader across scene loads. A duplicate created when a scene reloads
        // destroys itself before touching the shared params.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        // Every static method reads this instance. Calling them before any Awake throws a null
        // reference, except the text manager fallback in GetParams.
        vrcInstance = this;

        //Obiekt nie jest niszczony przy zmianie sceny
        DontDestroyOnLoad(gameObject);

        //Stworz hashtable dla parametrow
        if (this.vrcParams == null)
        {
            this.vrcParams = new Hashtable();
        }

        // Registering the text manager in Awake makes it available to any scene loaded later.
        AddComponents();

        // Event krory jest wywolywany gdy zmieniny sie scena
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnActiveSceneChangedEvent;
    }

    //Metoda dodajaca komponenty z informacjami ktore nie zostaja zniszczone po przejsciu do nowej sceny
    private void AddComponents()
    {
        //TextManager
        TextManager vrlTextManager = new TextManager();
        AddParams("keyTextManager", vrlTextManager);
    }
    
    //Metoda wywowlywana przy okazji zmiany aktywnej sceny
    private void OnActiveSceneChangedEvent(Scene vrpPreviuos, Scene vrpCurrent)
    {
        //Zwalaniamy zasoby
        if (vrpCurrent.name.Equals("MainMenuScene"))
        {
            TournamentManager vrlTournamentManager = (TournamentManager)GetParams("keyTournamentManager");
            if(vrlTournamentManager != null)
            {
                vrlTournamentManager.Dispose();
            }

            RemoveParam("keyTournamentManager");
        }
    }

    //Metoda sprawdzajaca czy w ogole istnialy jakies zmienne globalne
    public static bool HasParams()
    {
        if (vrcInstance == null)
            return false;

        return vrcInstance.vrcParams != null;
    }

    //Metoda sprawdzajaca czy dana scena jest obecnie aktywna na ekranie telefonu
    public static bool IsCurrentScene(string vrpSceneName)
    {
        return SceneManager.GetActiveScene().name.Equals(vrpSceneName);
    }

    //Przejscie do sceny o podanej nazwie 
    //z opcjonalnie dodac listy parametrow ktora jest dostepna po przejsci normalnie
    public static void LoadScene(string vrpSceneName, string vrpKey = null, object vrpValue = null, LoadSceneMode vrpMode = LoadSceneMode.Single)
    {
        // A null key or a null value skips storing. A null value can therefore never be set this
        // way.
        if (vrpKey != null && vrpValue != null)
        {
            AddParams(vrpKey, vrpValue);
        }

        // The load is asynchronous, so the target scene is not active when this call returns. The
        // param is stored before loading so the new scene can read it.
        SceneManager.LoadSceneAsync(vrpSceneName, vrpMode);
    }

    //Wyrzuc scene
    public static void UnloadScene(string vrpSceneName)
    {
        SceneManager.UnloadSceneAsync(vrpSceneName);
    }

    //Dodanie parametry do klasy statycznej z zmiennymi globalnymi
    public static void AddParams(string vrpKey, object vrpValue)
    {
        //Dopisz do slownika
        if (vrcInstance.vrcParams.ContainsKey(vrpKey))
        {
            // An existing key is overwritten instead of throwing.
            vrcInstance.vrcParams[vrpKey] = vrpValue;
        }
        else
        {
            vrcInstance.vrcParams.Add(vrpKey, vrpValue);
        }
    }

    //Dodanie parametrow jako hastable
    public static void AddParams(Hashtable vrpParams)
    {
        //Przejdz i dopisz
        foreach (DictionaryEntry vrlEntry in vrpParams)
        {
            // Every key must be a string, or the cast throws.
            AddParams((string)vrlEntry.Key, vrlEntry.Value);
        }
    }

    //gets params for key
    public static object GetParams(string vrpKey)
    {
        //JEZELI NIE ISTNIEJE INSTANCJA TO TWORZY NOWA (W PRZYPADKU BEZPOSREDNIEGO URUCHOMIENIA SCENY W EDITORZE)
        if(vrcInstance == null && "keyTextManager".Equals(vrpKey))
        {
            // Without an instance, only the text manager key gets a fallback: a new, unshared
            // TextManager on each call.
            return new TextManager();
        }

        //Sprawdz czy nie null
        if (vrcInstance.vrcParams.ContainsKey(vrpKey) == false)
            return null;

        return vrcInstance.vrcParams[vrpKey];
    }

    //Usuwa parametr o danym kluczu
    public static void RemoveParam(string vrpKey)
    {
        if (vrcInstance.vrcParams.Contains(vrpKey))
        {
            vrcInstance.vrcParams.Remove(vrpKey);
        }
    }

    //Sprawdzenie czy istnieje parametr o danym kluczu
    public static bool ContainsParam(string vrpKey)
    {
        if (vrcInstance.vrcParams == null)
            return false;

        return vrcInstance.vrcParams.Contains(vrpKey);
    }

    //Wyczysc wszystkie paramtry globalne
    public static void ClearParams()
    {
        vrcInstance.vrcParams.Clear();
    }
}
