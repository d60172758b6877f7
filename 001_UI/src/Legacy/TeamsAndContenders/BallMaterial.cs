/*
 * Loads the texture for the saved game's ball id from the "ball" asset bundle and puts it on this
 * renderer's material once loading finishes.
 */
using System;
using Core;
using Core.Attributes;
using Core.Reflection;
using Match.InGameEvents;
using Resources;
using Resources.ResourcesManagement;
using Rules;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class BallMaterial : CoreBehaviour
	{
		[SerializeField]
		private MeshRenderer _meshRenderer;
		[CoreInject]
		private GameRules _gameRules;
		[CoreInject]
		private AssetBundleManager _assetBundleManager;
		private int _ballId;
		[Dispose]
		private SmartAsset<Texture> _smartAsset;
		private const string BALL_TEXTURE_FILE_NAME = "ball{0}_tex";

		protected override void OnAwake()
		{
			base.OnAwake();
			_ballId = _gameRules.SavedGame.Value.BallId;
			// For ball id 3 the asset name is ball3_tex; the load runs as a coroutine and delivers
			// its result to OnTextureLoaded.
			StartCoroutine(_assetBundleManager.GetAssetFromBundleAsync<Texture>("ball", string.Format(BALL_TEXTURE_FILE_NAME, _ballId), OnTextureLoaded));
		}

		[CoreRegisterEventHandler(typeof(GameLoadedEvent))]
		private void OnGameWasLoadedEvent(object sender, EventArgs arg)
		{
		}

		private void OnTextureLoaded(SmartAsset<Texture> texture)
		{
			// Kept in the Dispose-marked field rather than dropped, so the loaded asset stays
			// referenced while this component exists.
			_smartAsset = texture;
			// Renderer.material gives this renderer its own material instance, so the texture does
			// not change other objects sharing the material.
			_meshRenderer.material.SetTexture("_MainTex", _smartAsset.Value);
		}
	}
}
