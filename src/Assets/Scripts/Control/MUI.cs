/*
 * Provides static screen-overlay services for a Unity scene: full-screen fades and pulsing flashes
 * drawn in OnGUI, floating GUIText popups in a fixed pool of slots, a scrolling text console, an
 * eased gauge bar and a button dialog, plus helpers that scale GUI sizes and fit the camera or a
 * background to the view. Almost all state is static, so callers use the class methods directly,
 * and Start must run first to load the fade textures and allocate the popup pool. Update advances
 * popups, the gauge and the console each frame, while OnGUI draws fades and flashes. DialogUpdate
 * uses GUILayout, so callers run it from their own OnGUI after DialogSetup. The pixel and font
 * helpers divide by defaultScreenSize, which is not assigned here and must be nonzero before they
 * are used.
 */
using UnityEngine;

/// <summary>
/// Inspector fields such as the prefabs and Dpi are per instance, but Start copies them into static
/// fields, so a later instance's Start replaces the shared popup pool and gauge objects.
/// </summary>
public class MUI : MonoBehaviour
{
	/// <summary>
	/// Only read by Start to size the popup pool; changing it afterwards has no effect.
	/// </summary>
	public int MAX_POPUP = 8;
	public const int PLANE_FREE = 0;
	public const int PLANE_XY = 0;
	public const int PLANE_XZ = 1;
	public static int planeMode = 0; //, 0:XY axis, 1:ZX axis
	
	/// <summary>
	/// Popup timeline units per second; a timeline runs from 0 to 1, so at 0.5 a popup lives about
	/// two seconds.
	/// </summary>
	private const float TIMELINE_SPEED		= 0.5f;
	
	public static Vector2 defaultScreenSize;
	public static float aspectRatio;
	public float Dpi;
	public static float dpi;
	
	// Fade in/out オブジェクトの宣言
	private static float fadeSpeed = 1.0f;
	private static Texture2D fadeTexture;
	/// <summary>
	/// Goes from 0 to 1 during a fade; -1 only before the first fade.
	/// </summary>
	public static float fadeCount = -1.0f;
	private static Color fadeColor = Color.black;
	public static bool IsFade = false;
	private static bool IsFadeIn = false;
	
	// Flash オブジェクトの宣言
	private static float flashSpeed = 1.0f;
	private static Texture2D flashTexture;
	/// <summary>
	/// Cycles through 0..2 while flashing; alpha follows PingPong of it, rising over the first unit
	/// and falling over the second.
	/// </summary>
	public static float flashCount = -1.0f;
	private static Color flashColor = Color.black;
	public static bool IsFlash = false;
	private static bool flashStop = false;
	
	// モードセット
	// モードにて、始点と終点の移動速度を調整する
	private const int POPUP_MODE_STRAIGHT = 0;
	private const int POPUP_MODE_SMOOTH = 1;
	
	// Popup オブジェクトのプレファブ
	public GameObject popupPreFab;
	public static GUIText popupObj;
	
	// Popup 管理用構造体の宣言
	public struct popupElement
	{
		/// <summary>
		/// Null marks an empty slot, together with a negative count.
		/// </summary>
		public GUIText obj;
		public int mode_x;
		public int mode_y;
		public Vector2 startPos;
		public Vector2 finalPos;
		public Vector2 defaultScale;
		/// <summary>
		/// Negative means the slot is free; otherwise this is the timeline position from 0 to 1.
		/// </summary>
		public float count;
		public float speed;
		/// <summary>
		/// Fraction at the end of the timeline during which the text stays at finalPos; with 0.2
		/// the movement finishes at count 0.8.
		/// </summary>
		public float holdTime;
		/// <summary>
		/// Used by GetVacantPopup to decide which busy slot may be taken over when the pool is
		/// full.
		/// </summary>
		public int priority;
	}
	public static popupElement[] popup;
	
	// TextConsole オブジェクトの宣言
	private static bool consoleEnabled = false;
	private static float consoleScrollInterval = 1.0f;
	public static GUIText textConsole;
	private static string consoleText = string.Empty;
	private static float consoleCount = 0.0f;
	
	// Gauge オブジェクトの宣言
	public GameObject GaugePreFabBase;
	public GameObject GaugePreFabDraw;
	private static GameObject GaugeBase;
	private static GameObject GaugeDraw;
	private static float gaugeLength;
	public static float gaugeValue;
	private float gaugeNow;
	private static float gaugeMax;
	
