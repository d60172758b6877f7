/*
 * Abstract scene behaviour that exposes whether back navigation is allowed: OnAwake seeds
 * CanGoBack from the serialized _canGoBack, code can change it at runtime after that, and
 * subclasses supply OnGoBack.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Sounds;
using System;
using UnityEngine;

namespace UI
{
	public abstract class SceneRules : CoreBehaviour, ISceneGoBack
	{
		[SerializeField] private bool _canGoBack;

		public bool CanGoBack { get; set; }

		protected override void OnAwake()
		{
			base.OnAwake();
			CanGoBack = _canGoBack;
		}

		public abstract void OnGoBack();

		[CoreRegisterEventHandler(typeof(HardwareBackButtonEvent), false)] 
		public void OnHardwareBackButtonClicked(object sender, EventArgs arg) 
		{ 
		}
	}
}
