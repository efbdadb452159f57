/*
 * Picks a screen class from the device resolution and configures a canvas scaler and all map
 * cameras to match it. DeviceUtil sorts the height-to-width ratio and height into tablet or phone,
 * large or small. UICanvasAdptiveCom applies the matching reference resolution and camera size
 * once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DeviceUtil
{
	public static ResolutionType ScreenType ()
	{
		var t = ResolutionType.Screen_Notscale;
		float w = Screen.currentResolution.width;
		float h = Screen.currentResolution.height;
		// Height over width; a ratio below 1.34 counts as tablet. For example, 1536x2048 gives
		// 1.333 with a height over 1024, so Large_Ipad; 750x1334 gives 1.78 with a height of at
		// most 1334, so Small.
		float scale = (h) / (w); 

		if (scale < 1.34) {
			if (h > 1024) {
				t = ResolutionType.Screen_Large_Ipad;
			} else if (h <= 1024) {            
				t = ResolutionType.Screen_Small_Ipad;
			}
		} else {            
			if (h > 1334) {
				t = ResolutionType.Screen_Large;
			} else if (h <= 1334) {
				t = ResolutionType.Screen_Small;
			}
		}
      
		return t;
	}

	public static bool UIResolutionType1136X640 ()
	{
		float w = Screen.currentResolution.width;
		float h = Screen.currentResolution.height;
		// Resolutions that are exact multiples of 1136x640 or 1024x768 are decided directly; for
		// example, 2272x1280 returns true. Anything else falls back to the phone classes.
		if (w % 1136 == 0 && h % 640 == 0) {
			return true;
		}
		if (w % 1024 == 0 && h % 768 == 0) {
			return false;
		}
		var ScreenType = DeviceUtil.ScreenType ();
		if (ScreenType == ResolutionType.Screen_Large || ScreenType == ResolutionType.Screen_Small) {
			return true;
		}
		return false;			
	}

	public static bool UIResolutionType768 ()
	{
		float w = Screen.currentResolution.width;
		float h = Screen.currentResolution.height;

		var ScreenType = DeviceUtil.ScreenType ();
		if (ScreenType == ResolutionType.Screen_Large_Ipad || ScreenType == ResolutionType.Screen_Small_Ipad) {
			return true;
		}
		if (ScreenType == ResolutionType.Screen_Small && h >= 768) {
			return true;
		}
		return false;
	}
}

public class UICanvasAdptiveCom : MonoBehaviour
{
	private CanvasScaler scaler;

	void Awake ()
	{
		scaler = transform.GetComponent<CanvasScaler> ();
	}

	/// <summary>
	/// Runs in Start rather than Awake. SetCamera reads the map root's cameras through
	/// GameController, which must already be set.
	/// </summary>
	void Start ()
	{
		ResetScaler ();		
	}

	void ResetScaler ()
	{
		if (scaler == null) {
			return;
		}
		var ScreenType = DeviceUtil.ScreenType ();

		// Screen_Notscale changes nothing. Screen_Large leaves matchWidthOrHeight at its existing
		// value. The tablet classes use orthographic size 7.6 instead of 10.
		if (ScreenType == ResolutionType.Screen_Large) {
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			scaler.referenceResolution = new Vector2 (1920, 1080);
			scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			SetCamera (10f);
		} else if (ScreenType == ResolutionType.Screen_Small) {
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			scaler.referenceResolution = new Vector2 (1136, 640);
			scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			scaler.matchWidthOrHeight = 0;
			SetCamera (10f);
		} else if (ScreenType == ResolutionType.Screen_Small_Ipad) {
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			scaler.referenceResolution = new Vector2 (2048, 1536);
			scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			scaler.matchWidthOrHeight = 0.5f;
			SetCamera (7.6f);
		} else if (ScreenType == ResolutionType.Screen_Large_Ipad) {
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			scaler.referenceResolution = new Vector2 (2048, 1536);
			scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			scaler.matchWidthOrHeight = 0.5f;
			SetCamera (7.6f);
		}
	}

	void SetCamera (float value)
	{
		for (int i = 0; i < GameController._instance.mapRoot._Cameras.Length; i++) {
			GameController._instance.mapRoot._Cameras [i].orthographicSize = value;
		}
	}
}
