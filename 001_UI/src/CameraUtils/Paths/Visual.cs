/*
 * Serializable colours for a path, its inactive form, a frustum and handles, each with a default.
 */
using UnityEngine;

namespace CameraUtils.Paths
{
	[System.Serializable]
	public class Visual
	{
		public Color PathColor = Color.green;
		public Color InactivePathColor = Color.gray;
		public Color FrustrumColor = Color.white;
		public Color HandleColor = Color.yellow;
	}
}
