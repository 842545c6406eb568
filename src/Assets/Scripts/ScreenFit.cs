/*
 * Runs a short camera fit after a scene starts. Setup stores two corner points and a background
 * name in static state shared by every instance. Update then calls MUI.CameraAdjust over several
 * frames and disables the component once done.
 */
using UnityEngine;

public class ScreenFit : MonoBehaviour {
	public const int MODE_NOP = 0;		//Nope
	public const int MODE_LAUNCH = 1;
	public const int MODE_INIT = 2;		//初期化中
	public const int MODE_READY = 3;	//初期化終了
	
	private static string BgName;
	
	private static int mode = MODE_LAUNCH;
	private static Vector3[] screenArea = new Vector3[2];
	private static int sceneInitCount = 3;
	
	private void Update() {
		switch (mode) {
			case MODE_NOP:
			break;
			
			case MODE_LAUNCH:
			mode = MODE_INIT;
			MUI.CameraAdjust(screenArea[0], screenArea[1]);
			break;
			
			case MODE_INIT:
			MUI.CameraAdjust(screenArea[0], screenArea[1]);
			if (BgName != string.Empty) {
				MUI.BgAdjustToFullScreen(BgName);
			}
			// The decrement happens after the test, so with a start of 3 the test sees 3, 2, 1 and
			// 0, and the adjustment repeats on four MODE_INIT frames before MODE_READY.
			if (sceneInitCount-- <= 0) {
				mode = MODE_READY;
			}
			break;
			
			case MODE_READY:
			this.enabled = false;
			break;
		}
	}
	
	public static void Setup(Vector3 posA, Vector3 posB, string nam) {
		screenArea[0] = posA;
		screenArea[1] = posB;
		mode = MODE_LAUNCH;
		sceneInitCount = 3;
		BgName = nam;
	}
}
