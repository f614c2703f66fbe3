/*
 * Holds shared static Z depths for layering terrain, shadows and environment, plus a Y-to-Z sort
 * scale.
 */
using UnityEngine;

public class Config : MonoBehaviour {


		public static float Z_BG;
		public static float Z_TERRAIN = -0.25f;
		public static float Z_SHADOWS = -0.3f;
		public static float Z_ENVIRONMENT = -1f;
		public static float Z_GUI_TOOLS;


		public static float SORT_Z_ON_Y_SCALE = 5f;

	}
