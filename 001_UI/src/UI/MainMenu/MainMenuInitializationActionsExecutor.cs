/*
 * Runs the main-menu start-up actions one at a time. On Awake it gets every registered action from
 * the container and drops ExecuteOnlyOnce actions whose type has already run. The static set keeps
 * those types across scene loads for the life of the app. The rest are sorted by ExecutionOrder
 * and executed by a coroutine. Each step waits one frame, runs the next action, and moves on only
 * when that action invokes OnFinalize. An action that never invokes it stops the chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.DI;

namespace UI.MainMenu
{
    public abstract class MainMenuInitializationAction : IMainMenuInitializationAction
    {
        public abstract int ExecutionOrder { get; protected set; }
        public abstract bool ExecuteOnlyOnce { get; protected set; }
        public abstract void Execute();
        public Action OnFinalize { get; set; }
    }

    public class MainMenuInitializationActionsExecutor : CoreBehaviour
    {
        private IEnumerator<IMainMenuInitializationAction> _actionsQueue;
        private static readonly HashSet<Type> ExecutedOnceActions = new HashSet<Type>();

        protected override void OnAwake()
        {
            base.OnAwake();
            _actionsQueue = God.PrayFor<IList<IMainMenuInitializationAction>>()
                .Where(i => !i.ExecuteOnlyOnce || !ExecutedOnceActions.Contains(i.GetType()))
                .OrderBy(i => i.ExecutionOrder).GetEnumerator();
            StartCoroutine(ExecuteActions());
        }

        private IEnumerator ExecuteActions()
        {
            if (_actionsQueue == null)
            {
                yield break;
            }
            
            yield return null;

            if (_actionsQueue.MoveNext())
            {
                var current = _actionsQueue.Current;
                if (current.ExecuteOnlyOnce)
                {
                    ExecutedOnceActions.Add(current.GetType());
                }
                // The handler is subscribed before Execute, because an action may finalize
                // synchronously inside Execute.
                current.OnFinalize += OnFinalize;
                _actionsQueue.Current.Execute();
            }
        }

        private void OnFinalize()
        {
            IMainMenuInitializationAction current = _actionsQueue.Current;
            current.OnFinalize -= OnFinalize;
            StartCoroutine(ExecuteActions());
        }
    }
}
