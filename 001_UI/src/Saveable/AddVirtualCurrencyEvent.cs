/*
 * CoreGameEvent carrying a reward key, which VirtualStoreAssets turns into stars.
 */
using Core.InternalCommunication;

namespace Saveable {
	public class AddVirtualCurrencyEvent : CoreGameEvent {
		public string From { get; }

		public AddVirtualCurrencyEvent(string from) {
			From = from;
		}


	}
}
