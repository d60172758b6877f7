using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using System;



/// <summary>
/// Class which manage promo code popup
/// </summary>
public class PromoCodePopupManager : MonoBehaviour
{
    ////App domain name
    private const string DB_URL = "https://promo-database.example/";

    private const string REF_KEYS = "keys";
    private const string CHILD_ACTIVE = "active";
    private const string CHILD_STARS = "stars";


    /// <summary>
    /// Popup prezentujący możliwość wykorzystania kodu promocyjnego
    /// </summary>
    public GameObject PromoCodePopupObj;
    /// <summary>
    /// Tekst komunikatu
    /// </summary>
    public Text MsgText;
    /// <summary>
    /// Tekst przycisku operacji
    /// </summary>
    public Text BtnText;
    /// <summary>
    /// Pole wpisania kodu promocyjnego
    /// </summary>
    public InputField PromoCodeInputField;
    /// <summary>
    /// CMS response root
    /// </summary>
    public GameObject CMSResponseObj;
    /// <summary>
    /// CMS response message
    /// </summary>
    public Text CMSResponseMsg;

    /// <summary>
    /// Klucz logów debugu
    /// </summary>
    private bool ShowDebug = true;

    DependencyStatus vrcDependencyStatus = DependencyStatus.UnavailableOther;


    private void Start()
    {
        ShowDebug = ShowDebug && Debug.isDebugBuild;

        InitFirebase();
    }

