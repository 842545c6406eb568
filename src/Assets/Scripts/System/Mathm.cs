/*
 * Static 2D helpers for segment crossing and line intersection, plus builders for level tables
 * that grow step by step.
 */
using UnityEngine;

#region Mathm
public class Mathm : MonoBehaviour {

	// 2次元の線分同士が交差しているか
	public static bool CheckCrossingOver (Vector2 p1, Vector2 v1, Vector2 p2, Vector2 v2){
		// Each segment's endpoints must lie on different sides of the other segment's line. An
		// endpoint exactly on the line counts as differing, while fully collinear segments return
		// false.
		if(	CheckPointLine(p1, v1, p2) != CheckPointLine(p1, v1, v2) &&
			CheckPointLine(p2, v2, p1) != CheckPointLine(p2, v2, v1)){
			return true;
		}
		return false;
	}
	
	public static int CheckPointLine (Vector2 a, Vector2 b, Vector2 c){
		b.x -= a.x;
		b.y -= a.y;       // 操作点→視点への始点、終点を原点へ移動 
		
		c.x -= a.x;
		c.y -= a.y;       // 操作点から見た視点と操作点から触点のベクトル 
		// Example: a=(0,0), b=(1,0) and c=(0,1) give 1·1 − 0·0 = 1, so c is on the left.
		float crs = b.x * c.y - b.y * c.x;
		// 外積を求める。ベクトル(p1,p2),(p1,p3)の外積は   (p2.x-p1.x)*(p3.y-p1.y) - (p2.y-p1.y)*(p3.x-p1.x)
		if      (crs > 0) return 1;         // 直線の左側にある場合は +1 
		else if (crs < 0) return -1;        // 直線の右側にある場合は -1 
		return 0;                            // 直線上にある場合は 0  
	}
	
	// 2直線の交点 
	public static Vector2 GetCrossPoint (Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4){
		// t is the fraction along p1→p2. For p1(0,0), p2(2,2), p3(0,2) and p4(2,0) it is -4/-8 =
		// 0.5, giving (1,1). Parallel lines make the divisor zero.
		float t = ((p4.y - p3.y) * (p3.x - p1.x) - (p4.x - p3.x) * (p3.y - p1.y)) /
				  ((p2.x - p1.x) * (p4.y - p3.y) - (p2.y - p1.y) * (p4.x - p3.x));
		return new Vector2{x = p1.x + t * (p2.x - p1.x), y =  p1.y + t * (p2.y - p1.y)};
	}
	
	/// <summary>
	/// trmStep and trmRest must be nonzero. Example: size 5, min 1, max 10, addPts 1, trmStep 2,
	/// trmRest 4 and rate 1.5 give 1,1,2,2,4, because each entry is stored before that step's
	/// changes.
	/// </summary>
	public static int[] MakeLevelTable(int size,int min,int max,int addPts,int trmStep,int trmRest, float rateRest){
		
		int[] table = new int[size];
		float base_ = 1;
		
		for( int i=0; i<size; ++i){
			
			table[i] = (int)Mathf.Floor(base_);
			
			// レベル変化 +1 p/ trmStep
			if( (i+1)%trmStep == 0 ){
				base_+= addPts;
			}
			// レベル変化 *rateRest p/ trmRest
			if( (i+1)%trmRest == 0 ){
				base_*= rateRest;
			}
			base_ = Mathf.Clamp( base_ , min , max);
		}
		return table;
	}
	
	
	public static float[] MakeLevelTable(int size,float min,float max,float addPts,int trmStep,int trmRest, float rateRest){
		
		float[] table = new float[size];
		float base_ = 1;
		
		for( int i=0; i<size; ++i){
			
			table[i] = base_;
			
			// レベル変化 +1 p/ trmStep
			if( (i+1)%trmStep == 0 ){
				base_+= addPts;
			}
			// レベル変化 *rateRest p/ trmRest
			if( (i+1)%trmRest == 0 ){
				base_*= rateRest;
			}
			base_ = Mathf.Clamp( base_ , min , max);
		}
		return table;
	}
}
#endregion
