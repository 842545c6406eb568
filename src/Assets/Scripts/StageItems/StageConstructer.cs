/*
 * Builds a grid stage of prefab chips from text maps. Start copies the inspector values into
 * static fields, parses a multi-map asset with ReadData and builds the first stage. Each Build
 * overload fills the static stage array and then calls the parameterless Build. That method places
 * a chip at each non-negative cell, centred on origin in the XY or XZ plane, and records the grid
 * bounds. All of this state is static, so a later instance's Start overwrites it.
 */
using UnityEngine;
using System;
using System.Collections;

public class StageConstructer : MonoBehaviour
{
	const int PLANE_MODE_XY = 0;
	const int PLANE_MODE_XZ = 1;
	
	public int PlaneMode;
	
	/// <summary>
	/// The character's index minus one gives the chip number: a space becomes -1 (no chip), '0' to
	/// '9' become 0 to 9, and any other character becomes -2, which is also skipped.
	/// </summary>
	const string chipTable = " 0123456789";
	public GameObject[] ChipPrefab = new GameObject[10];
	static GameObject[] chipPrefab;
	static string[] chipName = new string[10];
	
	public TextAsset stage1st;
	public TextAsset stageData;
	
	public float GridSizeX = 1.0f;
	public float GridSizeY = 1.0f;
	static float gridSizeX;
	static float gridSizeY;
	
	public static int planeMode;
	public static int[,] stage;
	public static Vector3 origin;
	public static Rect stageEdge;
	public static Rect stageNext;
	
	public struct MapStatus
	{
		public ushort sizeX;
		public ushort sizeY;
		public uint Offset;
	}
	
	public static MapStatus[] mapStatus;
	static byte[] mapData;

	void Start (){

		chipPrefab = ChipPrefab;

		planeMode = PlaneMode;
		gridSizeX = GridSizeX;
		gridSizeY = GridSizeY;
		
		for( int i=0; i<chipPrefab.Length; ++i ){
			if( chipPrefab[i] == null ){
				continue;
			}
			chipName[i] = chipPrefab[i].name;
		}
		
		origin = gameObject.transform.position;
		if( stageData != null ){
			ReadData( stageData );
		}
		
		if( stage1st != null ){
			Build( stage1st );
		}
	}
	
	public static void SetChip(int idx , string res, string nam){
		chipPrefab[idx] = Resources.Load(res	) as GameObject;
		chipName[idx] = nam;
	}
	
	public static void Build(TextAsset stageData){

		int chipNum = 0;
		int sizeX = 0;
		int sizeY = 0;
		
		string[] lines = stageData.text.Split('\n');

		// 改行文字\rを消去する
		for( int i=0; i<lines.Length; ++i ){
			// Removes carriage returns so they neither widen rows nor become cells.
			lines[i] = lines[i].Replace("\r", String.Empty);
		}

		// 最大X値を調査
		for( int i=0; i<lines.Length; ++i ){
			sizeX = Math.Max(lines[i].Length,sizeX);
		}
		// Y値
		sizeY = lines.Length;
		// ステージデータ配列を作成
		stage = new int[sizeX,sizeY];
		
		// ステージデータを作成
		for( int row=0; row<lines.Length; ++row ){
			// 短い行の残りは空白(チップなし)で埋める
			lines[row] = lines[row].PadRight(sizeX);
			for( int index=0; index<lines[row].Length; ++index ){
				stage[index,row] = chipTable.IndexOf( lines[row].Substring(index,1) ) -1;
				if( 0<=stage[index,row] ){
					chipNum++;
				}
			}
		}
		Build();
	}

	public static void Build(int[,] stageData){
		stage = stageData;
		Build();
	}
	public static void Build(int stageNumber){
		int sizeX = mapStatus[stageNumber].sizeX;
		int sizeY = mapStatus[stageNumber].sizeY;
		
		stage = new int[sizeX,sizeY];
		for(int c=0; c<sizeX; ++c){
			for(int r=0; r<sizeY; ++r){
				// The sbyte cast turns the stored bytes 255 and 254 back into -1 and -2, so empty
				// cells stay negative.
				stage[c,r] = (sbyte)mapData[ (mapStatus[stageNumber].Offset) + r*sizeX+c ];
			}
		}
		Build();
	}

