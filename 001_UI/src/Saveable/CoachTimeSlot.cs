namespace Saveable
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Core.Collections;
    using Development.Logging;
    using UnityEngine;

    [XmlRoot("Slot")]
    public class CoachTimeSlot
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlArray("CoachTimeMessages")]
        [XmlArrayItem("CoachTimeMsg", typeof(CoachTimeMessage))]
        public List<CoachTimeMessage> MessageList { get; set; }

        public CoachTimeSlot()
        {
            MessageList = new List<CoachTimeMessage>();
        }

        /// <summary>
        /// Get random coach message
        /// Default value id -1, because coach message id is in range 0..max
        /// </summary>
        public CoachTimeMessage GetRandomTrainerMessage(int withoutMessageId = -1)
        {
            // Any exception, including one from an empty list, is logged and turned into a null
            // result.
            try
            {
                var messageListSize = MessageList.Count;
                CoachTimeMessage msg;
                // Redraws until the id differs from the excluded one. If every message in the list
                // has that id, the first drawn message is returned.
                do
                {
                    msg = MessageList[CollectionsExtension.Random.Range(0, messageListSize)];
                } while (withoutMessageId == msg.Id && MessageList.Exists(m => m.Id != withoutMessageId));

                return msg;
            }
            catch (Exception e)
            {
                CoreLogger.Log(this, "EXception occur during Getting random trainer message: " + e, LogLevel.Error);
                return null;
            }
        }
    }
}