    /// <summary>
    /// Inicjalizacja dostępu do firebase
    /// </summary>
    private void InitFirebase()
    {
        // When dependencies are missing, setup finishes asynchronously in the continuation, which
        // is not tied to the main thread.
        vrcDependencyStatus = FirebaseApp.CheckDependencies();
        if (vrcDependencyStatus != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                vrcDependencyStatus = FirebaseApp.CheckDependencies();
                if (vrcDependencyStatus == DependencyStatus.Available)
                {
                    // The database URL is set only after dependencies report Available.
                    InitFirebaseDB();
                }
                else if (ShowDebug && Debug.isDebugBuild)
                {
                    Debug.LogError("Could not resolve all Firebase dependencies: " + vrcDependencyStatus);
                }
            });
        }
        else
        {
            InitFirebaseDB();
        }
    }

    /// <summary>
    /// Ustawienie połączenia do bazy
    /// </summary>
    private void InitFirebaseDB()
    {
        // Set this before calling into the realtime database.
        Firebase.FirebaseApp vrlApp = Firebase.FirebaseApp.DefaultInstance;

        // Set the database URL manually if the config settings do not include it.
        vrlApp.Options.DatabaseUrl = new Uri(DB_URL);
    }



    /// <summary>
    /// Opcje Add Code
    /// </summary>
    public void OnConfirmBtnClick()
    {
        MenuSoundManager.PlayBtnClick();

        //Schowaj dodatkowy komunikat
        CMSResponseObj.SetActive(false);

        //Uruchom mechanizm dodania gwiazdek
        MenuSoundManager.PlayBtnClick();

        // Trimmed so surrounding spaces do not change the database key.
        string vrlPromoCode = PromoCodeInputField.text.Trim();

        FirebaseDatabase vrlPromo = FirebaseDatabase.DefaultInstance;
        // The handler removes itself on its first callback, which makes this a one-shot read of
        // the code's current value.
        vrlPromo
            .GetReference(REF_KEYS)
            .Child(vrlPromoCode)
            .ValueChanged += OnPromoCodeValueChanged;

    }


    /// <summary>
    /// Obsługa operacji na wartości z DB
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnPromoCodeValueChanged(object sender, Firebase.Database.ValueChangedEventArgs e)
    {
        // The code is read again from the input field. It must match the clicked value, or the
        // unsubscribe targets a different path.
        string vrlPromoCode = PromoCodeInputField.text.Trim();

        FirebaseDatabase vrlPromo = FirebaseDatabase.DefaultInstance;

        DatabaseReference dbRef = vrlPromo.GetReference(REF_KEYS).Child(vrlPromoCode);
        dbRef.ValueChanged -= OnPromoCodeValueChanged;

        //obsługa eventu błędnej komunikacji bazy
        if (e.DatabaseError != null)
        {
            if (ShowDebug)
            {
                Debug.Log("Promo code db err : " + e.DatabaseError.Message);
            }
            return;
        }

        //Kod promo nie istnieje
        if (!e.Snapshot.Exists)
        {
            if (ShowDebug)
            {
                Debug.Log("Nieprawidłowy kod promo!");
            }
            CMSResponseObj.SetActive(true);
            CMSResponseMsg.text = "Nieprawidłowy kod promo!";
            return;
        }

        // Both children must exist and parse as a bool and an int respectively. A missing or
        // malformed value throws here.
        Boolean vrlActive = Boolean.Parse(e.Snapshot.Child(CHILD_ACTIVE).Value.ToString());
        int vrlStars = Int32.Parse(e.Snapshot.Child(CHILD_STARS).Value.ToString());

        //Kod promo był już wykorzystany
        if (!vrlActive)
        {
            if (ShowDebug)
            {
                Debug.Log("Kod został wykorzystany!");
            }
            CMSResponseObj.SetActive(true);
            CMSResponseMsg.text = "Kod został wykorzystany!";
            return;
        }

        // Run a transaction on the database.
        dbRef.RunTransaction(x => UsePromoCodeTransaction(x))
        .ContinueWithOnMainThread(task =>
        {
            //Sprawdzenie czy po próbie resetu kodu - kod promo został pomyślenie użyty
            if (task.Exception != null)
            {
                if (ShowDebug)
                {
                    Debug.Log("Nie udalo sie wykorzystac kodu promo : " + task.Exception.Message);
                }
                return;
            }

            // Any outcome without existing data counts as failure, and no stars are granted.
            if (task.IsCanceled || task.Result == null || !task.Result.Exists)
            {
                if (ShowDebug)
                {
                    Debug.Log("Nie udalo sie wykorzystac kodu promo : " + vrlPromoCode);
                }
                return;
            }

            //Operacja działa poprawnie - przyznaj gwidazki
            if (ShowDebug)
            {
                Debug.Log("Wykorzystano kod promo : " + vrlPromoCode);

                //Wyświetl info o dokonaniu udanej operacji
                CMSResponseObj.SetActive(true);
                CMSResponseMsg.text = "Wykorzystano kod promo!";
            }

            // The star amount comes from the read before the transaction, not from the
            // transaction's snapshot.
            StoreAssets.AddStars(vrlStars);
        });
    }

    /// <summary>
    /// Operacja na wartości kodu promo - reset flagi active z true - na false zapewnia wykorzystanie kodu tylko raz
    /// </summary>
    /// <param name="vrpData"></param>
    /// <returns></returns>
    private TransactionResult UsePromoCodeTransaction(MutableData vrpData)
    {
        //Brak danych lokalnie - transakcja zostanie powtórzona z wartością z serwera
        if (vrpData.Value == null)
        {
            return TransactionResult.Success(vrpData);
        }

        //Kod promo może zostać wykorzystany tylko gdy flaga active nadal ma wartość true
        object vrlActiveValue = vrpData.Child(CHILD_ACTIVE).Value;
        bool vrlActive;
        // A missing, unparsable or false flag aborts the transaction. The code is spent at most
        // once even when two clients race for it.
        if (vrlActiveValue == null || !Boolean.TryParse(vrlActiveValue.ToString(), out vrlActive) || !vrlActive)
        {
            return TransactionResult.Abort();
        }

        // Only the active flag is flipped. The stars value is left in place.
        vrpData.Child(CHILD_ACTIVE).Value = false;

        return TransactionResult.Success(vrpData);
    }
}
