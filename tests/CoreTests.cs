using System;
using System.Threading;
using Core.DI;
using Core.InternalCommunication;
using UI;
using UI.Controls;
using UI.Messages;
using ReloadTopBarEvent = UI.Controls.TopBarViewModel.ReloadTopBarEvent;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	[Collection("Game")]
	public class CoreTests
	{
		public CoreTests()
		{
			EngineHost.Reset();
			EngineHost.SetBuildScenes(Enum.GetNames(typeof(SceneName)));
			God.Create();
		}

		/// <summary>
		/// The messages screen gets its translator from the container and leaves for the main menu
		/// on a back press; once its scene is gone it no longer hears back presses.
		/// </summary>
		[Fact]
		public void BehaviourGetsServicesAndEventsUntilDestroyed()
		{
			new SceneChangeEvent(SceneName.Messages, null, null, LoadSceneMode.Single, true, false).Publish();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("Messages"), 10));
			string l_title = null;
			EventHandler l_onReloadTopBar = (sender, arg) => l_title = ((ReloadTopBarEvent)arg).TranslatedTitle;
			CoreGameEventsManager.Subscribe<ReloadTopBarEvent>(l_onReloadTopBar);
			new GameObject("messages").AddComponent<MessagesSceneManager>();
			EngineHost.Step();
			CoreGameEventsManager.Unsubscribe<ReloadTopBarEvent>(l_onReloadTopBar);
			Assert.Equal(God.PrayFor<GameTranslator>().Translate("MESSAGES"), l_title);

			new HardwareBackButtonEvent().Publish();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("MainMenu"), 10));

			new SceneChangeEvent(SceneName.Tutorial).Publish();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("Tutorial"), 10));
			new HardwareBackButtonEvent().Publish();
			EngineHost.RunFrames(3);
			Assert.True(CoreSceneManager.IsCurrentScene("Tutorial"));
		}

		/// <summary>
		/// The handler subscribed last hears an event first, and one that consumes it keeps it from
		/// the others: a top bar activated over the messages screen takes the back press.
		/// </summary>
		[Fact]
		public void LastSubscribedHandlerTakesTheBackPressFirst()
		{
			new SceneChangeEvent(SceneName.Messages, null, null, LoadSceneMode.Single, true, false).Publish();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("Messages"), 10));
			new GameObject("messages").AddComponent<MessagesSceneManager>();
			EngineHost.Step();

			var l_topBar = new TopBarViewModel();
			int l_topBarBacks = 0;
			l_topBar.SetIsActiveIndicator(true);
			new ReloadTopBarEvent("MESSAGES", false, false, null, () => l_topBarBacks++).Publish();
			new HardwareBackButtonEvent().Publish();
			EngineHost.RunFrames(3);
			Assert.Equal(1, l_topBarBacks);
			Assert.True(CoreSceneManager.IsCurrentScene("Messages"));

			l_topBar.SetIsActiveIndicator(false);
			new HardwareBackButtonEvent().Publish();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("MainMenu"), 10));
			Assert.Equal(1, l_topBarBacks);
		}

		[Fact]
		public void SceneChangeFromAnotherThreadThenBackReturnsToFirstScene()
		{
			new SceneChangeEvent(SceneName.MainMenu, null, null, LoadSceneMode.Single, true, false).Publish();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("MainMenu"), 10));
			Assert.False(CoreSceneManager.HaveScenesHistory);

			// A network handler publishes scene changes on its own thread; the change still runs on
			// the player loop.
			var l_networkThread = new Thread(() => new SceneChangeEvent(SceneName.Academy, "keySource", "test").Publish());
			l_networkThread.Start();
			l_networkThread.Join();
			Assert.False(CoreSceneManager.HaveScenesHistory);
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("Academy"), 10));
			Assert.Equal(SceneName.MainMenu, CoreSceneManager.LastSceneName);
			Assert.Equal("test", CoreSceneManager.GetParam("keySource"));

			new SceneChangeEvent(SceneName.Back).Publish();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("MainMenu"), 10));
			Assert.False(CoreSceneManager.HaveScenesHistory);
		}
	}
}
