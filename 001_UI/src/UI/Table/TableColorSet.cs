/*
 * Serializable bundle of five Unity colors that table rows use for their base, point and
 * background shades.
 */
using System;
using UnityEngine;

namespace UI.Table
{
    [Serializable]
    public class TableColorSet
    {
        public Color BaseColor = Color.white;
        public Color PointColor = Color.white;
        public Color LightBackgroundColor = Color.white;
        public Color DarkBackgroundColor = Color.white;
        public Color BackgroundColor = Color.white;
    }
}
