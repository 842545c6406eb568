/*
 * Creates one AudioSource per CLIP slot, loads a clip from Resources into each in Start, and lets
 * any code play a slot through the static Play. Slot numbers match array indices only when the
 * object has no other AudioSource.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
	public enum CLIP
	{
		DECIDE = 0,
		CANCEL ,
		CURSOR ,
		PAUSE ,
		GRASS,
		
		/// <summary>
		/// GRASS is 4, so its five extra variants take slots 5 to 9, EXPLOSION starts at 10 and MAX
		/// is 17.
		/// </summary>
		EXPLOSION = 10 ,
		RESCUE ,
		TREASURE_GET ,
		STAGE_CLEAR ,
		DAMAGE ,
		MONSTER,
		CHEER ,
		
		MAX ,
	}
	
	private static AudioSource[] sound;
	
	// Use this for initialization
	void Start ()
	{
		for( int i=0; i<(int)CLIP.MAX; ++i ){
			AudioSource a = gameObject.AddComponent("AudioSource") as AudioSource;
			a.playOnAwake = false;
		}
		sound = GetComponents<AudioSource>();

		Set(CLIP.DECIDE			, "Sound/Decide"		, 1.0f);
		Set(CLIP.CANCEL			, "Sound/Cancel"		, 1.0f);
		Set(CLIP.CURSOR			, "Sound/Cursor"		, 1.0f);
		Set(CLIP.PAUSE			, "Sound/Pause"			, 1.0f);
		
		Set(CLIP.GRASS		    , "Sound/Grass/Grass_00", 1.0f);
		// Enum arithmetic reaches the unnamed grass slots; Play(CLIP.GRASS + n), with n from 0 to
		// 5, picks a variant.
		Set(CLIP.GRASS+1		, "Sound/Grass/Grass_01", 1.0f);
		Set(CLIP.GRASS+2		, "Sound/Grass/Grass_02", 1.0f);
		Set(CLIP.GRASS+3		, "Sound/Grass/Grass_03", 1.0f);
		Set(CLIP.GRASS+4		, "Sound/Grass/Grass_04", 1.0f);
		Set(CLIP.GRASS+5		, "Sound/Grass/Grass_05", 1.0f);
		
		Set(CLIP.EXPLOSION		, "Sound/Explos3"		, 1.0f); 
		Set(CLIP.RESCUE			, "Sound/Cat"			, 1.0f); 
		Set(CLIP.TREASURE_GET	, "Sound/cacher"		, 1.0f); 
		Set(CLIP.STAGE_CLEAR	, "Sound/StageClear"	, 1.0f);
		Set(CLIP.DAMAGE			, "Sound/Damage" 		, 1.0f); 
		Set(CLIP.MONSTER		, "Sound/Monster"		, 1.0f); 
		Set(CLIP.CHEER			, "Sound/Cheer"		    , 1.0f); 
	}

	
	static void Set(CLIP num, string fileName, float vol){
		sound[(int)num].clip	= Resources.Load(fileName	) as AudioClip;
		sound[(int)num].volume	= vol;
	}
	
	public static void Play(CLIP num){
		sound[(int)num].Play();
	}
}
