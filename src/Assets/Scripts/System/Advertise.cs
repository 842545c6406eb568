/*
 * Static advertising calls with empty bodies, so each has no effect. The two-argument Instantiate
 * forwards to the three-argument overload.
 */
using UnityEngine;

public class Advertise : MonoBehaviour
{
	public static void Update (){
	}
	
	public static void Instantiate(bool IsAutoSize,ADPosition pos){
		Instantiate(IsAutoSize, pos, string.Empty);
	}

	public static void Instantiate(bool IsAutoSize,ADPosition pos, string PubID){
	}
	
	public static void EnableAds(){
	}

	public static void DisableAds(){
	}


	public static void Hide(){
	}

	public static void Show(){
	}
}
