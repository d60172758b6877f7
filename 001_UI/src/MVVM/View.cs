using System;
using System.Collections.Generic;
using System.Reflection;
using Core;
using Core.DI;
using UnityEngine;
using UnityEngine.UI;

namespace MVVM
{
	/// <summary>
	/// A screen part bound to its view model, which is resolved from the Core container on awake. Members marked with
	/// [ButtonBind], [TextBind] and [PropertyBind] are bound by name to the view model's members: a bound button calls
	/// the named view-model method, and every FireOnPropertyChanged of the view model writes the member's value into the
	/// bound Text / property / button's interactable flag; a Text's or a button's binding also writes the value the view
	/// model holds when it is made. Bindings are made on awake, once the view model is initialized,
	/// so a view that starts hidden takes what its view model changes before showing it; every enable marks the view
	/// model active and refreshes it; a disable marks it inactive.
	/// </summary>
	public abstract class View<TViewModel> : CoreBehaviour where TViewModel : ViewModelBase
	{
		private const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private readonly Dictionary<string, List<Action<object>>> _bindings = new Dictionary<string, List<Action<object>>>();
		private readonly List<KeyValuePair<Button, UnityEngine.Events.UnityAction>> _buttonListeners = new List<KeyValuePair<Button, UnityEngine.Events.UnityAction>>();

		public TViewModel ViewModel { get; private set; }

		protected override void OnAwake()
		{
			base.OnAwake();

			ViewModel = God.PrayFor<TViewModel>();
			ViewModel.BindView(OnEnableDisable, OnViewModelPropertyChanged);
			RuntimeDependencyProvider.SubscribeMyEventHandlers(ViewModel);
			ViewModel.Initialize();
			Bind();
		}

		protected virtual void OnEnable()
		{
			ViewModel.SetIsActiveIndicator(true);
			ViewModel.Refresh();
		}

		private void OnDisable()
		{
			ViewModel.SetIsActiveIndicator(false);
		}

		/// <summary>
		/// Shows or hides the view's game object; the view model asks for it through its OnEnableDisable.
		/// </summary>
		protected virtual void OnEnableDisable(bool active)
		{
			gameObject.SetActive(active);
		}

		protected override void BeforeDispose()
		{
			base.BeforeDispose();

			foreach (var l_listener in _buttonListeners)
			{
				if (l_listener.Key != null)
				{
					l_listener.Key.onClick.RemoveListener(l_listener.Value);
				}
			}
			_buttonListeners.Clear();
			_bindings.Clear();

			if (ViewModel != null)
			{
				RuntimeDependencyProvider.UnSubscribeMyEventHandlers(ViewModel);
				ViewModel.UnbindView(OnEnableDisable, OnViewModelPropertyChanged);
			}
		}

		private void OnViewModelPropertyChanged(string name, object value)
		{
			List<Action<object>> l_setters;
			if (_bindings.TryGetValue(name, out l_setters))
			{
				foreach (var l_setter in l_setters)
				{
					l_setter(value);
				}
			}
		}

		private void Bind()
		{
			for (Type l_type = GetType(); l_type != null && l_type != typeof(View<TViewModel>); l_type = l_type.BaseType)
			{
				foreach (FieldInfo l_field in l_type.GetFields(MEMBERS))
				{
					BindMember(l_field, () => l_field.GetValue(this), v => l_field.SetValue(this, v));
				}

				foreach (PropertyInfo l_property in l_type.GetProperties(MEMBERS))
				{
					if (l_property.GetIndexParameters().Length > 0)
					{
						continue;
					}
					BindMember(l_property,
						l_property.CanRead ? () => l_property.GetValue(this) : (Func<object>)null,
						l_property.CanWrite ? v => l_property.SetValue(this, v) : (Action<object>)null);
				}
			}
		}

		private void BindMember(MemberInfo member, Func<object> getter, Action<object> setter)
		{
			var l_buttonBind = member.GetCustomAttribute<ButtonBindAttribute>();
			if (l_buttonBind != null && getter != null)
			{
				BindButton(getter() as Button, l_buttonBind);
			}

			if (member.GetCustomAttribute<TextBindAttribute>() != null && getter != null)
			{
				AddBinding(member.Name, value =>
				{
					Text l_text = (Text)getter();
					l_text.text = value == null ? null : value.ToString();
				});
			}

			if (member.GetCustomAttribute<PropertyBindAttribute>() != null && setter != null)
			{
				// A bound property acts as a trigger (the game's getters return constants): only later changes are written.
				AddBinding(member.Name, setter, false);
			}
		}

		private void BindButton(Button button, ButtonBindAttribute bind)
		{
			if (button == null)
			{
				return;
			}

			MethodInfo l_method = FindViewModelMethod(bind.MethodName);
			if (l_method == null)
			{
				throw new MissingMethodException(typeof(TViewModel).FullName, bind.MethodName);
			}

			Action l_call = (Action)Delegate.CreateDelegate(typeof(Action), ViewModel, l_method);
			UnityEngine.Events.UnityAction l_onClick = () => l_call();
			button.onClick.AddListener(l_onClick);
			_buttonListeners.Add(new KeyValuePair<Button, UnityEngine.Events.UnityAction>(button, l_onClick));

			if (bind.CanClickPropertyName != null)
			{
				AddBinding(bind.CanClickPropertyName, value => button.interactable = (bool)value);
			}
		}

		private MethodInfo FindViewModelMethod(string name)
		{
			for (Type l_type = ViewModel.GetType(); l_type != null; l_type = l_type.BaseType)
			{
				MethodInfo l_method = l_type.GetMethod(name, MEMBERS, null, Type.EmptyTypes, null);
				if (l_method != null)
				{
					return l_method;
				}
			}
			return null;
		}

		private void AddBinding(string name, Action<object> setter, bool writeNow = true)
		{
			List<Action<object>> l_setters;
			if (!_bindings.TryGetValue(name, out l_setters))
			{
				l_setters = new List<Action<object>>();
				_bindings.Add(name, l_setters);
			}
			l_setters.Add(setter);

			// The binding starts from the value the view model holds now, as a later FireOnPropertyChanged would write it.
			for (Type l_type = ViewModel.GetType(); writeNow && l_type != null; l_type = l_type.BaseType)
			{
				FieldInfo l_field = l_type.GetField(name, MEMBERS);
				PropertyInfo l_property = l_field == null ? l_type.GetProperty(name, MEMBERS) : null;
				if (l_field != null || (l_property != null && l_property.CanRead))
				{
					setter(l_field != null ? l_field.GetValue(ViewModel) : l_property.GetValue(ViewModel));
					return;
				}
			}
		}
	}
}
