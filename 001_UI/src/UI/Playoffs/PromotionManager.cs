/*
 * Base class for the playoff view managers. It holds the injected tournament, asset-bundle and
 * translator services for subclasses, and provides an empty virtual Init. ReloadTableData forwards
 * the given match days to MatchesReload subscribers.
 */
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Resources.ResourcesManagement;
using Saveable;
using Tournament;

namespace UI.Playoffs
{
    public class PromotionManager : CoreBehaviour
    {
        [CoreInject]
        public TournamentManager TournamentManager;
        
        [CoreInject]
        public AssetBundleManager AssetBundleManager;

        [CoreInject]
        public GameTranslator GameTranslator;
        
        #region EVENTS

        public delegate void OnEventMatchesReload(List<TournamentMatchDaySaved> matchesToReload);
        public event OnEventMatchesReload MatchesReload;
        
        #endregion
        
        public virtual void Init() { }

        public virtual void ReloadTableData(List<TournamentMatchDaySaved> matchesToReload)
        {
            // With no subscribers the event is null, and the call does nothing.
            if (MatchesReload != null) 
                MatchesReload(matchesToReload);
        }

    }
}
