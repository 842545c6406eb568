/*
 * Gives each CLIP slot its own AudioSource and loads every clip from Resources in Start. The
 * static Play, Cont, Stop and Pause calls index the shared array by enum value, so they need Start
 * to have run first.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
	public enum CLIP
	{
		TITLE = 0,
		ENEMY ,
		GAME_OVER ,
		PERFECT ,
		HIGH_SCORE ,
		
		MAX ,
	}
	
	public static AudioSource[] music;
	
	// Use this for initialization
	void Start ()
	{
		for( int i=0; i<(int)CLIP.MAX; ++i ){
			AudioSource a = gameObject.AddComponent("AudioSource") as AudioSource;
			a.playOnAwake = false;
		}
		// GetComponents returns every AudioSource on the object, so enum values match indices only
		// if no other AudioSource is attached.
		music = GetComponents<AudioSource>();

		Set(CLIP.TITLE	, "Music/Title"	 			, 1.0f, 1.0f, true); 
		Set(CLIP.ENEMY	, "Music/Enemy"	 			, 1.0f, 1.0f, true);
		Set(CLIP.GAME_OVER	, "Music/GameOver"	 	, 1.0f, 1.0f, false);
		Set(CLIP.PERFECT	, "Music/Perfect"	 	, 1.0f, 1.0f, false);
		Set(CLIP.HIGH_SCORE	, "Music/HighScore"	 	, 1.0f, 1.0f, false);
	}

	
	static void Set(CLIP num, string fileName, float vol, float pitch, bool loop){
		music[(int)num].clip	= Resources.Load(fileName	) as AudioClip;
		music[(int)num].volume	= vol;
		music[(int)num].pitch	= pitch;
		music[(int)num].loop	= loop;
	}
	
	public static void Play(CLIP num){
		music[(int)num].Play();
	}
	
	/// <summary>
	/// Plays only when the source is silent, so a looping track carries on instead of restarting.
	/// </summary>
	public static void Cont(CLIP num){
		if( !music[(int)num].isPlaying ){
			music[(int)num].Play();
		}
	}
		
	public static void Stop(CLIP num){
		music[(int)num].Stop();
	}	
	
	public static void Pause(CLIP num){
		music[(int)num].Pause();
	}
}
