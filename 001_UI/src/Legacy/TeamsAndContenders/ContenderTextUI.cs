/*
 * Shows a contender's name in a UI Text and changes its style and color, including a short
 * two-step color blink. Only one blink chain is kept, and any new color or blink first cancels the
 * running one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.TeamsAndContenders
{
	public class ContenderTextUI : MonoBehaviour
	{
		public static readonly Color ColorTextNormal = Color.black;
		public static readonly Color ColorTextMotivated = new Color(0.99609375f, 0.94140625f, 0.26953125f);

		[SerializeField]
		public Text TextComponent;
		public string DisplayText;

		private GoTweenChain _chain;
		private void Start()
		{
			SetText(DisplayText);
		}

		public void SetText(string text)
		{
			TextComponent.text = text;
			DisplayText = text;
		}

		public void SetTextColor(Color color)
		{
			// The running blink is cancelled first, so it no longer animates the color set here.
			RemoveChain();
			TextComponent.color = color;
		}
		
		public void SetTextStyle(FontStyle fontStyle)
		{
			TextComponent.fontStyle = fontStyle;
		}

		public void BlinkText(Color vrpTargetColor)
		{
			RemoveChain();
			
			{
				// The color read here, after any earlier blink is cancelled, is where the blink
				// returns. The completion handler sets it exactly and frees the chain.
				Color lastColor = TextComponent.color;
				
				var tweenToFlash = new GoTween(TextComponent, 0.15f, 
					new GoTweenConfig()
						.colorProp("color", vrpTargetColor)
						.setEaseType(GoEaseType.SineIn)); 

				var tweenBack = new GoTween(TextComponent, 0.15f, 
					new GoTweenConfig()
						.colorProp("color", lastColor)
						.setEaseType(GoEaseType.SineOut));


				_chain = new GoTweenChain();
				_chain.append(tweenToFlash);
				_chain.append(tweenBack);
				_chain.setOnCompleteHandler(x =>
				{
					TextComponent.color = lastColor;
					_chain = null;
				});
				_chain.play();
			}
		}
		
		private void RemoveChain()
		{
			if(_chain != null)
			{
				_chain.pause();
				_chain.complete();
				_chain = null;
			}
		}
	}
}
