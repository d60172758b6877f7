// Stands in for the community PinchableScrollRect script (global namespace): a ScrollRect whose content can be zoomed;
// ResetZoom puts the content back to scale 1 and then calls back (true when the zoom had changed).
using System;
using UnityEngine;
using UnityEngine.UI;

public class PinchableScrollRect : ScrollRect
{
	public void ResetZoom(Action<bool> onZoomReset)
	{
		var l_changed = content != null && content.localScale != Vector3.one;
		if (l_changed)
			content.localScale = Vector3.one;
		onZoomReset?.Invoke(l_changed);
	}
}
