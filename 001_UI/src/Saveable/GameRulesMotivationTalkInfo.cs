/*
 * Works out at which point counts a motivation-talk break may happen in a set, based on the set
 * length (12, 18 or 25) and whether the set is a tie-break. PrepareAvailableBreakOnPoints fills
 * the list and then builds a dictionary keyed by point. After loading from XML only the list is
 * restored, so CreateDictionary has to be called again before the dictionary is used.
 */
namespace Saveable
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class GameRulesMotivationTalkInfo
    {
        /// <summary>
        /// The switch matches set lengths against these constants, and the BREAK constants are the
        /// break points. For example, a normal 18-point set breaks at 6 and 12, and its tie-break
        /// only at 6.
        /// </summary>
        public const int MATCH_LENGTH_SHORT = 12;
        public const int MATCH_LENGTH_TIE_BREAK_SHORT = 8;
        public const int MATCH_LENGTH_BREAK1_SHORT = 4;
        public const int MATCH_LENGTH_BREAK2_SHORT = 8;

        public const int MATCH_LENGTH_NORMAL = 18;
        public const int MATCH_LENGTH_TIE_BREAK_NORMAL = 12;
        public const int MATCH_LENGTH_BREAK1_NORMAL = 6;
        public const int MATCH_LENGTH_BREAK2_NORMAL = 12;

        public const int MATCH_LENGTH_LONG = 25;
        public const int MATCH_LENGTH_TIE_BREAK_LONG = 15;
        public const int MATCH_LENGTH_BREAK1_LONG = 8;
        public const int MATCH_LENGTH_BREAK2_LONG = 16;

        [XmlArray("MotivationTalks")]
        [XmlArrayItem("MotivationTalkPointInfo", typeof(MotivationTalkPointInfo))]
        public List<MotivationTalkPointInfo> AvailableBreakOnPoints { get; set; }

        /// <summary>
        /// Not serialized. It stays null until CreateDictionary runs.
        /// </summary>
        [XmlIgnore]
        public Dictionary<int, MotivationTalkPointInfo> AvailableBreakOnPointsDictionary;

        public GameRulesMotivationTalkInfo()
        {
            this.AvailableBreakOnPoints = new List<MotivationTalkPointInfo>();
        }

        /// <summary>
        /// A tie-break gets only the first break point: for setLength 25 with isTieBreak true, the
        /// list holds just point 8. Any other set length leaves both the list and the dictionary
        /// empty.
        /// </summary>
        public void PrepareAvailableBreakOnPoints(int setLength, bool isTieBreak)
        {
            // Replaces the list rather than clearing it, so entries from a previous call are
            // dropped.
            this.AvailableBreakOnPoints = new List<MotivationTalkPointInfo>();

            switch (setLength)
            {
                case MATCH_LENGTH_SHORT:
                    if (isTieBreak)
                    {
                        this.AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(MATCH_LENGTH_BREAK1_SHORT, false));
                    }
                    else
                    {
                        this.AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(MATCH_LENGTH_BREAK1_SHORT, false));
                        this.AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(MATCH_LENGTH_BREAK2_SHORT, false));
                    }

                    break;
                case MATCH_LENGTH_NORMAL:
                    if (isTieBreak)
                    {
                        this.AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(MATCH_LENGTH_BREAK1_NORMAL, false));
                    }
                    else
                    {
                        this.AvailableBreakOnPoints.Add(
                            new MotivationTalkPointInfo(MATCH_LENGTH_BREAK1_NORMAL, false));
                        this.AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(MATCH_LENGTH_BREAK2_NORMAL,
                            false));
                    }

                    break;
                case MATCH_LENGTH_LONG:
                    if (isTieBreak)
                    {
                        this.AvailableBreakOnPoints.Add(
                            new MotivationTalkPointInfo(MATCH_LENGTH_BREAK1_LONG, false));
                    }
                    else
                    {
                        this.AvailableBreakOnPoints.Add(new MotivationTalkPointInfo(MATCH_LENGTH_BREAK1_LONG,
                            false));
                        this.AvailableBreakOnPoints.Add(
                            new MotivationTalkPointInfo(MATCH_LENGTH_BREAK2_LONG, false));
                    }

                    break;
            }

            this.CreateDictionary();
        }

        public void CreateDictionary()
        {
            // Dictionary.Add throws when a point repeats, so a loaded list with two entries for
            // the same point makes this throw. A null list also throws.
            this.AvailableBreakOnPointsDictionary = new Dictionary<int, MotivationTalkPointInfo>(this.AvailableBreakOnPoints.Count);
            foreach (var point in this.AvailableBreakOnPoints)
            {
                this.AvailableBreakOnPointsDictionary.Add(point.Point, point);
            }
        }
    }
}
