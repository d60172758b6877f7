/*
 * Describes a player as stored in XML: id, name, nominal and starting position, and an optional
 * visualization. Instances can be copied through the copy constructor or SetValuesFrom. Init gives
 * the player a default appearance by gender, and the tag methods build lookup keys from the
 * position.
 */
namespace Saveable
{
    using System.Xml.Serialization;
    using Legacy.TeamsAndContenders;
    using TeamsAndContenders.Single;

#pragma warning disable 0659

    [XmlRoot("player")]
    public class ContenderInfo
    {
        public ContenderInfo(int id, string name, ContenderPositionName position,
            ContenderStartingPosition startingPosition)
        {
            this.Id = id;
            this.Name = name;
            this.Position = position;
            this.StartingPosition = startingPosition;
        }

        /// <summary>
        /// Copies the fields one by one. The ContenderVisualization reference is shared with the
        /// source, not cloned.
        /// </summary>
        public ContenderInfo(ContenderInfo contender)
        {
            this.Id = contender.Id;
            this.Name = contender.Name;
            this.Position = contender.Position;
            this.StartingPosition = contender.StartingPosition;
            this.ContenderVisualization = contender.ContenderVisualization;
        }

        /// <summary>
        /// Overwrites this instance in place with the same fields the copy constructor takes. The
        /// visualization is shared by reference.
        /// </summary>
        public void SetValuesFrom(ContenderInfo contender)
        {
            this.Id = contender.Id;
            this.Name = contender.Name;
            this.Position = contender.Position;
            this.StartingPosition = contender.StartingPosition;
            this.ContenderVisualization = contender.ContenderVisualization;
        }

        /// <summary>
        /// Parameterless constructor, needed by XmlSerializer.
        /// </summary>
        public ContenderInfo()
        {
        }

        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("nominalPosition")]
        public ContenderPositionName Position { get; set; }

        [XmlElement("startingPosition")]
        public ContenderStartingPosition StartingPosition { get; set; }

        [XmlElement("PlayerInfoVisualization", typeof(ContenderInfoVisualization))]
        public ContenderInfoVisualization ContenderVisualization { get; set; }

        /// <summary>
        /// Chooses a skeleton and hair color by gender, creates the visualization if it is missing,
        /// then initializes it. For any other gender value, the skeleton stays MAN_DEFAULT and skin
        /// and hair color stay null.
        /// </summary>
        public void Init(Gender.GenderType genderType)
        {
            En_PlayerSkieletonType skeleton = En_PlayerSkieletonType.MAN_DEFAULT;
            string skin = null;
            string hairColor = null;
            switch (genderType)
            {
                case Gender.GenderType.MEN:
                    skeleton = En_PlayerSkieletonType.MAN_DEFAULT;
                    skin = "default";
                    // Hair color is picked by name length modulo the table size. For example, a
                    // 7-letter name with a 5-entry table takes index 2. Name must not be null.
                    hairColor = ContenderInfoVisualization.HAIR_COLORS_TABLE_NORMAL[
                        this.Name.Length % ContenderInfoVisualization.HAIR_COLORS_TABLE_NORMAL.Length];
                    break;
                case Gender.GenderType.WOMEN:
                    skeleton = En_PlayerSkieletonType.WOMAN_1;
                    skin = "default";
                    hairColor = ContenderInfoVisualization.HAIR_COLORS_TABLE_NORMAL[
                        this.Name.Length % ContenderInfoVisualization.HAIR_COLORS_TABLE_NORMAL.Length];
                    break;
            }

            if (this.ContenderVisualization == null)
            {
                this.ContenderVisualization = new ContenderInfoVisualization();
            }

            this.ContenderVisualization.Init(skeleton, hairColor, skin);
        }

        public string GetDisplayShortPositionTag()
        {
            // Upper-cases the enum member name, so a member named Abc yields POS_S_ABC.
            // GetPlayerPositionTag does the same without the S_.
            return "POS_S_" + this.Position.ToString().ToUpper();
        }

        public string GetPlayerPositionTag()
        {
            return "POS_" + this.Position.ToString().ToUpper();
        }
    }
}
