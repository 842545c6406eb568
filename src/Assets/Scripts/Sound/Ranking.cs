/*
 * Keeps a fixed-size high-score table sorted by falling score and formats its rows as text. Init
 * fills the table with sample names through Add. Add finds the slot with GetOrder, inserts there
 * and drops the last entry, so the length stays at max.
 */
using UnityEngine;
using System.Collections;

public class Ranking {
	
	public struct Order
	{
		public string name;
		public int score;
	}
	const int MAX_NAME_LENGTH = 10;
	const int MAX_SCORE_LENGTH = 12;
	
	int maxOrder;
	public Order[] board;
	
	public Ranking(){
	}
	
	string[] tableOrder = { // Order info Initializer
		" 1st",
		" 2nd",
		" 3rd",
		" 4th",
		" 5th",
		" 6th",
		" 7th",
		" 8th",
		" 9th",

		"10th",
		"11th",
		"12th",
		"13th",
		"14th",
		"15th",
		"16th",
		"17th",
		"18th",
		
		"19th",
		"20th",
		"21st",
		"22nd",
		"23rd",
		"24th",
		"25th",
	};
	
	/// <summary>
	/// max must not exceed 25, the number of sample names and rank labels. A sample score that is
	/// not above zero is not added and leaves a default entry.
	/// </summary>
	public void  Init(int max,int topScore,int dif){

		board = new Order[max];
		maxOrder = max;
		string[] sample = {"Aglovale", "Agravain", "Bedivere", "Bors", "Constantine", "Hector", "Florence",
		"Lancelot", "Gaheris", "Galahad", "Gareth", "Gawain", "Mordred", "Kay", "Lamorak", "Lucan", "Palomides", "Perceval ", "Tristan", "Ywain",
		"Morgause", "Arthur", "Elaine", "Merlyn", "Uther"};
		for( int i=0; i<maxOrder; ++i){
			Add(sample[i],topScore-(i*dif));
		}
	}
	
	public void Add(string nam, int sco){

		// メンバを退避
		ArrayList tmp = new ArrayList();
		tmp.AddRange( board );
		
		// 追加位置を取得
		int idx = GetOrder(sco); 
		if( idx < 0){
			return;
		}
		
		// 追加情報を補完
		Order order;
		order.name = nam;
		order.score = sco;
		// 追加
		tmp.Insert(idx, order);
		// 追加前の最大サイズ分を削除
		tmp.RemoveAt(maxOrder);
		
		// メンバ更新
		board = (Order[])tmp.ToArray(typeof(Order));
	}

	public int GetOrder(int sco){
		
		// メンバを退避
		ArrayList tmp = new ArrayList();
		tmp.AddRange( board );
		
		// そのスコアがいくつ目に相当するかを検索
		for( int i=0; i<tmp.Count; ++i){
			// The strict comparison puts a new score after equal ones. A score not above any entry
			// gives -1, and Add then ignores it.
			if( ((Order)tmp[i]).score < sco){
				return i;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Example: rank 0 with Arthur at 12345 gives " 1st.", then Arthur padded to ten characters,
	/// then 12,345 right-aligned in twelve.
	/// </summary>
	public string GetLine(int ord){
		return 
			tableOrder[ord] + "." +
			board[ord].name.PadRight(MAX_NAME_LENGTH) +					// 名前をパディング(MAX_NAME_LENGTH文字分)
			board[ord].score.ToString("#,##0").PadLeft(MAX_SCORE_LENGTH);	// スコアをパディング(MAX_SCORE_LENGTH文字分)
	}
	
	public string GetLineOrder(int ord){
		return  tableOrder[ord];
	}
}