	// Dialog オブジェクトの宣言
	private static Rect dialogSizeStart;
	private static Rect dialogSizeFinal;
	private static Rect dialogSize;
	private static string dialogMessage;
	private static string[] dialogButtonName;
	private static int dialogPushButton;
	private static Vector2 dialogTextureSize;
	private static int dialogGuiStyleNumber;
	private static float dialogCount = 0.0f;
	public static bool IsDialog = false;
	public static string dialogKey = string.Empty;
	public static string dialogName;
	private static GUIStyle dialogGuiStyle;
	private static bool hasTexture;
	private static bool DialogFrame = false;
	
	
	// Use this for initialization
	void Start ()
	{
		// フェード/フラッシュ テクスチャのロード
		fadeTexture  = Resources.Load( "Texture/Fade/Fade" )     as Texture2D;
		// Both textures are loaded once here and drawn stretched over the whole screen by OnGUI.
		flashTexture = Resources.Load( "Texture/Fade/FadeEdge" ) as Texture2D;
		
		// Popup 作成
		popup = new popupElement[MAX_POPUP];
		// Popups are cloned from this GUIText, so Print and SetPopup need a prefab assigned before
		// use.
		if( popupPreFab != null ) popupObj = popupPreFab.guiText;
		
		// Popup 初期化
		for( int i=0; i<popup.Length; ++i ) {
			popup[i].obj = null;
			// A negative count makes every slot free, so Update skips them and GetVacantPopup
			// hands them out.
			popup[i].count = -1.0f;
		}
		
		// Gauge 初期化
		if( GaugePreFabBase != null )
		{
			GaugeBase  = GaugePreFabBase;
			GaugeDraw  = GaugePreFabDraw;
			gaugeValue = 0.0f;
			// gaugeLength stays 0 until GaugeSet runs, so the drawn bar has zero width until then.
			gaugeMax   = 100.0f;
		}
		
		// Screen.dpi reports 0 on platforms that cannot detect it; the inspector value Dpi is then
		// used instead.
		dpi = Screen.dpi != 0f ? Screen.dpi : Dpi;
		if( 0f == dpi )
		{
			Debug.LogError("MUI.cs : DPI not set!");
		}
		
		// アスペクト比率を求める
		aspectRatio = (float)Screen.width / (float)Screen.height;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( GaugeBase != null )
		{
			// The width uses gaugeNow from before this frame's easing step, so the drawn bar
			// trails the eased value by one frame.
			float vol = gaugeNow / gaugeMax * gaugeLength;
			// Closes half of the remaining gap each frame: from 0 towards 100 the values run 50,
			// 75, 87.5 and so on; with max 100 and length 200 a value of 50 draws a 100-pixel bar.
			gaugeNow += (gaugeValue - gaugeNow) * 0.5f;
			GaugeDraw.guiTexture.pixelInset = new Rect(
					GaugeDraw.guiTexture.pixelInset.x,
					GaugeDraw.guiTexture.pixelInset.y,
					vol,
					GaugeDraw.guiTexture.pixelInset.height );
		}
		
		//---------------------------------
		for( int i=0; i<popup.Length; ++i )
		{
			// 表示していない場合
			if( popup[i].count < 0f ) continue;
			
			// This is taken before count advances below, so a slot is removed on the frame after
			// its count first reaches 1.
			int count = (int)Mathf.Floor( popup[i].count );
			float x=0f, y=0f;
			// Stretches the timeline so the movement ends early: with holdTime 0.2, count 0.4
			// gives time 0.5, and from count 0.8 on time is at least 1, where Lerp and SmoothStep
			// clamp to finalPos.
			float time = popup[i].count / (1f-popup[i].holdTime);
			switch( popup[i].mode_x )
			{
				case POPUP_MODE_STRAIGHT:
					x = Mathf.Lerp( popup[i].startPos.x, popup[i].finalPos.x, time );
					break;
				case POPUP_MODE_SMOOTH:
					x = Mathf.SmoothStep( popup[i].startPos.x, popup[i].finalPos.x, time );
					break;
			}
			switch( popup[i].mode_y )
			{
				case POPUP_MODE_STRAIGHT:
					y = Mathf.Lerp( popup[i].startPos.y, popup[i].finalPos.y, time );
					break;
				case POPUP_MODE_SMOOTH:
					y = Mathf.SmoothStep( popup[i].startPos.y, popup[i].finalPos.y, time );
					break;
			}
			popup[i].obj.transform.position = new Vector3( x, y, 0f );
			
			// During the last tenth of the timeline the text shrinks to zero: at count 0.95 the
			// factor (0.95-0.9)*10 is 0.5.
			if( 0.9f <= popup[i].count )
			{
				popup[i].obj.transform.localScale = new Vector3( 
					Mathf.SmoothStep(popup[i].defaultScale.x, 0f, (popup[i].count-0.9f)*10f ),
					Mathf.SmoothStep(popup[i].defaultScale.y, 0f, (popup[i].count-0.9f)*10f ),
					1f );
			}
			
			// At speed 0.5 and 60 frames per second each frame adds about 0.0083.
			popup[i].count += Time.deltaTime * popup[i].speed;
			
			if( 1 <= count ) RemovePopup( i );
		}
		
		//---------------------------------
		if( consoleEnabled )
		{
			consoleCount += Time.deltaTime;
			
			// At most one line scrolls off per interval; the modulo keeps any leftover time so the
			// spacing stays even.
			if( consoleScrollInterval <= consoleCount ) ScrollLine();
			
			consoleCount %= consoleScrollInterval;
		}
	}
	
