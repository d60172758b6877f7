/*
 * Each frame, grows the ball's visual scale with the ball's height on top of its starting scale,
 * and hides it completely below -1.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class BallRendererSize : MonoBehaviour
	{
		[SerializeField]
		private BallScript _ball;
		private Vector3 _ballBestScale;
		private Transform _transform;

		private void Awake()
		{
			_ballBestScale = base.transform.localScale;
			_transform = base.transform;
		}

		private void Update()
		{
			float num = AddScaleBasedOnHeight(_ball.transform.position.y);
			_transform.localScale = ((_ball.transform.position.y < -1f) ? Vector3.zero : new Vector3(num + _ballBestScale.x, num + _ballBestScale.y, num + _ballBestScale.z));
		}

		private float AddScaleBasedOnHeight(float height)
		{
			if (height <= 0f)
			{
				return 0f;
			}
			// A linear rise of 0.0561 per unit: height 3 adds 0.1122 to each axis, height 1 adds
			// 0, and 0.5 adds -0.02805, a slight shrink.
			return 0.0561f * height - 0.0561f;
		}
	}
}
