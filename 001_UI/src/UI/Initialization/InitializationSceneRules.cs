/*
 * Going back from the initialization scene quits the application.
 */
using UI;
using UI.MainMenu;
using UnityEngine;

namespace UI.Initialization
{
	public class InitializationSceneRules : SceneRules
	{
		public override void OnGoBack()
		{
			Application.Quit();
		}
	}
}
