/*
 * Defines the XmlSerializer shapes for the coach-time data. The root holds Slots, each with
 * messages that carry per-language translations, and Effects, each with motivations that say how
 * many players receive which percent change. The constructors create the lists, so an absent array
 * element leaves an empty list instead of null. The helper methods pick a slot by id, a random
 * effect, a random message and the translation for the game language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// loaded Only from one XML file - Res/XML/CoachTime.xml
/// </summary>
[XmlRootAttribute("CoachTimeRoot")]
public class CoachTimeRoot {
    public CoachTimeRoot() {
        Pr_Slots = new List<CoachTimeSlot>();
        Pr_Effects = new List<CoachTimeEffect>();
    }

    [XmlArray("Slots")]
    [XmlArrayItem("Slot", typeof(CoachTimeSlot))]
    public List<CoachTimeSlot> Pr_Slots { get; set; }

    [XmlArray("Effects")]
    [XmlArrayItem("Effect", typeof(CoachTimeEffect))]
    public List<CoachTimeEffect> Pr_Effects { get; set; }

    /// <summary>
    /// Returns null when no slot has the id; callers then fail when they use the result.
    /// </summary>
    public CoachTimeSlot GetSlotDataById(Int64 vrpId) {
        return Pr_Slots.FirstOrDefault(x => x.Pr_Id == vrpId);
    }

    public CoachTimeEffect GetRandomTrainerTimeEffect() {
        // Range with int bounds excludes the upper bound, so any index of the list can be drawn;
        // an empty Effects list makes the indexing throw.
        int vrlRandomTrainerEffectId = UnityEngine.Random.Range(0, Pr_Effects.Count);
        return Pr_Effects[vrlRandomTrainerEffectId];
    }
}

[XmlRootAttribute("Slot")]
public class CoachTimeSlot {
    public CoachTimeSlot() {
        Pr_MsgList = new List<CoachTimeMsg>();
    }

    [XmlAttribute("id")]
    public Int64 Pr_Id { get; set; }

    [XmlArray("CoachTimeMessages")]
    [XmlArrayItem("CoachTimeMsg", typeof(CoachTimeMsg))]
    public List<CoachTimeMsg> Pr_MsgList { get; set; }

    /// <summary>
    /// Loops until it draws a message whose id differs from vrlWithoutMsgID; a slot whose only
    /// message has that id returns the first drawn message, and an empty list throws.
    /// </summary>
    public CoachTimeMsg GetRandomTrainerMessage(int vrlWithoutMsgID = -1) {
        int vrlMessagesListCount = Pr_MsgList.Count;
        CoachTimeMsg vrlRandomMessage = null;
        do {
            int vrlRandomMessageId = UnityEngine.Random.Range(0, vrlMessagesListCount);
            vrlRandomMessage = Pr_MsgList[vrlRandomMessageId];
        } while (vrlWithoutMsgID == vrlRandomMessage.Pr_Id && Pr_MsgList.Exists(vrlMsg => vrlMsg.Pr_Id != vrlWithoutMsgID));
        return vrlRandomMessage;
    }
}


/// <summary>
/// Trainer effect generator
/// </summary>
[XmlRootAttribute("Effect")]
public class CoachTimeEffect {
    public CoachTimeEffect() {
        Pr_Motivations = new List<CoachTimeMotivation>();
    }

    [XmlAttribute("id")]
    public Int64 Pr_Id { get; set; }

    [XmlArray("Motivations")]
    [XmlArrayItem("Motivation", typeof(CoachTimeMotivation))]
    public List<CoachTimeMotivation> Pr_Motivations {
        get;set;  
    }

    /// <summary>
    /// Sums the players over all motivations, e.g. 2 and 1 give 3; CoachTimeManager picks that many
    /// random cards, so the sum must not exceed the card count.
    /// </summary>
    public int GetNumberOfPlayersToMotivation() {
        int vrpResult = 0;
        foreach (CoachTimeMotivation _motivation in Pr_Motivations) {
            vrpResult += _motivation.Pr_Players;
        }
        return vrpResult;
    }
}

/// <summary>
/// Motivation generator
/// </summary>
[XmlRootAttribute("Motivation")]
public class CoachTimeMotivation {

    [XmlAttribute("players")]
    public int Pr_Players { get; set; }

    [XmlAttribute("percent")]
    public float Pr_Percent { get; set; }
}

/// <summary>
/// Message to display
/// </summary>
[XmlRootAttribute("CoachTimeMsg")]
public class CoachTimeMsg {
    public CoachTimeMsg() {
        Pr_DisplayTexts = new List<CoachTimeMsgTranslate>();
    }

    [XmlAttribute("id")]
    public Int64 Pr_Id { get; set; }

    [XmlArray("Translations")]
    [XmlArrayItem("Translate", typeof(CoachTimeMsgTranslate))]
    public List<CoachTimeMsgTranslate> Pr_DisplayTexts {
        get;
        set;
    }

    public CoachTimeMsgTranslate GetTranslateForCurrentLanguage() {
        if (Pr_DisplayTexts == null || Pr_DisplayTexts.Count == 0) {
            return null;
        }
        // Returns null when the list is empty or when no translation matches the current game
        // language; there is no fallback to another language.
        return Pr_DisplayTexts.FirstOrDefault(x => x.Pr_LangId == GameHelper.GetGameLanguage());
    }
}

/// <summary>
/// Translate
/// </summary>
[XmlRootAttribute("Translate")]
public class CoachTimeMsgTranslate {

    [XmlAttribute("lang")]
    public En_GameLanguage Pr_LangId {
        get;
        set;
    }

    [XmlElement("text")]
    public String Pr_Text {
        get;
        set;
    }
}