	/// <summary>
	/// Fades and flashes are drawn here as full-screen textures tinted by GUI.color; a flash is
	/// drawn after a fade and so appears on top of it.
	/// </summary>
	private void OnGUI()
	{
		if( IsFade )
		{
			// Clamped at 1; a fade-out stays at full alpha and keeps covering the screen until
			// another fade starts, while a fade-in clears IsFade once it becomes fully clear.
			fadeCount = Mathf.Min( 1.0f, fadeCount+Time.deltaTime*fadeSpeed );
			
			if( IsFadeIn )
			{
				GUI.color = new Color( fadeColor.r, fadeColor.g, fadeColor.b, 1f-fadeCount );
				
				if( 1.0f <= fadeCount ) IsFade = false;
			}
			else
			{
				GUI.color = new Color( fadeColor.r, fadeColor.g, fadeColor.b, fadeCount );
			}
			
			GUI.DrawTexture(new Rect( 0, 0, Screen.width, Screen.height), fadeTexture );
		}
		
		if( IsFlash )
		{
			flashCount += Time.deltaTime*flashSpeed;
			
			// FlashStop only takes effect when a full 0..2 pulse completes, so the current pulse
			// always finishes fading out.
			if( 2f <= flashCount )
			{
				if( flashStop == true ) IsFlash = false;
			}
			flashCount = Mathf.Repeat( flashCount, 2f );
			
			GUI.color = new Color( flashColor.r, flashColor.g, flashColor.b, Mathf.PingPong(flashCount, 1f) );
			GUI.DrawTexture(new Rect( 0, 0, Screen.width, Screen.height), flashTexture );
		}
		
		// Passes the flash state to Dbg.AddLog on every GUI call as count/IsFlash/flashStop.
		Dbg.AddLog( "FLASH", flashCount+"/"+IsFlash.ToString()+"/"+flashStop.ToString() );
	}
	
	/// <summary>
	/// Fades from full col to clear over sec seconds; with sec 0 the speed becomes infinite and
	/// Mathf.Min jumps fadeCount straight to 1.
	/// </summary>
	public static void FadeIn( float sec, Color col )
	{
		fadeCount = 0.0f;
		fadeSpeed = 1.0f / sec;
		fadeColor = col;
		IsFadeIn  = true;
		IsFade    = true;
	}
	
	/// <summary>
	/// Fades from clear to full col over sec seconds and leaves the screen covered afterwards.
	/// </summary>
	public static void FadeOut( float sec, Color col )
	{
		fadeCount = 0.0f;
		fadeSpeed = 1.0f / sec;
		fadeColor = col;
		IsFadeIn  = false;
		IsFade    = true;
	}
	
	/// <summary>
	/// spd is pulses per two time units: at 1, one fade-in and fade-out takes two seconds.
	/// </summary>
	public static void FlashStart( float spd, Color col )
	{
		flashCount = 0.0f;
		flashSpeed = spd;
		flashColor = col;
		IsFlash = true;
		flashStop = false;
	}
	
	public static void FlashStop()
	{
		flashStop = true;
	}
	
	/// <summary>
	/// Creates a popup clone that is not in the pool, so Update never moves or removes it and the
	/// caller must destroy it.
	/// </summary>
	public static GUIText Print( Vector2 pos, string txt, TextAnchor align )
	{
		GUIText obj = Instantiate( popupObj, pos, new Quaternion(0,0,0,0) ) as GUIText;
		obj.text = txt;
		obj.anchor = align;
		return obj;
	}
	
	/// <summary>
	/// Starts a popup that rises by 0.05 of the screen height, since GUIText positions are viewport
	/// fractions; it returns the slot index or -1 when no slot is free and none has a lower
	/// priority than pri.
	/// </summary>
	public static int SetPopup( Vector2 pos, string txt, float dist, int pri )
	{
		int index = GetVacantPopup(pri);
		if( index < 0 ) return -1;
		
		popup[index].obj = Instantiate( popupObj, pos, new Quaternion(0,0,0,0) ) as GUIText;
		popup[index].obj.name = "Popup";
		popup[index].mode_x = POPUP_MODE_SMOOTH;
		popup[index].mode_y = POPUP_MODE_SMOOTH;
		popup[index].startPos = pos;
		// The rise finishes at count 0.8 and then holds until the shrink at 0.9.
		popup[index].finalPos = pos + new Vector2(0f, 0.05f);
		popup[index].defaultScale = popup[index].obj.transform.localScale;
		popup[index].count = 0f;
		popup[index].speed = TIMELINE_SPEED;
		popup[index].holdTime = 0.2f;
		popup[index].priority = pri;
		
		// A nonzero dist adds a black shadow child offset by dist; with 0 the plain text is set.
		if( 0f != dist ) {
			ShadowTextSet( popup[index].obj, dist );
			ShadowText( popup[index].obj, txt );
		}
		else {
			popup[index].obj.guiText.text = txt;
		}
		
		return index;
	}
	
	/// <summary>
	/// Same as SetPopup but moves horizontally by moveX viewport units instead of rising.
	/// </summary>
	public static int SetPopupSide( Vector2 pos, float moveX, string txt, float dist, int pri )
	{
		int index = GetVacantPopup(pri);
		if( index < 0 ) return -1;
		
		popup[index].obj = Instantiate( popupObj, pos, new Quaternion(0,0,0,0) ) as GUIText;
		popup[index].obj.name = "Popup";
		popup[index].mode_x = POPUP_MODE_SMOOTH;
		popup[index].mode_y = POPUP_MODE_SMOOTH;
		popup[index].startPos = pos;
		popup[index].finalPos = pos + new Vector2(moveX, 0f);
		popup[index].defaultScale = popup[index].obj.transform.localScale;
		popup[index].count = 0f;
		popup[index].speed = TIMELINE_SPEED;
		popup[index].holdTime = 0.2f;
		popup[index].priority = pri;
		
		if( 0f != dist ) {
			ShadowTextSet( popup[index].obj, dist );
			ShadowText( popup[index].obj, txt );
		}
		else {
			popup[index].obj.guiText.text = txt;
		}
		
		return index;
	}
	
