/*
 * A team's uniform colours, stored as hex strings in XML and turned into Unity Color values for
 * the players and the libero.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Saveable
{
	[Serializable]
	[XmlRoot("uniform")]
	public class TeamUniformColors
	{
		[XmlElement("shirt")]
		public string HexShirt { get; set; }
		[XmlElement("pants")]
		public string HexPants { get; set; }
		[XmlElement("arms")]
		public string HexArms { get; set; }
		[XmlElement("libero_shirt")]
		public string HexLiberoShirt { get; set; }
		[XmlElement("libero_pants")]
		public string HexLiberoPants { get; set; }
		[XmlElement("libero_arms")]
		public string HexLiberoArms { get; set; }
		
		/// <summary>
		/// The Color properties are set only by InitColors.
		/// </summary>
		[XmlIgnore]
		public Color Shirt { get; private set; }
		[XmlIgnore]
		public Color Pants { get; private set; }
		[XmlIgnore]
		public Color Arms { get; private set; }
		[XmlIgnore]
		public Color LiberoShirt { get; private set; }
		[XmlIgnore]
		public Color LiberoPants { get; private set; }
		[XmlIgnore]
		public Color LiberoArms { get; private set; }

		/// <summary>
		/// The Color properties are not serialized, so this must run after loading, as
		/// TeamInfo.Init does. Each string goes through ColorUtility.TryParseHtmlString, and its
		/// out value is stored whether or not parsing succeeded.
		/// </summary>
		public void InitColors()
		{
			Color color;
			ColorUtility.TryParseHtmlString(HexShirt,out color);
			Shirt = color;
			ColorUtility.TryParseHtmlString(HexPants,out color);
			Pants = color;
			ColorUtility.TryParseHtmlString(HexArms,out color);
			Arms = color;
			ColorUtility.TryParseHtmlString(HexLiberoArms,out color);
			LiberoArms = color;
			ColorUtility.TryParseHtmlString(HexLiberoPants,out color);
			LiberoPants = color;
			ColorUtility.TryParseHtmlString(HexLiberoShirt,out color);
			LiberoShirt = color;
		}
	}
}
