/*
 * Small extensions: a linear search of a Transform array, a Vector3 component sum, and a camera
 * view test for a point.
 */
using UnityEngine;

namespace ProGrids
{
	/**
	 * Misc PGExtensions: .ext functions that don't fit elsewhere.
	 */
	public static class PGExtensions
	{
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t)
					return true;
			
			return false;
		}

		public static float Sum(this Vector3 v)
		{
			return v[0]+v[1]+v[2];
		}

		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			var pos = cam.WorldToViewportPoint(point);
				
			// Viewport x and y within 0 to 1 mean on screen, and z at 0 or above excludes points
			// behind the camera.
			return pos.x >= 0 &&
				   pos.x <= 1 &&
				   pos.y >= 0 &&
				   pos.y <= 1 &&
				   pos.z >= 0;
		}
	}
}