	/// <summary>
	/// Changes the shared prefab, so only popups created afterwards use the new size.
	/// </summary>
	public static void SetPopupSize( int size )
	{
		popupObj.fontSize = size;
	}
	
	/// <summary>
	/// Returns the first free slot; if the pool is full it evicts the slot with the lowest
	/// priority, but only when that priority is below pri, otherwise -1.
	/// </summary>
	public static int GetVacantPopup(int pri)
	{
		int min = int.MaxValue;
		int index = -1;
		for( int i=0; i<popup.Length; ++i )
		{
			// Strict less-than keeps the first slot when priorities tie; with priorities 2, 1, 1
			// and pri 3 slot 1 is evicted.
			if( popup[i].priority < min )
			{
				min = popup[i].priority;
				index = i;
			}
			// Checked after the priority test, so the lowest priority is only tracked over the
			// slots before the first free one.
			if( popup[i].count < 0f ) return i;
		}
		if( min < pri )
		{
			RemovePopup( index );
			return index;
		}
		
		return -1;
	}
	
	public static void RemovePopup( int index )
	{
		// Already-empty slots return early, so removing twice is harmless.
		if( popup[index].obj == null ) return;
		Destroy( popup[index].obj.gameObject );
		popup[index].obj = null;
		popup[index].count = -1f;
	}
	
	/// <summary>
	/// Returns null for a free slot, so callers can tell whether a popup index from SetPopup has
	/// already expired.
	/// </summary>
	public static GUIText GetPopup( int index )
	{
		if( popup[index].obj == null ) return null;
		return popup[index].obj;
	}
	
	
	/// <summary>
	/// Binds to the scene object named TextConsole; scrolling stays off until AddLine adds text.
	/// </summary>
	public static void consoleInit( float interval )
	{
		textConsole = GameObject.Find("TextConsole").guiText;
		consoleScrollInterval = interval;
		consoleEnabled = false;
	}
	
	public static void consoleReset()
	{
		ShadowText( textConsole, string.Empty );
	}
	
	/// <summary>
	/// Appends mes as the last console line and keeps at most lmt lines by dropping the oldest.
	/// </summary>
	public static void AddLine( string mes, int lmt )
	{
		// An empty string splits into one empty element, which is why the empty case is handled
		// separately below.
		string[] tmp_text = consoleText.Split('\n');
		
		// The first line becomes the whole text and the scroll timer restarts, so it stays a full
		// interval before scrolling away.
		if( consoleText == string.Empty )
		{
			consoleText    = mes;
			consoleEnabled = true;
			consoleCount   = 0f;
			
			ShadowText( textConsole, consoleText );
			return;
		}
		
		string[] tmp_add;
		if( lmt <= tmp_text.Length )
		{
			tmp_add = new string[lmt];
			for( int i = 0; i < tmp_add.Length-1; i++ ) tmp_add[i] = tmp_text[i+1];
		}
		else
		{
			tmp_add = new string[tmp_text.Length+1];
			for( int i = 0; i < tmp_text.Length;  i++ ) tmp_add[i] = tmp_text[i];
		}
		// The last element is still empty after the copy in both branches, so mes always goes
		// there.
		tmp_add[tmp_add.Length-1] = mes;
		
		consoleText    = string.Join( "\n", tmp_add );
		consoleEnabled = true;
		
		ShadowText( textConsole, consoleText );
	}
	
	/// <summary>
	/// Removes the oldest console line; with a single line the text becomes empty, and an empty
	/// text stays empty.
	/// </summary>
	public static void ScrollLine()
	{
		string[] tmp_text = consoleText.Split('\n');
		// Split always returns at least one element, so this length is never negative.
		string[] tmp_add  = new string[tmp_text.Length-1];
		
		for( int i = 0; i < tmp_add.Length; i++ ) tmp_add[i] = tmp_text[i+1];
		consoleCount   = 0f;
		consoleText    = string.Join( "\n", tmp_add );
		
		ShadowText( textConsole, consoleText );
	}
	
	/// <summary>
	/// Shows the gauge and sets its target; val is clamped to 0..max and len is the full bar width
	/// in pixels.
	/// </summary>
	public static void GaugeSet( float val, float max, float len )
	{
		GaugeBase.SetActive(true);
		gaugeMax = max;
		gaugeValue = Mathf.Clamp( val, 0f, gaugeMax);
		gaugeLength = len;
	}
	
	public static void GaugeAdd( float val )
	{
		// Keeps the target inside 0..gaugeMax, so overshooting additions stop at the ends.
		gaugeValue = Mathf.Clamp( gaugeValue + val, 0f, gaugeMax);
	}
	
	public static void GaugeOff()
	{
		GaugeBase.SetActive(false);
	}
	
