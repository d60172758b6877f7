/*
 * Serializable settings for growing a UI element by safe-area amounts. ValueCombination adds up
 * the selected SafeAreaManager values and can divide the total. EnlargementParameters pairs that
 * sum with conditions and a target value. EnlargementObject holds the target components, and its
 * accessors record which kind of component they returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ValueOptions
{
    public bool AddMarginValueToEnlargement;            

    public bool AddMarginValueToPosY;

    public bool RemoveMarginValueFromPosY;

    public bool UseDivider;

    public bool UseRectLeft;

    public bool UseRectRight;
}

[Serializable]
public class ValueCombination
{
    public ValueOptions ValueOptions = new ValueOptions();
    
    public List<En_SafeAreaValue> SafeAreaValue;

    public float RectLeft;
    public float RectRight;

    /// <summary>
    /// Defaults to 1, so turning on UseDivider without setting a value leaves the sum unchanged.
    /// </summary>
    public float Divider = 1f;

    /// <summary>
    /// Adds the value for each listed case and divides by Divider only when UseDivider is set; a
    /// null or empty list gives 0. For example, TOP=40 and BOTTOM=20 with Divider 2 gives 30.
    /// </summary>
    public float GetSafeAreaValue()
    {
        float result = 0f;

        if (SafeAreaValue != null && SafeAreaValue.Count > 0)
        {
            foreach (En_SafeAreaValue value in SafeAreaValue)
            {
                result += GetSafeAreaValue(value);
            }
        }

        if (ValueOptions.UseDivider)
        {
            result /= Divider;
        }

        return result;
    }

    /// <summary>
    /// LEFT and RIGHT read the margin properties, and any case not listed here adds 0.
    /// </summary>
    private float GetSafeAreaValue(En_SafeAreaValue vrpSafeAreaCase)
    {
        switch (vrpSafeAreaCase)
        {
            case En_SafeAreaValue.TOP:
                return SafeAreaManager.Top;
            case En_SafeAreaValue.TOP_MARGIN:
                return SafeAreaManager.TopMargin;
            case En_SafeAreaValue.BOTTOM:
                return SafeAreaManager.Bottom;
            case En_SafeAreaValue.BOTTOM_MARGIN:
                return SafeAreaManager.BottomMargin;
            case En_SafeAreaValue.LEFT:
                return SafeAreaManager.LeftMargin;
            case En_SafeAreaValue.RIGHT:
                return SafeAreaManager.RightMargin;
            default:
                return 0f;
        }
    }
}

[Serializable]
public class EnlargementParameters
{
    public En_TournamentPhase TournamentPhase;
    public En_TeamCompetitionType CompetitionType;

    public En_CanvasScalerType CanvasScalerType;
    public En_LayoutElement EnlargementParameter;

    public ValueCombination ValueCombination;

    public bool IsTournamentDependent;
    public bool IsScaleDependent;
    public bool OnlyWhenSafeAreaLayout;

    public float EnlargementValue = -1f;
}

[Serializable]
public class EnlargementObject
{
    public LayoutElement EnlargementElementLayout;
    public Text EnlargementElementText;
    public RectTransform EnlargementElementRect;

    public List<EnlargementParameters> EnlargementParameters;

    /// <summary>
    /// Hidden from the Inspector because the accessor methods below set it at runtime.
    /// </summary>
    [HideInInspector] public En_EnlargementElementType EnlargementElementType;

    /// <summary>
    /// Returns the LayoutElement if one is assigned, otherwise the Text, which may itself be null,
    /// and records the chosen kind as a side effect.
    /// </summary>
    public ILayoutElement Element()
    {
        if (EnlargementElementLayout != null)
        {
            EnlargementElementType = En_EnlargementElementType.LAYOUT_ELEMENT;
            return EnlargementElementLayout;
        }
        else
        {
            EnlargementElementType = En_EnlargementElementType.TEXT;
            return EnlargementElementText;
        }
        
    }

    /// <summary>
    /// Sets the kind only when a rect is assigned, so calling this after Element() overwrites the
    /// kind Element() recorded.
    /// </summary>
    public RectTransform ElementRectTransform()
    {
        if (EnlargementElementRect != null)
        {
            EnlargementElementType = En_EnlargementElementType.RECT_TRANSFORM;
        }

        return EnlargementElementRect;
    }
}
