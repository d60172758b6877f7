using Legacy.TeamsAndContenders;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The plug-in stand-ins (stubs/Plugins) as the game's code uses them: GoKit tweens run over
	/// the player loop and their completion handlers fire.
	/// </summary>
	[Collection("Game")]
	public class PluginsTests
	{
		public PluginsTests()
		{
			EngineHost.Reset();
			EngineHost.LogToConsole = false;
		}

		[Fact]
		public void NameBlinksToTheColourAndBackAndAColourSetMidBlinkStays()
		{
			var l_label = new GameObject("name").AddComponent<ContenderTextUI>();
			l_label.TextComponent = l_label.gameObject.AddComponent<Text>();
			l_label.TextComponent.color = Color.black;

			l_label.BlinkText(Color.red);
			EngineHost.RunFrames(3, 0.05f);
			Assert.True(l_label.TextComponent.color.r > 0.95f);
			EngineHost.RunFrames(4, 0.05f);
			Assert.Equal(Color.black, l_label.TextComponent.color);

			// The running blink is completed before the new colour is set, so its end does not
			// put the old colour back.
			l_label.BlinkText(Color.red);
			EngineHost.RunFrames(2, 0.05f);
			l_label.SetTextColor(Color.green);
			EngineHost.RunFrames(10, 0.05f);
			Assert.Equal(Color.green, l_label.TextComponent.color);
		}
	}
}