	public static void Build(){

		int col = stage.GetLength(0);
		int row = stage.GetLength(1);
		GameObject clone = null;

		// ステージデータから、地形を生成
		if(planeMode == PLANE_MODE_XY){
			for(int c=0; c<col; ++c){
				for(int r=0; r<row; ++r){
					if( stage[c,r]<0){
						continue;
					}
					clone = Instantiate(	
						 chipPrefab[ stage[c,r] ], 
						 new Vector3(0.0f, 0.0f) , 
						 Quaternion.identity
					) as GameObject;
					clone.name = chipName[ stage[c,r] ];
					// Example: with 4 columns and a grid size of 1, column 0 lands at origin.x -
					// 1.5 and column 3 at origin.x + 1.5, while rows rise from origin.y + 0.5.
					clone.transform.position = new Vector3 (
						origin.x + (-col/2f + c) *gridSizeX + gridSizeX/2 ,
						origin.y +  r           *gridSizeY + gridSizeY/2 ,
						origin.z
					);
				}
			}
			// stageEdge holds the centres of the outermost cells; for 4 columns of size 1 that
			// runs from -1.5 to 1.5 around origin.x.
			stageEdge.xMin = origin.x + -col/2f    *gridSizeX + gridSizeX/2;
			stageEdge.xMax = origin.x + (-col/2f+col-1)*gridSizeX + gridSizeX/2;

			stageEdge.yMin = origin.y +  0        *gridSizeY + gridSizeY/2;
			stageEdge.yMax = origin.y + (row-1)        *gridSizeY + gridSizeY/2;
		}
		
		if(planeMode == PLANE_MODE_XZ){
			for(int c=0; c<col; ++c){
				for(int r=0; r<row; ++r){
					if( stage[c,r]<0){
						continue;
					}
					clone = Instantiate(	
						 chipPrefab[ stage[c,r] ] , 
						 new Vector3(0.0f, 0.0f) , 
						 Quaternion.identity
					) as GameObject;
					clone.name = chipName[ stage[c,r] ];
					clone.transform.position = new Vector3 (
						origin.x + (-col/2f + c) *gridSizeX + gridSizeX/2 ,
						origin.y ,
						origin.z + (-row/2f + r) *gridSizeY + gridSizeY/2
					);
				}
			}
			stageEdge.xMin = origin.x + -col/2f    *gridSizeX + gridSizeX/2;
			stageEdge.xMax = origin.x + (-col/2f+col-1)*gridSizeX + gridSizeX/2;

			stageEdge.yMin = origin.z + -row/2f    *gridSizeY + gridSizeY/2;
			stageEdge.yMax = origin.z + (-row/2f+row-1)*gridSizeY + gridSizeY/2;
		}
		
		// stageNext widens the edge by half a cell to the grid's outer border, from -2 to 2 in the
		// example above.
		stageNext.xMin = stageEdge.xMin - gridSizeX/2;
		stageNext.xMax = stageEdge.xMax + gridSizeX/2;
		
		stageNext.yMin = stageEdge.yMin - gridSizeY/2;
		stageNext.yMax = stageEdge.yMax + gridSizeY/2;
	}
	
	public static void ReadData(string resName)
	{
		TextAsset stageData = Resources.Load(resName	) as TextAsset;
		
		ReadData(stageData);
	}
	
	/// <summary>
	/// A line starting ".Map" opens a map and the lines after it are its rows. Empty lines are
	/// skipped and ".End" stops parsing. All cells go into one byte list, and each map's Offset
	/// records where its cells start.
	/// </summary>
	public static void ReadData(TextAsset stageData)
	{
		ArrayList mapList = new ArrayList();
		ArrayList byteList = new ArrayList();
		uint countOffset = 0;     // 総オフセットを操作
		MapStatus map = new MapStatus();
		
		string[] lines = stageData.text.Split('\n');

		for( int row=0; row<lines.Length; ++row ){
			
			if( lines[row].StartsWith(".Map") ){
				if( map.sizeX != 0 && map.sizeY != 0){
					mapList.Add(map);
				}
				map.Offset= countOffset;
				map.sizeX=0;
				map.sizeY=0;
				// このマップの短い行は最大幅まで空白で埋める
				int end = row + 1;
				int width = 0;
				// The width is the longest line before the next line that starts with a dot. Every
				// row is padded to it, so the row-major offsets stay aligned.
				for( ; end<lines.Length && !lines[end].StartsWith("."); ++end ){
					width = Math.Max(width, lines[end].Length);
				}
				for( int i=row+1; i<end; ++i ){
					if( lines[i] != String.Empty ){
						lines[i] = lines[i].PadRight(width);
					}
				}
				continue;
				
			}else if( lines[row].StartsWith(".End") ){
				mapList.Add(map);
				break;
			}else if( lines[row] == String.Empty ){
				continue;
			}
			
			for( int index=0; index<lines[row].Length; ++index ){
				// The byte cast wraps -1 to 255 and -2 to 254; readers cast back through sbyte.
				byteList.Add((byte)(chipTable.IndexOf( lines[row].Substring(index,1) ) -1));
				countOffset++;
			}
			map.sizeX = Math.Max(map.sizeX,(ushort)lines[row].Length);
			map.sizeY = (ushort)(map.sizeY + 1);
		}
		mapStatus = (MapStatus[])mapList.ToArray(typeof(MapStatus));
		mapData = (byte[])byteList.ToArray(typeof(byte));
	}
	
	/// <summary>
	/// Decodes a map the same way as Build(int), but returns the grid without touching stage or
	/// creating objects.
	/// </summary>
	public static int[,] GetStage(int stageNumber)
	{
		int sizeX = mapStatus[stageNumber].sizeX;
		int sizeY = mapStatus[stageNumber].sizeY;
		int[,] stage = new int[sizeX,sizeY];
		
		for(int col=0; col<sizeX; ++col){
			for(int row=0; row<sizeY; ++row){
				stage[col,row] = (sbyte)mapData[ (mapStatus[stageNumber].Offset) + row*sizeX+col ];
			}
		}
		
		return stage;
	}
}
