/*
 * Extension helpers on GenderType. One maps a gender to its localization tag for the selection
 * popup; the other returns a fresh pass-values object for that gender.
 */
using Match;

namespace Gender
{
    public static class GenderTypeExtension
    {
        public const string MALE = "MALE";
        public const string FEMALE = "FEMALE";

        public const string MALE_S = "GENDER_MALE_S";
        public const string FEMALE_S = "GENDER_FEMALE_S";

        public static string GetGenderDisplayTag(this GenderType vrpType)
        {
            switch (vrpType)
            {
                case GenderType.MEN:
                    return "SELECT_GENDER_POPUP_MAN";
                case GenderType.WOMEN:
                    return "SELECT_GENDER_POPUP_WOMEN";
                default:
                    return "";
            }
        }

        public static GenderPassValuesBase ToPassValues(this GenderType gender)
        {
            // Only WOMEN gets the women's set; MEN and any other value fall back to
            // GenderPassValuesMan.
            if (gender == GenderType.WOMEN)
                return new GenderPassValuesWoman();
            return new GenderPassValuesMan();
        }
    }
}
