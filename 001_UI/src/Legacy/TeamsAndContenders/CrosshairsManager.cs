/*
 * Creates crosshair renderers for contenders and keeps them in two per-team lists. AddController
 * picks colors and the drag prefab, creates a drag controller, files it by the contender's team
 * and raises CrosshairStateChanged(true). AddStaticPositionController files a fixed renderer
 * without raising that event. Each stored renderer's OnDestroyed leads to RemoveCrosshair and a
 * CrosshairStateChanged(false), and DestroyAllCrosshairs tears down one team.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class CrosshairsManager : MonoBehaviour
	{
		public delegate void OnEventCrosshairStateChanged(CrosshairsManager manager, CrosshairRendererBase rendererBase, bool created);

		[SerializeField]
		private bool _rotatedCrosshair;

		[SerializeField]
		private GameObject _rotatedPrefabCrosshairDrag;

		[SerializeField]
		private GameObject _prefabCrosshairDrag;

		[SerializeField]
		private GameObject _prefabCrosshairRenderer;

		[SerializeField]
		private bool _teamDown;

		[SerializeField]
		private bool _isMultiplayer;

		private readonly List<CrosshairRendererBase> _teamUpCrosshairs = new List<CrosshairRendererBase>();

		private readonly List<CrosshairRendererBase> _teamDownCrosshairs = new List<CrosshairRendererBase>();

		private int _crosshairManagerDragPrefabIndex;

		public event OnEventCrosshairStateChanged CrosshairStateChanged;

		public CrosshairDragController AddController(ContenderScript contender, CrosshairController controller, bool destroyOnTouchEnd = true)
		{
			// The default gradient runs from red to green. A serve runs from green to red, and a
			// motivated contender gets one color at both ends.
			Color startColor = Color.red;
			Color endColor = Color.green;
			if (controller.ForServe)
			{
				startColor = Color.green;
				endColor = Color.red;
			}
			else if (contender.ContenderInfo.Motivation.IsMotivated)
			{
				startColor = new Color(0.99609375f, 0.94140625f, 0.26953125f);
				endColor = new Color(0.99609375f, 0.94140625f, 0.26953125f);
			}
			// _rotatedCrosshair chooses between the two drag prefabs; all other arguments are the
			// same.
			CrosshairDragController crosshairDragController = ((!_rotatedCrosshair) ? CrosshairDragController.Create(_prefabCrosshairDrag, controller, destroyOnTouchEnd, startColor, endColor, contender.gameObject, LayerMask.NameToLayer("TouchLayer"), _isMultiplayer, contender.TeamId, contender.IsOurContender) : CrosshairDragController.Create(_rotatedPrefabCrosshairDrag, controller, destroyOnTouchEnd, startColor, endColor, contender.gameObject, LayerMask.NameToLayer("TouchLayer"), _isMultiplayer, contender.TeamId, contender.IsOurContender));
			if (crosshairDragController == null)
			{
				return null;
			}
			crosshairDragController.OnDestroyed += OnCrosshairDragControllerDestroyed;
			if (contender.TeamScript.IsTeamUp)
			{
				_teamUpCrosshairs.Add(crosshairDragController);
			}
			else
			{
				_teamDownCrosshairs.Add(crosshairDragController);
			}
			InvokeEventCrosshairStateChanged(crosshairDragController, true);
			return crosshairDragController;
		}

		public CrosshairRendererBase AddStaticPositionController(CrosshairController controller, Color colorStart, Color colorEnd, Vector3 position, float maxLifeTime, bool teamUp)
		{
			CrosshairRendererBase crosshairRendererBase = CrosshairRendererBase.Create(_prefabCrosshairRenderer, controller, colorStart, colorEnd, position, maxLifeTime);
			if (crosshairRendererBase == null)
			{
				return null;
			}
			// This subscription removes the renderer from the lists when it is destroyed.
			crosshairRendererBase.OnDestroyed += OnCrosshairDragControllerDestroyed;
			if (teamUp)
			{
				_teamUpCrosshairs.Add(crosshairRendererBase);
			}
			else
			{
				_teamDownCrosshairs.Add(crosshairRendererBase);
			}
			return crosshairRendererBase;
		}

		private void InvokeEventCrosshairStateChanged(CrosshairRendererBase crosshair, bool created)
		{
			this.CrosshairStateChanged?.Invoke(this, crosshair, created);
		}

		private void OnCrosshairDragControllerDestroyed(CrosshairRendererBase renderer)
		{
			RemoveCrosshair(renderer);
			InvokeEventCrosshairStateChanged(renderer, false);
		}

		public void RemoveCrosshair(CrosshairRendererBase renderer)
		{
			if (renderer == null)
			{
				return;
			}
			// Unsubscribing keeps a later OnDestroyed from reaching the manager again. The
			// renderer is dropped from whichever lists hold it.
			renderer.OnDestroyed -= OnCrosshairDragControllerDestroyed;
			if (_teamUpCrosshairs.Contains(renderer))
			{
				_teamUpCrosshairs.Remove(renderer);
			}
			if (_teamDownCrosshairs.Contains(renderer))
			{
				_teamDownCrosshairs.Remove(renderer);
			}
		}

		public void DestroyAllCrosshairs(bool teamUp)
		{
			// Iterates a copy because each DestroyNow fires OnDestroyed, which removes the item
			// from the list being walked.
			foreach (CrosshairRendererBase item in new List<CrosshairRendererBase>(teamUp ? _teamUpCrosshairs : _teamDownCrosshairs))
			{
				item.DestroyNow();
			}
		}
	}
}
