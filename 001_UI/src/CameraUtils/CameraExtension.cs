/*
 * Works out the world-space area an orthographic camera sees, on the X-Z plane.
 */
using UnityEngine;

namespace CameraUtils
{
	public static class CameraExtension
	{
		public static Bounds OrthographicBounds(this Camera camera)
		{
			float screenAspect = (float)Screen.width / (float)Screen.height;
			float cameraHeight = camera.orthographicSize * 2;

			// Example: size 5 on a 16:9 screen gives a 17.8 by 10 footprint, with zero height.
			Bounds bounds = new Bounds(camera.transform.position,
			                           new Vector3(cameraHeight * screenAspect, 0, cameraHeight));
			return bounds;
		}
	}
}
