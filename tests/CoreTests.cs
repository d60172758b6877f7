using System;
using System.Threading.Tasks;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using UI;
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

		private class BackButtonListener : CoreBehaviour
		{
			[CoreInject] public CoreMainThreadActionsQueue Queue;
			public int BackPresses;

			[CoreRegisterEventHandler(typeof(HardwareBackButtonEvent))]
			private void OnHardwareBackButtonEvent(object sender, EventArgs arg)
			{
				BackPresses++;
			}
		}

		[Fact]
		public void BehaviourGetsServicesAndEventsUntilDestroyed()
		{
			var l_gameObject = new GameObject("listener");
			var l_listener = l_gameObject.AddComponent<BackButtonListener>();

			Assert.Same(God.PrayFor<CoreMainThreadActionsQueue>(), l_listener.Queue);
			new HardwareBackButtonEvent().Publish();
			Assert.Equal(1, l_listener.BackPresses);

			UnityEngine.Object.Destroy(l_gameObject);
			EngineHost.Step();
			new HardwareBackButtonEvent().Publish();
			Assert.Equal(1, l_listener.BackPresses);
		}

		[Fact]
		public async Task SceneChangeFromAnotherThreadThenBackReturnsToFirstScene()
		{
			new SceneChangeEvent(SceneName.MainMenu, null, null, LoadSceneMode.Single, true, false).Publish();
			Assert.True(EngineHost.RunUntil(() => CoreSceneManager.IsCurrentScene("MainMenu"), 10));
			Assert.False(CoreSceneManager.HaveScenesHistory);

			// A network handler publishes scene changes on its own thread; the change still runs on
			// the player loop.
			await Task.Run(() => new SceneChangeEvent(SceneName.Academy, "keySource", "test").Publish());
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
