/*
 * Two enums: the kind of element to enlarge (layout element, Text or RectTransform) and the
 * property to change. Both use implicit values in declared order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public enum EnlargementElementType
    {
        LayoutElement,
        Text,
        RectTransform
    }

    public enum EnlargementLayoutElement
    {
        PreferredHeight,
        PreferredWidth,
        MinimumHeight,
        MinimumWidth,
        MinTextSize,
        MaxTextSize,
        TextSize,
        RectHeight,
        ModifyLeftMargin,
        ModifyTopMargin,
    }
}
