/*
 * Runs the scene that previews one store effect and lets the player unlock it. Start fills the
 * texts, looks up the product whose id matches the saved preview id, shows its price and top bar,
 * and activates the matching entry in the particle drag manager. Unlocking buys the product when
 * allowed, selects and saves it, then leaves after a short real-time delay along the same path as
 * the back button.
 */
namespace UI.Effects
{
	using System.Collections;
	using Ads;
	using Analytics;
	using Controls;
	using Core;
	using Core.Attributes;
	using Core.Reflection;
	using Experience;
	using Legacy.TeamsAndContenders;
	using Saveable;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;

	/// <summary>
	/// Manager class for Effect Preview scene.
	/// </summary>
	public class EffectPreviewSceneManager : CoreBehaviour
	{
		[SerializeField]
		private CanvasScaler _canvasScaler;

		[SerializeField]
		private GameObject _globalLock;

		[SerializeField]
		private GameObject _experienceBar;

		[SerializeField]
		private Text _effectPrice;

		[SerializeField]
		private Text _buttonText;

		[SerializeField]
		private Text _userInfo;

		[SerializeField]
		private ParticleDragManager _particleDragManager;

		[SerializeField]
		private Light _lightSource;

		[UnityEngine.Scripting.Preserve]
		private TrailShadowManager _effect;

		private EffectProduct _effectProduct;

		#region Injects
		[CoreInject]
		private GameSaveManager _gameSaveManager;

		[CoreInject]
		private GameTranslator _gameTranslator;

		[CoreInject]
		private VirtualStoreAssets _virtualStoreAssets;

		[CoreInject]
		private AdsManager _adsManager;

		[CoreInject]
		private EffectsManager _effectsManager;
		#endregion

		#region Public

		protected override void OnAwake()
		{
			base.OnAwake();

			this._canvasScaler.matchWidthOrHeight = CanvasScalerModify.GlobalMatchWidthOrHeightValue;
			Canvas.ForceUpdateCanvases();
		}

		// Use this for initialization
		void Start()
		{
			// Texts are translated only when there is a scene history, and coming from the Game
			// scene also turns this scene's light off.
			if (CoreSceneManager.HaveScenesHistory)
			{
				if (CoreSceneManager.LastSceneName == SceneName.Game)
				{
					this._lightSource.gameObject.SetActive(false);
				}

				this._buttonText.text = this._gameTranslator.Translate("UNLOCK");
				this._userInfo.text = this._gameTranslator.Translate("EFFECT_PREVIEW_INFO").ToUpper();
			}

			Canvas.ForceUpdateCanvases();
			this.ReloadEffect();
			this.SetEffect();
		}

		/// <summary>
		/// Sets the effect for particle.
		/// </summary>
		private void SetEffect()
		{
			if (this._particleDragManager.Effects != null && this._effectProduct != null)
			{
				// Effects is indexed by product id minus one, so the list order must follow ids
				// starting at 1: product id 3 activates Effects[2]. This runs after ReloadEffect,
				// which sets _effectProduct.
				this._particleDragManager.Effects[this._effectProduct.Pr_Id - 1].IsActive = true;
			}
		}

		/// <summary>
		/// Reloads the effect.
		/// </summary>
		private void ReloadEffect()
		{
			var effectsInPopup = this._virtualStoreAssets.GetEffects();
			var effectId = this._gameSaveManager.PreviewEffectId;
			// The preview id must match an effect returned by GetEffects, because the found
			// product is used immediately for the price and the name.
			this._effectProduct = effectsInPopup.Find(x => x.Pr_Id == effectId);
			this._effectPrice.text = this._effectProduct.Pr_Price.ToString();

			// The top bar receives the translated product name and OnBackButtonClicked as its back
			// handler.
			this.Publish(new TopBarViewModel.ReloadTopBarEvent(this._gameTranslator.Translate(this._effectProduct.Pr_NameTag), false, false, null, this.OnBackButtonClicked));
		}

		/// <summary>
		/// Method called by unlock button click event
		/// </summary>
		/// <param name="effectPosition">index of effect in scroll view</param>
		public void OnEffectButtonClick(int effectPosition)
		{
			// buy effect
			if (this._virtualStoreAssets.CheckIfPurchaseIsAllowed(this._effectProduct))
			{
				this._virtualStoreAssets.BuyVirtualProductOffline(this._effectProduct);
				this.Publish(new RefreshExperienceViewEvent());
				ReportHelper.ReportUnlockEffect(this._effectProduct);
			}
			else
			{
				// When the purchase is not allowed, the experience popup is shown and the method
				// returns before selecting or saving anything.
				ExperiencePopupHelper.ShowExperiencePopupEvent(ExperienceReportPlace.Effect);

				return;
			}

			// The previous effect id is read before SetEffect changes the selection, so a change
			// is reported only when the unlocked effect differs from the last one used.
			var isSameEffect = this._gameSaveManager.CurrentCompetition.Value.LastEffectId == this._effectProduct.Pr_Id;
			// choose unlocked effect
			this._effectsManager.SetEffect(this._effectProduct.Pr_Id, true);
			// Save selected effect.
			this._gameSaveManager.CurrentCompetition.Save();
			if (!isSameEffect)
			{
				ReportHelper.ReportChangeEffect(this._effectProduct);
			}

			this._globalLock.SetActive(true);
			this.StartCoroutine(this.MoveBackWithDelay(1.1f));
		}

		/// <summary>
		/// Waits before going back. Method called by delay in OnEffectButtonClick
		/// </summary>
		private IEnumerator MoveBackWithDelay(float delay)
		{
			// The delay is measured in real time, so it still ends when the game's time scale is
			// zero.
			yield return new WaitForSecondsRealtime(delay);
			this.OnBackButtonClicked();
		}

		/// <summary>
		/// Method called by event of back button click
		/// </summary>
		public void OnBackButtonClicked()
		{
			this._globalLock.SetActive(true);
			//Disable button bar
			this.Publish(new TopBarViewModel.ReloadTopBarEvent(string.Empty, false, false, null, null));
			// When the preview was opened from Game or GameMultiplayer, only this scene is
			// unloaded; from any other scene it changes back to the previous one.
			if (CoreSceneManager.LastSceneName == SceneName.Game || CoreSceneManager.LastSceneName == SceneName.GameMultiplayer)
			{
				this.Publish(new SceneUnloadEvent(SceneName.EffectPreview));
			}
			else
			{
				this.Publish(new SceneChangeEvent(SceneName.Back));
			}
		}
		#endregion
	}
}
