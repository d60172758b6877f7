// Stands in for Unity UI Extensions' TextPic (UnityEngine.UI.Extensions): a Text that keeps the listeners of its
// hyperlink clicks. Nothing is laid out here, so no click lands on a link and onHrefClick is raised by no one.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
	public class TextPic : Text
	{
		[Serializable]
		public class HrefClickEvent : UnityEvent<string>
		{
		}

		public HrefClickEvent onHrefClick = new HrefClickEvent();
	}
}
