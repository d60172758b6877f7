/*
 * Applies configured sizes, font sizes and offsets to UI elements. Each EnlargementObject holds a
 * target element and a list of EnlargementParameters entries. EnlargeIfPossible walks every object
 * and entry, and PerformEnlargementIfPossible checks the safe-area, canvas-scaler and tournament
 * conditions before PerformEnlargement picks the method for the element type. The object being
 * worked on is kept in the _enlargementObject field, so the per-type methods act on whichever
 * object the loop has reached. An entry that needs the safe-area layout while that layout is off
 * sets a flag, and the first UseSafeAreaEvent after that reruns only those entries.
 */
using System;
using System.Collections.Generic;
using Core.Attributes;
using Core.InternalCommunication;
using Saveable;
using Tournament;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ItemEnlarger : Core.CoreBehaviour
    {
        /// <summary>
        /// When set, Start applies all entries once before subscribing to UseSafeAreaEvent.
        /// </summary>
        [SerializeField] private bool _playOnStart;
        [SerializeField] private bool _notifyWhenEnlarged;
        [SerializeField] private List<EnlargementObject> _enlargementObjects;
        /// <summary>
        /// Current object, set by EnlargeIfPossible or SetEnlargementElement and read by
        /// PerformEnlargement, so one of those must run before an entry is applied.
        /// </summary>
        private EnlargementObject _enlargementObject;
        /// <summary>
        /// Read only for tournament-dependent entries.
        /// </summary>
        [CoreInject] TournamentManager _tournamentManager;
        /// <summary>
        /// Set when an entry needed the safe-area layout but it was off; the next UseSafeAreaEvent
        /// then reruns the entries that need the safe-area layout once.
        /// </summary>
        private bool _enlargementBlockedBySafeArea;   
        private void Start()
        {
            if (_playOnStart)
            {
                EnlargeIfPossible();
            }
            
            // The handler is removed only inside OnUseSafeAreaEvent, so it stays subscribed until
            // a blocked entry has been rerun.
            CoreGameEventsManager.Subscribe<UseSafeAreaEvent>(OnUseSafeAreaEvent);
        }

        private void OnUseSafeAreaEvent(object sender, EventArgs arg)
        {
            if (_enlargementBlockedBySafeArea)
            {
                // The flag is cleared and the handler removed before the rerun, so a blocked state
                // leads to one rerun.
                _enlargementBlockedBySafeArea = false;
                CoreGameEventsManager.Unsubscribe<UseSafeAreaEvent>(OnUseSafeAreaEvent);
                // Only the entries that need the safe-area layout are run again; the others were
                // applied already, and margin entries add to the offsets.
                EnlargeIfPossible(true);
            }
        }
        
        /// <summary>
        /// Replaces the target element of the only entry object and makes that object current; does
        /// nothing unless the list holds exactly one object.
        /// </summary>
        public void SetEnlargementElement(LayoutElement enlargementElement)
        {
            if(_enlargementObjects == null || _enlargementObjects.Count != 1)
                return;
            
            _enlargementObject = _enlargementObjects[0];
            _enlargementObject.EnlargementElementLayout = enlargementElement;
        }
    
        public void EnlargeIfPossible(bool onlySafeAreaEntries = false)
        {
            if (_enlargementObjects == null || _enlargementObjects.Count <= 0) 
                return;
            foreach (var enlargementObject in _enlargementObjects)
            {
                _enlargementObject = enlargementObject;
                // Objects with neither an element nor a RectTransform are skipped.
                if(_enlargementObject.Element() == null && _enlargementObject.ElementRectTransform() == null)
                    continue;
                    
                if (_enlargementObject.EnlargementParameters == null || _enlargementObject.EnlargementParameters.Count <= 0) 
                    continue;
                foreach (var enlargementParameters in _enlargementObject.EnlargementParameters)
                {
                    // Entries still at the default -1 are skipped.
                    if (!AreEnlargementParametersCorrect(enlargementParameters)) 
                        continue;
                    // On a safe-area rerun, entries without OnlyWhenSafeAreaLayout were applied on
                    // the first pass and are skipped here.
                    if (onlySafeAreaEntries && !enlargementParameters.OnlyWhenSafeAreaLayout)
                        continue;
                        
                    PerformEnlargementIfPossible(enlargementParameters);
                }
            }
        }

        private void PerformEnlargementIfPossible(EnlargementParameters enlargementParameters)
        {
            // The checks run in this order: safe-area layout, then canvas scaler type, then
            // tournament. If any check fails, the entry is not applied.
            if (enlargementParameters.OnlyWhenSafeAreaLayout && !SafeArea.UseSafeAreaLayout)
            {
                _enlargementBlockedBySafeArea = true;
                return;
            }
            
            if (enlargementParameters.IsScaleDependent)
            {
                // A scale-dependent entry applies only when the current scaler type equals its
                // CanvasScalerType.
                if (CanvasScalerModify.GetCanvasScalerType() != enlargementParameters.CanvasScalerType) 
                    return;
            }
            
            if(enlargementParameters.IsTournamentDependent)
            {
                // A tournament entry applies only when the competition type and the phase of the
                // current saved stage both match.
                if (_tournamentManager.CompetitionInfo.CompetitionType == enlargementParameters.CompetitionType)
                {
                    TournamentStageSaved stage = _tournamentManager.TournamentSaved.GetCurrentStage();
                    if (_tournamentManager.TournamentData.GetStageById(stage.StageId).Phase == enlargementParameters.TournamentPhase)
                    {
                        PerformEnlargement(enlargementParameters);
                    }
                }
            }
            else                        
            {
                PerformEnlargement(enlargementParameters);
            }
        }

        private void PerformEnlargement(EnlargementParameters parameters)
        {
            switch (_enlargementObject.EnlargementElementType)
            {
                case EnlargementElementType.LayoutElement:
                    PerformEnlargementForLayoutElement(parameters, _enlargementObject.Element() as LayoutElement);
                    break;
                case EnlargementElementType.Text:
                    PerformEnlargementForText(parameters, _enlargementObject.Element() as Text);
                    break;
                case EnlargementElementType.RectTransform:
                    PerformEnlargementForRectTransform(parameters, _enlargementObject.ElementRectTransform());
                    break;
                   
            }
            // Runs after every applied entry, so one object with three applied entries publishes
            // three events when notification is on.
            PostEnlargementProcedure();
        }

        private void PerformEnlargementForText(EnlargementParameters parameters, Text text)
        {
            // The margin is truncated to int before it is added. For example, a value of 30 with a
            // margin of 12.7 gives 30 + 12 = 42.
            int safeAreaMargin = parameters.ValueCombination.ValueOptions.AddMarginValueToEnlargement ? (int)parameters.ValueCombination.GetSafeAreaValue() : 0;
            switch (parameters.EnlargementParameter)
            {
                case EnlargementLayoutElement.TextSize:
                    text.fontSize = (int)parameters.EnlargementValue + safeAreaMargin;
                    break;
                case EnlargementLayoutElement.MinTextSize:
                    text.resizeTextMinSize = (int)parameters.EnlargementValue + safeAreaMargin;
                    // Unity uses the min and max sizes only with best fit, so best fit is switched
                    // on.
                    text.resizeTextForBestFit = true;
                    break;
                case EnlargementLayoutElement.MaxTextSize:
                    text.resizeTextMaxSize = (int)parameters.EnlargementValue + safeAreaMargin;
                    text.resizeTextForBestFit = true;
                    break;
            }
        }
        private void PerformEnlargementForLayoutElement(EnlargementParameters enlargementParameters, LayoutElement layoutElement)
        {
            // Same margin rule as for text but kept as a float: a value of 100 with a margin of
            // 12.7 gives 112.7.
            float safeAreaMargin = enlargementParameters.ValueCombination.ValueOptions.AddMarginValueToEnlargement ? enlargementParameters.ValueCombination.GetSafeAreaValue() : 0;
            switch (enlargementParameters.EnlargementParameter)
            {
                case EnlargementLayoutElement.MinimumHeight:
                    layoutElement.minHeight = enlargementParameters.EnlargementValue + safeAreaMargin;
                    break;
                case EnlargementLayoutElement.MinimumWidth:
                    layoutElement.minWidth = enlargementParameters.EnlargementValue + safeAreaMargin;
                    break;
                case EnlargementLayoutElement.PreferredHeight:
                    layoutElement.preferredHeight = enlargementParameters.EnlargementValue + safeAreaMargin;
                    break;
                case EnlargementLayoutElement.PreferredWidth:
                    layoutElement.preferredWidth = enlargementParameters.EnlargementValue + safeAreaMargin;
                    break;
            }
        }
        private void PerformEnlargementForRectTransform(EnlargementParameters parameters, RectTransform rect)
        {
            float safeAreaMargin = parameters.ValueCombination.ValueOptions.AddMarginValueToEnlargement ? parameters.ValueCombination.GetSafeAreaValue() : 0;
            float posY = parameters.ValueCombination.ValueOptions.AddMarginValueToPosY ? parameters.ValueCombination.GetSafeAreaValue() : 0;
            // RemoveMarginValueFromPosY takes precedence over AddMarginValueToPosY. With a margin
            // of 20 and both options set, posY is -20.
            posY = parameters.ValueCombination.ValueOptions.RemoveMarginValueFromPosY ? -parameters.ValueCombination.GetSafeAreaValue() : posY;

            switch (parameters.EnlargementParameter)
            {
                case EnlargementLayoutElement.RectHeight:
                    // The bottom offset moves by posY first. The height then becomes the value
                    // plus the margin, and the width is set from the current rect width.
                    rect.offsetMin = new Vector2(rect.offsetMin.x, rect.offsetMin.y + posY);
                    rect.sizeDelta = new Vector2(rect.rect.width, parameters.EnlargementValue + safeAreaMargin);
                    // Left and right offsets are applied last, so they override the horizontal
                    // result of the sizeDelta assignment.
                    if (parameters.ValueCombination.ValueOptions.UseRectLeft)
                    {
                        rect.offsetMin = new Vector2(parameters.ValueCombination.RectLeft, rect.offsetMin.y);
                    }

                    if (parameters.ValueCombination.ValueOptions.UseRectRight)
                    {
                        rect.offsetMax = new Vector2(parameters.ValueCombination.RectRight, rect.offsetMax.y);
                    }
                    break;

                case EnlargementLayoutElement.ModifyLeftMargin:
                    // Margin cases add to the current offset and ignore the safe-area margin, so
                    // applying an entry of 10 twice moves the edge by 20.
                    rect.offsetMin = new Vector2(rect.offsetMin.x + parameters.EnlargementValue, rect.offsetMin.y);
                    break;

                case EnlargementLayoutElement.ModifyTopMargin:
                    // Both the bottom and top offsets move by the value, so the rect shifts
                    // without changing height.
                    rect.offsetMin = new Vector2(rect.offsetMin.x, rect.offsetMin.y + parameters.EnlargementValue);
                    rect.offsetMax = new Vector2(rect.offsetMax.x, rect.offsetMax.y + parameters.EnlargementValue);
                    break;
            }
        }
        private void PostEnlargementProcedure()
        {
            if(_notifyWhenEnlarged)
                this.Publish(new ItemEnlargedEvent());
        }

        private bool AreEnlargementParametersCorrect(EnlargementParameters parameters)
        {
            // Only entries that have a value other than -1 pass.
            return !(parameters.EnlargementValue == -1f);
        }
    }
}
