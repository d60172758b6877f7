/*
 * XML-serializable record of a contender's look: hair colour, skeleton type and skin name. Hair is
 * kept twice: as the serialized HexHair string, and as the parsed Unity Color in Hair, which the
 * serializer ignores. Init and SetHairColor keep the two in step, and Init also fills missing
 * values from supplied defaults. The copy constructor and SetValuesFrom copy all four values one
 * by one.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    [XmlRoot("PlayerInfoVisualization")]
    public class ContenderInfoVisualization
    {
        public const string SKIN_DEFAULT_MAN = "default";
        public const string SKIN_DEFAULT_WOMAN = "default";

        public const string HAIR_COLOR_BLACK = "#302208FF";
        public const string HAIR_COLOR_BRUNET = "#634E2EFF";
        public const string HAIR_COLOR_CHESTNUT = "#A36F17FF";
        public const string HAIR_COLOR_BLOND = "#CBA61AFF";
        public const string HAIR_COLOR_LIGHT_BLOND = "#FCD07AFF";
        public const string HAIR_COLOR_RED = "#FF7C00FF";
        public const string HAIR_COLOR_GREY = "#D8D8D8FF";
        public const string HAIR_COLOR_GREEN = "#489D4BFF";
        public const string HAIR_COLOR_VIOLET = "#AF30DFFF";

        public const string HAIR_COLOR_DEFAULT_MAN = "#634E2EFF";
        public const string HAIR_COLOR_DEFAULT_WOMAN = "#CBA61AFF";

        /// <summary>
        /// Lists seven of the nine hair constants; green and violet are not in it.
        /// </summary>
        public static string[] HAIR_COLORS_TABLE_NORMAL = new string[]
        {
            HAIR_COLOR_BLOND,
            HAIR_COLOR_BRUNET,
            HAIR_COLOR_CHESTNUT,
            HAIR_COLOR_RED,
            HAIR_COLOR_GREY,
            HAIR_COLOR_LIGHT_BLOND,
            HAIR_COLOR_BLACK
        };

        [XmlElement("hairsColor")]
        public string HexHair { get; set; }

        /// <summary>
        /// Not serialized, so after loading from XML it keeps its default value until Init or
        /// SetHairColor parses HexHair.
        /// </summary>
        [XmlIgnoreAttribute]
        public Color Hair { get; set; }

        [XmlElement("PlayerSkieletonType", typeof(En_PlayerSkieletonType))]
        public En_PlayerSkieletonType SkieletonType { get; set; }

        [XmlElement("skin")]
        public string Skin { get; set; }

        /// <summary>
        /// A new instance starts as MAN_DEFAULT; the copy constructor does not run this and takes
        /// the type from its source instead.
        /// </summary>
        public ContenderInfoVisualization()
        {
            SkieletonType = En_PlayerSkieletonType.MAN_DEFAULT;
        }

        public ContenderInfoVisualization(ContenderInfoVisualization vrpCopy)
        {
            SetValuesFrom(vrpCopy);
        }

        /// <summary>
        /// Call after loading: a missing HexHair or Skin takes the given default, and HexHair is
        /// turned into Hair. The skeleton type is always overwritten by the argument.
        /// </summary>
        public void Init(En_PlayerSkieletonType skeletonType, string defaultHexHair, string vrpDefaultSkin)
        {
            SkieletonType = skeletonType;

            if (HexHair == null)
            {
                HexHair = defaultHexHair;
            }

            if (Skin == null)
            {
                Skin = vrpDefaultSkin;
            }

            Color hairColor;
            // A value starting with '#' is parsed as an HTML colour as it stands, and HexHair
            // keeps that text unchanged.
            if (HexHair.StartsWith("#"))
            {
                ColorUtility.TryParseHtmlString(HexHair, out hairColor);
            }
            else
            {
                // Any other value is matched in lower case against a fixed set of words, for
                // example "Blond" becomes "blond" and picks HAIR_COLOR_BLOND. An unknown word
                // falls back to defaultHexHair, and HexHair is rewritten to the chosen hex string,
                // so a later save stores hex.
                string hairColorString = defaultHexHair;
                switch (HexHair.ToLower())
                {
                    case "czarny":
                        hairColorString = HAIR_COLOR_BLACK;
                        break;

                    case "brunet":
                        hairColorString = HAIR_COLOR_BRUNET;
                        break;

                    case "szatyn":
                        hairColorString = HAIR_COLOR_CHESTNUT;
                        break;

                    case "blond":
                        hairColorString = HAIR_COLOR_BLOND;
                        break;

                    case "jasny_blond":
                        hairColorString = HAIR_COLOR_LIGHT_BLOND;
                        break;

                    case "rudy":
                        hairColorString = HAIR_COLOR_RED;
                        break;

                    case "siwy":
                        hairColorString = HAIR_COLOR_GREY;
                        break;

                    case "fiolet":
                        hairColorString = HAIR_COLOR_VIOLET;
                        break;

                    case "zielony":
                        hairColorString = HAIR_COLOR_GREEN;
                        break;
                }
                HexHair = hairColorString;
                ColorUtility.TryParseHtmlString(hairColorString, out hairColor);
            }

            Hair = hairColor;
        }

        /// <summary>
        /// Sets both forms at once; unlike Init it does not map words, so the argument must be in a
        /// form TryParseHtmlString accepts.
        /// </summary>
        public void SetHairColor(string vrpHexColor)
        {
            HexHair = vrpHexColor;
            Color hairColor;
            ColorUtility.TryParseHtmlString(HexHair, out hairColor);
            Hair = hairColor;
        }

        public void SetValuesFrom(ContenderInfoVisualization copy)
        {
            // A null source leaves this instance unchanged.
            if (copy == null)
            {
                return;
            }

            HexHair = copy.HexHair;
            Hair = copy.Hair;
            SkieletonType = copy.SkieletonType;
            Skin = copy.Skin;
        }
    }
}
