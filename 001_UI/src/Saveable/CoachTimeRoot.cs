/*
 * Top-level XML container for coach-time data: slots that hold messages, and a pool of effects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Coach;
using Core.Collections;

namespace Saveable
{
    [XmlRoot("CoachTimeRoot")]
    public class CoachTimeRoot
    {
        [XmlArray("Slots")]
        [XmlArrayItem("Slot", typeof(CoachTimeSlot))]
        public List<CoachTimeSlot> Slots { get; set; }

        [XmlArray("Pr_Effects")]
        [XmlArrayItem("Effect", typeof(CoachTimeEffect))]
        public List<CoachTimeEffect> Effects { get; set; }

        public CoachTimeRoot()
        {
            Slots = new List<CoachTimeSlot>();
            Effects = new List<CoachTimeEffect>();
        }

        public CoachTimeSlot GetSlotDataById(int id)
        {
            // Linear search that returns null when no slot has the id. When ids repeat, the first
            // matching slot is returned.
            return Slots.FirstOrDefault(x => x.Id == id);
        }

        public CoachTimeEffect GetRandomTrainerTimeEffect()
        {
            // Draws from the Effects pool loaded from XML.
            return Effects.GetRandomElement();
        }
    }
}
