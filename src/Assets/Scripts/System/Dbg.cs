/*
 * Sets the application's target frame rate from tFrameRate at start and hides the attached GUIText
 * when visible is false. The flag is copied to the static IsVisible for other code, and the static
 * logging and drawing methods have empty bodies.
 */
using UnityEngine;
using System.Collections;

public class Dbg : MonoBehaviour {
    public int tFrameRate = 60;

    private float oldTime = 0;
    private int captureCount = 0;
    
    static Hashtable message = new Hashtable();
    // デバッグ情報の表示 嫌な人はfalseに
    public bool visible = true;
    static public bool IsVisible = false;

    void Start() {
        Application.targetFrameRate = tFrameRate;
        oldTime = Time.realtimeSinceStartup;
        if(!visible){
            guiText.enabled = false;
        }
        IsVisible = visible;
    }

	public static void AddLog(string key, string mes){
	}
	
	public static void RemoveLog(string key){
	}
	
	public static void ClearLog(){
	}
	
	public static void DrawRect(Rect rect, Color col){}
}
