using System;
using System.Linq.Expressions;
using Core.InternalCommunication;

namespace MVVM
{
	/// <summary>
	/// Base of the screens' view models. A View&lt;T&gt; resolves one from the Core container, subscribes its event handlers,
	/// calls Initialize once on awake, and on each enable marks it active (SetIsActiveIndicator(true)) and calls Refresh.
	/// The view model tells its view about a changed member with FireOnPropertyChanged(() =&gt; member); the view writes the
	/// value into the members bound to that name. OnEnableDisable asks the view to show (true) or hide (false) itself.
	/// </summary>
	public abstract class ViewModelBase
	{
		/// <summary>
		/// Set by the bound view; invoked by the view model to show or hide that view.
		/// </summary>
		protected Action<bool> OnEnableDisable;

		/// <summary>
		/// Raised with a member's name and its current value; the bound view listens.
		/// </summary>
		internal event Action<string, object> PropertyChanged;

		protected ViewModelBase()
		{
		}

		/// <summary>
		/// Called once by the view after the view model was resolved and its handlers subscribed.
		/// </summary>
		public virtual void Initialize()
		{
		}

		/// <summary>
		/// Pushes the view model's members to the view; overrides announce their members.
		/// </summary>
		public virtual void Refresh()
		{
		}

		/// <summary>
		/// True while the view is enabled, false when it is disabled.
		/// </summary>
		public virtual void SetIsActiveIndicator(bool value)
		{
		}

		/// <summary>
		/// Called when the bound view is destroyed.
		/// </summary>
		protected virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Announces the member the expression reads (e.g. () =&gt; _title) with its current value.
		/// </summary>
		protected void FireOnPropertyChanged<T>(Expression<Func<T>> property)
		{
			var l_handler = PropertyChanged;
			if (l_handler == null)
			{
				return;
			}

			MemberExpression l_member = property.Body as MemberExpression;
			if (l_member == null)
			{
				throw new ArgumentException("FireOnPropertyChanged needs a member expression, got: " + property.Body);
			}

			l_handler(l_member.Member.Name, property.Compile()());
		}

		protected void Publish(CoreGameEvent coreGameEvent)
		{
			CoreGameEventsManager.Publish(this, coreGameEvent);
		}

		internal void BindView(Action<bool> onEnableDisable, Action<string, object> onPropertyChanged)
		{
			OnEnableDisable = onEnableDisable;
			PropertyChanged += onPropertyChanged;
		}

		internal void UnbindView(Action<bool> onEnableDisable, Action<string, object> onPropertyChanged)
		{
			if (OnEnableDisable == onEnableDisable)
			{
				OnEnableDisable = null;
			}
			PropertyChanged -= onPropertyChanged;
			OnDestroy();
		}
	}
}
