/*
 * Gender choice, men or women, marked Serializable so it can appear in serialized data.
 */
using System;

namespace Gender
{
    [Serializable]
    public enum GenderType
    {
        MEN,
        WOMEN
    }
}
