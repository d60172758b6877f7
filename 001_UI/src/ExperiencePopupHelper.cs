/*
 * Shows a popup that offers more experience through a rewarded ad or through the academy shop, and
 * acts on the user's choice. Each show method stores the report place and bar flag in static
 * fields. It then publishes a ShowExperiencePopupEvent that carries a static result handler. A
 * Positive result plays an ad; when the ad finishes, currency is granted, the experience view is
 * refreshed and analytics are reported. A Negative result opens the academy or shop. The source
 * label is read from the stored place only when the result arrives, so a second show call before
 * then changes that label.
 */
using System;
using Ads;
using Analytics;
using Core.DI;
using Core.InternalCommunication;
using Match;
using Saveable;
using UI;
using UI.Experience;
using UI.Popups;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ShowExperiencePopupEvent : CoreGameEvent
{
    public Action<PopupResult> Callback { get; }

    public ShowExperiencePopupEvent(Action<PopupResult> result)
    {
        Callback = result;
    }
}

public static class ExperiencePopupHelper
{
    /// <summary>
    /// Set true when the shop load is requested while the Game scene is current. It is cleared by a
    /// request made outside the Game scene, or by OnSceneUnloaded when the Academy scene unloads.
    /// </summary>
    public static bool AcademyLoadedFromMatchScene { get; private set; }

    public static bool ExperiencePopupCalledFromBar { get; private set; }

    /// <summary>
    /// Report place from the latest show call, read when a result is handled rather than when the
    /// popup opens.
    /// </summary>
    private static ExperienceReportPlace _lastCallSource;

    /// <summary>
    /// Only the match-scene show call assigns this, replacing any earlier callback, even with null.
    /// </summary>
    private static Action _onCancelButtonClick;

    /// <summary>
    /// In the match-scene variant, the handler routes Negative through the Game-scene check and
    /// routes Cancel to onCancelButtonClick.
    /// </summary>
    public static void ShowExperiencePopupEventForMatchScene(ExperienceReportPlace reportPlace, bool fromBar = false, Action onCancelButtonClick = null)
    {
        _onCancelButtonClick = onCancelButtonClick;
        ExperiencePopupCalledFromBar = fromBar;
        _lastCallSource = reportPlace;
        CoreGameEventsManager.Publish(null, new ShowExperiencePopupEvent(OnAdsAndPopupResultForMatchScene));
    }

    /// <summary>
    /// This variant leaves _onCancelButtonClick unchanged, and its handler ignores Cancel.
    /// </summary>
    public static void ShowExperiencePopupEvent(ExperienceReportPlace reportPlace,bool fromBar = false)
    {
        ExperiencePopupCalledFromBar = fromBar;
        _lastCallSource = reportPlace;
        CoreGameEventsManager.Publish(null, new ShowExperiencePopupEvent(OnAdsAndPopupResult));
    }


    /// <summary>
    /// Builds the label used for analytics and the keySource scene parameter from the bar flag and
    /// the stored place. For example, Team with fromBar true gives "Banner: Drużyna", and with
    /// false gives "Brak środków: Drużyna". A place that matches no case falls through to an empty
    /// string.
    /// </summary>
    private static string GetSourceBasedOnReportPlace(bool fromBar)
    {
        if (fromBar)
        {
            switch (_lastCallSource)
            {
                case ExperienceReportPlace.Team:
                    return "Banner: Drużyna";
                case ExperienceReportPlace.Stadium:
                    return "Banner: Stadion";
                case ExperienceReportPlace.Ball:
                    return "Banner: Piłka";
                case ExperienceReportPlace.Effect:
                    return "Banner: Efekt";
                case ExperienceReportPlace.Training:
                    return "Banner: Trening";
                case ExperienceReportPlace.MotivationTalk:
                    return "Banner: Rozmowa motywacyjna";
                case ExperienceReportPlace.Challenge:
                    return "Banner: Challenge";
                case ExperienceReportPlace.Achievements:
                    return "Banner: Osiągnięcia";
                case ExperienceReportPlace.BeforeMatch:
                    return "Banner: Scena przedmeczowa";
                case ExperienceReportPlace.AfterMatch:
                    return "Banner: Scena przedmeczowa";
            }
        }
        else
        {
            switch (_lastCallSource)
            {
                case ExperienceReportPlace.Team:
                    return "Brak środków: Drużyna";
                case ExperienceReportPlace.Stadium:
                    return "Brak środków: Stadion";
                case ExperienceReportPlace.Ball:
                    return "Brak środków: Piłka";
                case ExperienceReportPlace.Effect:
                    return "Brak środków: Efekt";
                case ExperienceReportPlace.Training:
                    return "Brak środków: Trening";
                case ExperienceReportPlace.MotivationTalk:
                    return "Brak środków: Rozmowa motywacyjna";
                case ExperienceReportPlace.Challenge:
                    return "Brak środków: Challenge";
                case ExperienceReportPlace.Achievements:
                    return "Brak środków: Osiągnięcia";
                case ExperienceReportPlace.BeforeMatch:
                    return "Banner: Scena przedmeczowa";
                case ExperienceReportPlace.AfterMatch:
                    return "Banner: Scena przedmeczowa";
            }
        }
        return "";
    }

