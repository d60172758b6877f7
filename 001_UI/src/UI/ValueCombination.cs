/*
 * Serializable settings for sizing UI against the screen's safe area. ValueCombination adds a
 * fixed number for each SaveAreaValue entry in its list and can divide the sum by Divider when
 * ValueOptions.UseDivider is set. EnlargementObject chooses which of its component references to
 * hand out and records the chosen kind in EnlargementElementType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [Serializable]
    public class ValueOptions
    {
        public bool               AddMarginValueToEnlargement;
        public bool               AddMarginValueToPosY;
        public bool               RemoveMarginValueFromPosY;
        public bool               UseDivider;
        public bool               UseRectLeft;
        public bool               UseRectRight;
    }
    
    [Serializable]
    public class ValueCombination
    {
        /// <summary>
        /// Created inline so GetSafeAreaValue can read UseDivider on a newly constructed instance.
        /// </summary>
        public ValueOptions ValueOptions          = new ValueOptions();
        public float        RectLeft;
        public float        RectRight;
        /// <summary>
        /// Duplicate entries are each counted, so [Top, Top] sums to 88.
        /// </summary>
        public List<SaveAreaValue> SafeAreaValue;
        /// <summary>
        /// The default of 1 leaves the sum unchanged; 0 gives infinity, or NaN when the sum is 0.
        /// </summary>
        public float        Divider               = 1;

        /// <summary>
        /// Sums the per-entry values, then optionally divides: [Top, TopMargin] with UseDivider and
        /// Divider 2 gives (44 + 20) / 2 = 32. A null or empty list yields 0.
        /// </summary>
        public float GetSafeAreaValue()
        {
            float safeAreaValue = 0;
            
            if (SafeAreaValue != null && SafeAreaValue.Count > 0)
            {
                foreach (SaveAreaValue saveAreaValue in SafeAreaValue)
                {
                    safeAreaValue += GetSafeAreaValue(saveAreaValue);
                }
            }

            if (ValueOptions.UseDivider)
            {
                safeAreaValue /= Divider;
            }

            return safeAreaValue;
        }
        
        private float GetSafeAreaValue(SaveAreaValue safeAreaCase)
        {
            switch (safeAreaCase)
            {
                case SaveAreaValue.Top:
                    return 44;
                case SaveAreaValue.TopMargin:
                    return 20;
                case SaveAreaValue.Bottom:
                    return 32;
                case SaveAreaValue.BottomMargin:
                    return 10;
                case SaveAreaValue.Left:
                    return 10;
                case SaveAreaValue.Right:
                    return 10;
            }
            
            // Reached for any SaveAreaValue not listed above, so it adds nothing.
            return 0;
        }
    }
    
    [Serializable]
    public class EnlargementObject
    {
        public LayoutElement              EnlargementElementLayout;
        public Text                       EnlargementElementText;
        public RectTransform              EnlargementElementRect;
        public List<EnlargementParameters> EnlargementParameters;
        /// <summary>
        /// Hidden in the inspector and written only as a side effect of Element and
        /// ElementRectTransform.
        /// </summary>
        [HideInInspector] public EnlargementElementType EnlargementElementType;

        /// <summary>
        /// Prefers the LayoutElement; otherwise it returns the Text even if that is null. Text
        /// qualifies because it implements ILayoutElement.
        /// </summary>
        public ILayoutElement Element()
        {
            if (EnlargementElementLayout != null)
            {
                EnlargementElementType = EnlargementElementType.LayoutElement;
                return EnlargementElementLayout;
            }
            
            EnlargementElementType = EnlargementElementType.Text;
            return EnlargementElementText;
        }

        /// <summary>
        /// Sets the type only when the rect exists, so a later call overwrites what Element
        /// recorded. With a null rect the earlier type stays and null is returned.
        /// </summary>
        public RectTransform ElementRectTransform()
        {
            if (EnlargementElementRect != null)
            {
                EnlargementElementType = EnlargementElementType.RectTransform;
            }
            return EnlargementElementRect;
        }
    }
}
