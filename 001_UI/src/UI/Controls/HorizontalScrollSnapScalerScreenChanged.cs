/*
 * Event carrying the page index that a horizontal scroll snap has moved to.
 */
using Core.InternalCommunication;

namespace UI.Controls
{
	public class HorizontalScrollSnapScalerScreenChanged : CoreGameEvent
	{
		public int CurrentPageIndex { get; }

		public HorizontalScrollSnapScalerScreenChanged(int page)
		{
			CurrentPageIndex = page;
		}
	}
}