	/// <summary>
	/// Moves and scales the named object so it fills the main camera's view at its own depth and
	/// then makes it visible.
	/// </summary>
	public static void BgAdjustToFullScreen( string objectName )
	{
		GameObject bg = GameObject.Find( objectName );
		Vector3 fbLeftLower;
		Vector3 fbRightUpper;
		Vector3 angles = Camera.mainCamera.transform.eulerAngles;
		
		// Under 45 degrees of pitch the camera is treated as looking along z, otherwise as looking
		// down along y.
		if( angles.x < 45f )
		{
			// The viewport depth is the camera's distance to the object's plane, so the two
			// corners lie on that plane.
			fbLeftLower = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 0f, 0f, Mathf.Abs( Camera.mainCamera.transform.position.z - bg.transform.position.z ) ) );
			fbRightUpper = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 1f, 1f, Mathf.Abs( Camera.mainCamera.transform.position.z - bg.transform.position.z ) ) );
			
			bg.transform.position = new Vector3( 
					(fbLeftLower.x + fbRightUpper.x)/2f,
					(fbLeftLower.y + fbRightUpper.y)/2f,
					bg.transform.position.z );
			
			// Scale equals the visible width and height in world units, which fills the view when
			// the mesh is one unit across.
			bg.transform.localScale = new Vector3( 
					fbRightUpper.x - fbLeftLower.x,
					fbRightUpper.y - fbLeftLower.y,
					1f );
		}
		else
		{
			fbLeftLower = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 0f, 0f, Mathf.Abs( Camera.mainCamera.transform.position.y - bg.transform.position.y ) ) );
			fbRightUpper = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 1f, 1f, Mathf.Abs( Camera.mainCamera.transform.position.y - bg.transform.position.y ) ) );
			
			bg.transform.position = new Vector3( 
					(fbLeftLower.x + fbRightUpper.x)/2f,
					bg.transform.position.y,
					(fbLeftLower.z + fbRightUpper.z)/2f );
			
			bg.transform.localScale = new Vector3( 
					fbRightUpper.x - fbLeftLower.x,
					1f,
					fbRightUpper.z - fbLeftLower.z );
		}
		
		// The object is only enabled after it has been resized.
		bg.renderer.enabled = true;
	}
	
	
	/// <summary>
	/// Sizes the main camera from the viewport distance between posA and posB and centres it
	/// between them.
	/// </summary>
	public static void CameraAdjust( Vector3 posA, Vector3 posB )
	{
		Vector3 vorigin = Camera.mainCamera.WorldToViewportPoint( posA );
		Vector3 vtarget = Camera.mainCamera.WorldToViewportPoint( posB );
		
		if( Camera.mainCamera.orthographic )
		{
			// The new size is the larger viewport difference times the current size: size 5 with
			// differences 0.4 and 0.2 gives 2.
			float viewsize = Camera.mainCamera.orthographicSize;
			float dist_x = viewsize * (vtarget.x - vorigin.x);
			float dist_y = viewsize * (vtarget.y - vorigin.y);
			Camera.mainCamera.orthographicSize = Mathf.Max( dist_x, dist_y );
		}
		else
		{
			float viewsize = Camera.mainCamera.fieldOfView;
			float dist_x = viewsize * (vtarget.x - vorigin.x);
			float dist_y = viewsize * (vtarget.y - vorigin.y);
			Camera.mainCamera.fieldOfView = Mathf.Max( dist_x, dist_y );
		}
		
		Vector3 rotate = Camera.mainCamera.transform.eulerAngles;
		
		// The same 45-degree pitch rule as BgAdjustToFullScreen picks whether y or z is the
		// in-view axis.
		if( rotate.x < 45f )
		{
			Camera.mainCamera.transform.position = new Vector3( (posA.x + posB.x)/2f, (posA.y + posB.y)/2f, Camera.mainCamera.transform.position.z );
		}
		else
		{
			Camera.mainCamera.transform.position = new Vector3( (posA.x + posB.x)/2f, Camera.mainCamera.transform.position.y, (posA.z + posB.z)/2f );
		}
	}
	
	
	/// <summary>
	/// Scales a design-resolution size to the current screen and returns a pixelInset placed by
	/// anchor.
	/// </summary>
	public static Rect GetGuiPixelInset( int width, int height, TextAnchor anchor )
	{
		int x = 0;
		int y = 0;
		// With width 100, design width 640 and screen width 1280, w is 200.
		int w = (int)((float)width  * (float)Screen.width  / defaultScreenSize.x);
		int h = (int)((float)height * (float)Screen.height / defaultScreenSize.y);
		GetAdjustPosition( w, h, out x, out y, anchor );
		
		return new Rect( x, y, w, h );
	}
	
	public static Rect GetGuiPixelInsetAdjustW( int width, TextAnchor anchor )
	{
		return GetGuiPixelInsetAdjustW( width, anchor, 100f );
	}
	
	/// <summary>
	/// Returns a square inset whose side is the scaled width but capped at cm centimetres of
	/// physical screen.
	/// </summary>
	public static Rect GetGuiPixelInsetAdjustW( int width, TextAnchor anchor, float cm )
	{
		int x, y;
		int tmp = (int)((float)width  * (float)Screen.width  / defaultScreenSize.x);
		// dpi/2.54 is pixels per centimetre: at 160 dpi and cm 1 the cap is 62 pixels; the
		// overload's 100 cm rarely limits anything.
		int w = ((int)(dpi / 2.54f * cm) < tmp) ? (int)(dpi / 2.54f * cm) : tmp;
		int h = w;
		GetAdjustPosition( w, h, out x, out y, anchor );
		
		return new Rect( x, y, w, h );
	}
	
	public static Rect GetGuiPixelInsetAdjustH( int height, TextAnchor anchor )
	{
		return GetGuiPixelInsetAdjustH( height, anchor, 100f );
	}
	
	/// <summary>
	/// The height-driven counterpart of the width version, again returning a square inset.
	/// </summary>
	public static Rect GetGuiPixelInsetAdjustH( int height, TextAnchor anchor, float cm )
	{
		int x, y;
		int tmp = (int)((float)height * (float)Screen.height / defaultScreenSize.y);
		int h = ((int)(dpi / 2.54f * cm) < tmp) ? (int)(dpi / 2.54f * cm) : tmp;
		int w = h;
		GetAdjustPosition( w, h, out x, out y, anchor );
		
		return new Rect( x, y, w, h );
	}
	
	
	/// <summary>
	/// Picks the inset offset so the anchor point of the rectangle sits on the object's position: w
	/// 100, h 40 with MiddleCenter gives x -50, y -20; anchors not listed fall back to lower-left
	/// at the origin.
	/// </summary>
	private static void GetAdjustPosition( int w, int h, out int x, out int y, TextAnchor anchor )
	{
		switch( anchor )
		{
			case TextAnchor.UpperCenter:
				x = -w/2;
				y = 0;
				break;
			case TextAnchor.UpperLeft:
				x = 0;
				y = 0;
				break;
			case TextAnchor.UpperRight:
				x = -w;
				y = 0;
				break;
			case TextAnchor.MiddleCenter:
				x = -w/2;
				y = -h/2;
				break;
			case TextAnchor.MiddleLeft:
				x = 0;
				y = -h/2;
				break;
			case TextAnchor.MiddleRight:
				x = -w;
				y = -h/2;
				break;
			case TextAnchor.LowerCenter:
				x = -w/2;
				y = -h;
				break;
			case TextAnchor.LowerLeft:
				x = 0;
				y = -h;
				break;
			case TextAnchor.LowerRight:
				x = -w;
				y = -h;
				break;
			default:
				x = 0;
				y = 0;
				break;
		}
	}
	
	
	/// <summary>
	/// x and y are viewport fractions and w and h fractions of the screen size, turned into a GUI
	/// rectangle.
	/// </summary>
	public static Rect GetGuiRect( float x, float y, float w, float h )
	{
		Vector3 vo = Camera.mainCamera.ViewportToScreenPoint( new Vector3( x, y, 0f ) );
		
		// GUI coordinates start at the top of the screen while viewport coordinates start at the
		// bottom, hence the flip.
		return new Rect( vo.x, Screen.height-vo.y, Screen.width * w, Screen.height * h );
	}
	
	public static int GetGuiPixelW( int width )
	{
		return (int)((float)width * (float)Screen.width / defaultScreenSize.x);
	}
	
	public static int GetGuiPixelH( int height )
	{
		return (int)((float)height * (float)Screen.height / defaultScreenSize.y);
	}
	
	/// <summary>
	/// Converts fractions of the view into world lengths along the camera's in-view axes.
	/// </summary>
	public static Vector2 GetFitRate( float rateX, float rateY )
	{
		return new Vector2( GetFitRateX(rateX), GetFitRateY(rateY) );
	}

	public static float GetFitRateX( float rateX )
	{
		Vector3 originPos;
		Vector3 targetPos;
		
		originPos = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 0f, 0f, 0f ) );
		targetPos = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 1f, 1f, 0f ) );
		return (targetPos.x - originPos.x) * rateX;
	}

	/// <summary>
	/// Below 45 degrees of pitch the vertical extent is measured on world y, otherwise on world z.
	/// </summary>
	public static float GetFitRateY( float rateY )
	{
		Vector3 angles = Camera.mainCamera.transform.eulerAngles;
		Vector3 originPos;
		Vector3 targetPos;
		
		if( 45f > angles.x )
		{
			originPos = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 0f, 0f, 0f ) );
			targetPos = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 1f, 1f, 0f ) );
			return (targetPos.y - originPos.y) * rateY;
		}
		else
		{
			originPos = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 0f, 0f, 0f ) );
			targetPos = Camera.mainCamera.ViewportToWorldPoint( new Vector3( 1f, 0f, 1f ) );
			return (targetPos.z - originPos.z) * rateY;
		}
	}
	
	/// <summary>
	/// Scales font sizes, margins and paddings of the main skin styles by screen height over design
	/// height: size 20 with design 640 on a 1280-high screen gives 40.
	/// </summary>
	public static void GuiFontSizeAutoFit( GUISkin skin, float size )
	{
		skin.button.fontSize = (int)( size * Screen.height / defaultScreenSize.y );
		skin.button.margin   = GuiGetOffset(3, 3, 3, 3);
		skin.button.padding = GuiGetOffset(6, 6, 3, 3);
		skin.label.fontSize = (int)( size * Screen.height / defaultScreenSize.y );
		skin.label.margin   = GuiGetOffset(3, 3, 3, 3);
		skin.label.padding  = GuiGetOffset(0, 0, 3, 3);
		skin.textField.fontSize = (int)( size * Screen.height / defaultScreenSize.y );
		skin.textField.margin = GuiGetOffset(3, 3, 3, 3);
		skin.textField.padding  = GuiGetOffset(0, 0, 3, 3);
		skin.textArea.fontSize = (int)( size * Screen.height / defaultScreenSize.y );
		skin.textArea.margin = GuiGetOffset(3, 3, 3, 3);
		skin.textArea.padding  = GuiGetOffset(0, 0, 3, 3);
		skin.box.margin        = GuiGetOffset(2, 2, 2, 2);
		skin.box.padding       = GuiGetOffset(2, 2, 2, 2);
		// Styles set to ImageOnly keep their font size, margin and padding.
		foreach( GUIStyle style in skin.customStyles )
		{
			if( ImagePosition.ImageOnly != style.imagePosition )
			{
				style.fontSize            = (int)( size * Screen.height / defaultScreenSize.y );
				style.margin              = GuiGetOffset(3, 3, 3, 3);
				style.padding             = GuiGetOffset(0, 0, 3, 3);
			}
		}
	}
	
	/// <summary>
	/// Scrollbars are sized from a 15-pixel design width but never under 12 pixels: a screen half
	/// the design height gives 7, which is raised to 12.
	/// </summary>
	public static void GuiFontSizeAutoFit_ScrollBar( GUISkin skin, float size )
	{
		// ScrollBar
		skin.verticalScrollbar.fixedWidth             = Mathf.Max(12, (int)(15 * Screen.height / defaultScreenSize.y));
		skin.verticalScrollbarThumb.fixedWidth        = Mathf.Max(12, (int)(15 * Screen.height / defaultScreenSize.y));
		skin.horizontalScrollbar.fixedHeight          = Mathf.Max(12, (int)(15 * Screen.height / defaultScreenSize.y));
		skin.horizontalScrollbarThumb.fixedHeight     = Mathf.Max(12, (int)(15 * Screen.height / defaultScreenSize.y));
	}
	
	/// <summary>
	/// Each side is scaled by its own axis ratio: with design width 640 and screen width 1280, a
	/// left of 3 becomes 6.
	/// </summary>
	public static RectOffset GuiGetOffset( int l, int r, int t, int b )
	{
		return new RectOffset( 
						(int)( l * Screen.width / defaultScreenSize.x),
						(int)( r * Screen.width / defaultScreenSize.x),
						(int)( t * Screen.height / defaultScreenSize.y),
						(int)( b * Screen.height / defaultScreenSize.y) );
	}
	
	
	//===========================================================
	public static void ShadowTextSet( GUIText obj, float dist )
	{
		// The shadow prefab is loaded by the text's name, so popups need a prefab at
		// PreFab/Text/Popup.
		GUIText shadow = ( Instantiate(Resources.Load("PreFab/Text/"+obj.name)) as GameObject ).guiText;
		
		// The offset is corrected by the aspect ratio so the shadow moves the same number of
		// pixels on both axes; the z one lower places it behind the text.
		if( aspectRatio <= 1.0d ){
			shadow.transform.position = obj.transform.position + new Vector3( dist/aspectRatio, -dist, -1.0f );
		}else{
			shadow.transform.position = obj.transform.position + new Vector3( dist, -dist*aspectRatio, -1.0f );
		}
		
		// Parenting makes the shadow follow the text, and ShadowText expects it as child 0.
		shadow.transform.parent = obj.transform;
		shadow.name = obj.name + "_Border";
		shadow.fontSize = obj.fontSize;
	}

	public static void ShadowText( GUIText obj, string txt )
	{
		obj.text = txt;
		
		// Texts without a shadow child only get their own text set.
		if( obj.transform.childCount == 0 ) return;
		obj.transform.GetChild(0).guiText.text = "<color=black>"+txt+"</color>";
	}
	
	/// <summary>
	/// Wraps the text in a rich-text color tag; the shadow copy stays black.
	/// </summary>
	public static void ShadowTextColor( GUIText obj, string txt, string col )
	{
		obj.text = "<color=" + col + ">"+ txt +"</color>";
		
		if( obj.transform.childCount == 0 ) return;
		obj.transform.GetChild(0).guiText.text = "<color=black>"+txt+"</color>";
	}
	//---------------
	public static int DialogUpdate()
	{
		// Runs the dialog without stretching the texture to the full width.
		return DialogUpdate( false );
	}
	
	/// <summary>
	/// Draws the dialog and returns -2 when none is open, -1 while no button is pressed, or the
	/// index of the button pressed; it must be called from OnGUI.
	/// </summary>
	public static int DialogUpdate( bool DoStretchX )
	{
		if( !IsDialog ) return -2;
		
		// Grows from the start rectangle to the final one; dialogCount reaches 1 after half a
		// second.
		dialogSize = new Rect(
			Mathf.SmoothStep( dialogSizeStart.x, dialogSizeFinal.x, dialogCount ),
			Mathf.SmoothStep( dialogSizeStart.y, dialogSizeFinal.y, dialogCount ),
			Mathf.SmoothStep( dialogSizeStart.width, dialogSizeFinal.width, dialogCount ),
			Mathf.SmoothStep( dialogSizeStart.height, dialogSizeFinal.height, dialogCount ) );
		dialogCount = Mathf.Min( dialogCount+Time.deltaTime*2f, 1f );
		
		dialogTextureSize = Vector2.zero;
		// The texture style is looked up every frame until a style without a background clears
		// hasTexture; later frames then keep the cached style at zero texture size.
		if( hasTexture )
		{
			dialogGuiStyle = GUI.skin.GetStyle( dialogName );
			if( dialogGuiStyle.normal.background != null )
			{
				dialogTextureSize = new Vector2(
					dialogGuiStyle.normal.background.width-(GUI.skin.box.margin.left+GUI.skin.box.margin.right+GUI.skin.box.padding.left+GUI.skin.box.padding.right),
					dialogGuiStyle.normal.background.height-(GUI.skin.box.margin.top+GUI.skin.box.margin.bottom+GUI.skin.box.padding.top+GUI.skin.box.padding.bottom) );
				
				// Scales the texture to the dialog width when it is wider or stretching is asked
				// for: a 500x250 area in a 400-wide dialog becomes 400x200.
				if( dialogSize.width <= dialogTextureSize.x || DoStretchX )
				{
					float w = dialogSize.width;
					float h = dialogTextureSize.y * (dialogSize.width/dialogTextureSize.x);
					dialogTextureSize = new Vector2( w, h );
				}
				// Then shrinks it to fit the height while keeping its proportions.
				if( dialogSize.height <= dialogTextureSize.y )
				{
					float w = dialogTextureSize.x * (dialogSize.height/dialogTextureSize.y);
					float h = dialogSize.height;
					dialogTextureSize = new Vector2( w, h );
				}
				
				// The left margin is set on the skin's style so the texture is centred in the
				// dialog.
				dialogGuiStyle.margin = new RectOffset( (int)((dialogSize.width-dialogTextureSize.x)/2f),dialogGuiStyle.margin.right,dialogGuiStyle.margin.top,dialogGuiStyle.margin.bottom );
				hasTexture = true;
			}
			else
			{
				hasTexture = false;
			}
		}
		
		GUI.BeginGroup( dialogSize );
			GUILayout.BeginVertical( (!DialogFrame) ? "Label":"Box", GUILayout.MaxWidth( dialogSize.width ), GUILayout.Width( dialogSize.width ), GUILayout.ExpandWidth( false ) );
			
				if( dialogTextureSize == Vector2.zero )
				{
					GUILayout.Label( dialogMessage, dialogGuiStyle );
				}
				else
				{
					GUILayout.Label( dialogMessage, dialogGuiStyle, 
						GUILayout.Width( dialogTextureSize.x - (GUI.skin.label.margin.left+GUI.skin.label.margin.right) ),
						GUILayout.Height( dialogTextureSize.y ),
						GUILayout.MaxHeight( dialogSize.height*3f/4f ) );
				}
				
				GUILayout.BeginHorizontal( "Label", GUILayout.MinWidth( dialogSize.width - (GUI.skin.label.margin.left+GUI.skin.label.margin.right) ) );
					// Only the first pressed button is recorded in a frame.
					for( int i=0; i<dialogButtonName.Length; ++i )
					{
						if( GUILayout.Button( dialogButtonName[i] ) )
						{
							dialogPushButton = i;
							break;
						}
					}
				GUILayout.EndHorizontal();
				
			GUILayout.EndVertical();
		GUI.EndGroup();
		
		// A pressed button closes the dialog, so later calls return -2 until DialogSetup runs
		// again.
		if( 0 <= dialogPushButton )
		{
			IsDialog = false;
		}
		
		return dialogPushButton;
	}
	
	/// <summary>
	/// Opens a dialog that grows from a point at the screen centre to a framed box 30 percent of
	/// the screen high, 90 percent wide in portrait and 80 percent in landscape.
	/// </summary>
	public static void DialogSetup( string key, string mes, string style, params string[] btn )
	{
		if( Screen.width < Screen.height )
		{
			DialogSetup(
				key, mes, style, GetGuiRect(0.5f,0.5f,0f,0f), GetGuiRect(0.05f,0.5f,0.9f,0.3f), true, btn );
		}
		else
		{
			DialogSetup(
				key, mes, style, GetGuiRect(0.5f,0.5f,0f,0f), GetGuiRect(0.1f,0.5f,0.8f,0.3f), true, btn );
		}
	}
	
	/// <summary>
	/// Stores the dialog content and geometry and resets the animation and button state;
	/// DialogUpdate does the drawing.
	/// </summary>
	public static void DialogSetup( string key, string mes, string style, Rect start, Rect wsize, bool frm, params string[] btn )
	{
		dialogKey        = key;
		dialogName       = style;
		dialogMessage    = mes;
		dialogButtonName = btn;
		dialogSizeStart  = start;
		// dialogSize starts at the final rectangle, but DialogUpdate replaces it with the animated
		// one on its first call.
		dialogSizeFinal  = dialogSize = wsize;
		
		dialogTextureSize = Vector2.zero;
		// -1 means no button pressed yet, which keeps DialogUpdate returning -1 until a press.
		dialogPushButton = -1;
		IsDialog = true;
		hasTexture = true;
		
		DialogFrame = frm;
		
		dialogCount = 0f;
	}
	
	/// <summary>
	/// Draws a fixed 180-pixel texture area and two buttons, setting the pressed value to 0 for
	/// QUIT, 1 for BACK and -1 otherwise.
	/// </summary>
	private static void DialogDraw( int id )
	{
		GUILayout.Label( string.Empty, dialogGuiStyle, GUILayout.Width(180), GUILayout.Height(180) );
		
			if( GUILayout.Button("QUIT") )
			{
				dialogPushButton = 0;
			}
			else if( GUILayout.Button("BACK") )
			{
				dialogPushButton = 1;
			}
			else
			{
				dialogPushButton = -1;
			}
	}
}
