/*
 * Unity component that draws one crosshair's accuracy indicator and removes itself when it
 * expires. Create instantiates a prefab at the given x-z, keeps the prefab's height, and calls
 * Init, which subscribes to the controller's StateChanged. That event creates the accuracy
 * renderer on start and updates its visibility on stop. OnUpdate destroys the object once the
 * renderer's lifetime passes MaxLifeTime, and DestroyNow raises OnDestroyed, unsubscribes and
 * destroys the game object.
 */
using System;
using Core;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class CrosshairRendererBase : CoreBehaviour
	{
		public delegate void OnCrosshairRenderControllerDestroyed(CrosshairRendererBase renderer);

		[SerializeField]
		public GameObject PrefabAccuracy;

		private Color _startColor;

		private Color _endColor;

		private CrosshairAccuracyRenderer _accuracyRenderer;

		private CrosshairAccuracyFunction _accuracyFunction;

		public float MaxLifeTime { get; set; }

		public CrosshairController CrosshairController { get; private set; }

		public Color CurrentColor
		{
			get
			{
				return _accuracyRenderer.CurrentColor;
			}
		}

		public event OnCrosshairRenderControllerDestroyed OnDestroyed;

		protected void SetAccuracyRendererVisibility(bool visible)
		{
			_accuracyRenderer?.SetObjectVisibility(visible);
		}

		protected void CreateAccuracyRenderer()
		{
			// Creates the renderer once; later calls are ignored while it exists. Nothing is
			// created while the controller has no Accuracy.
			if (CrosshairController.Accuracy != null && _accuracyRenderer == null)
			{
				_accuracyRenderer = CrosshairAccuracyRenderer.Create(PrefabAccuracy, base.transform, CrosshairController.Accuracy, _startColor, _endColor);
			}
		}

		public static CrosshairRendererBase Create(GameObject prefab, CrosshairController controller, Color startColor, Color endColor, Vector3 position, float maxLifeTime)
		{
			// Only x and z come from the caller; the height is the prefab's.
			position.y = prefab.transform.position.y;
			GameObject gameObject = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
			CrosshairRendererBase component = gameObject.GetComponent<CrosshairRendererBase>();
			// A prefab without this component is discarded, and null is returned.
			if (component == null)
			{
				UnityEngine.Object.Destroy(gameObject);
				return null;
			}
			component.Init(controller, startColor, endColor, maxLifeTime, true);
			return component;
		}

		/// <summary>
		/// The default lifetime of -1 turns off expiry in OnUpdate.
		/// </summary>
		public void Init(CrosshairController controller, Color startColor, Color vrpEndColor, float vrpMaxLifeTime = -1f, bool createRenderers = false)
		{
			CrosshairController = controller;
			controller.StateChanged += OnCrosshairStateChanged;
			_startColor = startColor;
			_endColor = vrpEndColor;
			MaxLifeTime = vrpMaxLifeTime;
			if (createRenderers)
			{
				CreateRenderers();
			}
		}

		protected virtual void OnCrosshairStateChanged(CrosshairController controller, bool started)
		{
			if (started)
			{
				CreateRenderers();
			}
			else
			{
				SetVisibleRenderers();
			}
		}

		protected virtual void CreateRenderers()
		{
			if (CrosshairController == null)
			{
				return;
			}
			CreateAccuracyRenderer();
			SetVisibleRenderers();
		}

		protected virtual void SetVisibleRenderers()
		{
			if (CrosshairController != null)
			{
				if (CrosshairController.Accuracy != null)
				{
					SetAccuracyRendererVisibility(CrosshairController.Accuracy.Working);
				}
				else
				{
					SetAccuracyRendererVisibility(false);
				}
			}
		}

		protected void OnTargetUpdated(Vector3 target)
		{
			// Follows the target in x and z while keeping the current height.
			base.transform.position = new Vector3(target.x, base.transform.position.y, target.z);
		}

		private void Update()
		{
			OnUpdate();
		}

		protected virtual void OnUpdate()
		{
			if (MaxLifeTime > 0f)
			{
				float? currentLifeTime = _accuracyRenderer?.CurrentLifeTime;
				float maxLifeTime = MaxLifeTime;
				// With no accuracy renderer, the lifetime is null and the object is never
				// destroyed by expiry.
				if (currentLifeTime.GetValueOrDefault() > maxLifeTime && currentLifeTime.HasValue)
				{
					DestroyNow();
				}
			}
		}

		public virtual void DestroyNow()
		{
			// Raised first so that listeners such as CrosshairsManager drop this renderer while
			// its fields are still set.
			this.OnDestroyed?.Invoke(this);
			if (_accuracyRenderer != null)
			{
				UnityEngine.Object.Destroy(_accuracyRenderer);
				_accuracyRenderer = null;
			}
			if (CrosshairController != null)
			{
				CrosshairController.StateChanged -= OnCrosshairStateChanged;
				CrosshairController = null;
			}
			// Unity's overloaded null check skips the call when this object has already been
			// destroyed.
			if (this != null && base.gameObject != null)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
