/*
 * CoreGameEvent subclass with no payload; subscribers react to its type alone.
 */
using Core.InternalCommunication;
using UnityEngine;

namespace Rules {
	public class BothPlayersInitiatedRequestEvent : CoreGameEvent {
		public BothPlayersInitiatedRequestEvent() {   }
	}
}
