// Stands in for GoKit's demo base behaviour BaseDemoGUI (global namespace): holds the tween a demo builds.
using UnityEngine;

public class BaseDemoGUI : MonoBehaviour
{
	protected AbstractGoTween _tween;
}