    private static void ReportShowAds(bool fromBar)
    {
        string category = "Płatności";
        string action = "Wyświetlenie reklamy";
        string label = GetSourceBasedOnReportPlace(fromBar);
        GAHelper.ReportEvent(category, action, label);
    }



    private static void OnAcademyPopupResult(PopupResult result)
    {
        if (result.ResultType == PopupResultType.Positive)
            OnAcademyClicked(result);
    }

    private static void OnAcademyPopupResultForMatchScene(PopupResult result)
    {
        if (result.ResultType == PopupResultType.Positive)
            OnAcademyClickedForMatchScene(result);
    }

    private static void OnAdsAndPopupResult(PopupResult result)
    {
        switch (result.ResultType)
        {
            case PopupResultType.Positive:
                OnAdsClicked(result);
                break;
            case PopupResultType.Negative:
                OnAcademyClicked(result);
                break;
        }
    }

    private static void OnAdsAndPopupResultForMatchScene(PopupResult result)
    {
        switch (result.ResultType)
        {
            case PopupResultType.Positive:
                OnAdsClicked(result);
                break;
            case PopupResultType.Negative:
                OnAcademyClickedForMatchScene(result);
                break;
            case PopupResultType.Cancel:
                _onCancelButtonClick?.Invoke();
                break;
        }
    }

    /// <summary>
    /// The bar flag comes from the result's CustomParam, not from the static property, and a null
    /// or unparsable value leaves it false. The flag is captured in the ad callback so the later
    /// report uses it.
    /// </summary>
    private static void OnAdsClicked(PopupResult result)
    {
        bool.TryParse(result.CustomParam, out bool fromBar);
        God.PrayFor<AdsManager>().ShowAd(e => OnShowAdsResult(e, fromBar));
    }

    /// <summary>
    /// Stores the source label as a scene parameter before navigating. If an
    /// EffectsStoreFromMatchHelper is found, it loads the academy itself and no SceneChangeEvent is
    /// published.
    /// </summary>
    private static void OnAcademyClicked(PopupResult result)
    {
        bool.TryParse(result.CustomParam, out bool fromBar);
        string source = GetSourceBasedOnReportPlace(fromBar);
        CoreSceneManager.AddParam("keySource", source);

        EffectsStoreFromMatchHelper helper = EffectsStoreFromMatchHelper.GetEffectsStoreHelper();
        if (helper != null)
        {
            helper.LoadAcademyScene();
            return;
        }

        CoreGameEventsManager.Publish(result, new SceneChangeEvent(SceneName.Academy));
    }

    /// <summary>
    /// Outside the Game scene, the shop load is requested directly. Inside it, an unload handler is
    /// attached before the request, and OnSceneUnloaded is the default unless the caller passes
    /// one.
    /// </summary>
    private static void OnAcademyClickedForMatchScene(PopupResult result, UnityAction<Scene> onSceneUnloaded = null)
    {
        if (!CoreSceneManager.IsCurrentScene(SceneName.Game.ToString()))
        {
            AcademyLoadedFromMatchScene = false;
            bool.TryParse(result.CustomParam, out bool fromBar);
            string source = GetSourceBasedOnReportPlace(fromBar);
            CoreGameEventsManager.Publish(null, new ShopFromMatchHelper.LoadShopScene(source));
            return;
        }

        SceneManager.sceneUnloaded += onSceneUnloaded ?? OnSceneUnloaded;
        AcademyLoadedFromMatchScene = true;
        bool.TryParse(result.CustomParam, out bool fromBarParam);
        string sourceParam = GetSourceBasedOnReportPlace(fromBarParam);
        CoreGameEventsManager.Publish(null, new ShopFromMatchHelper.LoadShopScene(sourceParam));
    }

    /// <summary>
    /// Detaches itself on the first unload it sees, whatever the scene. Only an Academy unload
    /// clears the flag and refreshes the view without animation.
    /// </summary>
    private static void OnSceneUnloaded(Scene scene)
    {
        if (scene.name.Equals(SceneName.Academy.ToString()))
        {
            AcademyLoadedFromMatchScene = false;
            RefreshTrainerExperienceValue(false);
        }

        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    /// <summary>
    /// Any result other than Finished grants and reports nothing. Finished publishes both the
    /// animated gain event and the plain view refresh.
    /// </summary>
    private static void OnShowAdsResult(ShowResult result, bool fromBar)
    {
        if (result == ShowResult.Finished)
        {
            CoreGameEventsManager.Publish(result, new AddVirtualCurrencyEvent("currency_from_ads"));
            RefreshTrainerExperienceValue();
            RefreshTrainerExperienceValue(false);

            ReportShowAds(fromBar);
        }
    }

    public static void RefreshTrainerExperienceValue(bool withAnimation = true)
    {
        if (withAnimation)
        {
            CoreGameEventsManager.Publish(null, new ExperienceGainedEvent());
        }
        else
        {
            CoreGameEventsManager.Publish(null, new RefreshExperienceViewEvent());
        }
    }
}
