/*
 * Returns the text between the last '(' and the next ')', so "Score (Eng)" gives "Eng".
 */
using UnityEngine;

public class Text : MonoBehaviour
{

	void Start(){
	}

	public static string GetInParenthesis( string txt ){
		int sta = txt.LastIndexOf('(');
		int end = txt.IndexOf(')',sta+1);
		return txt.Substring(sta+1, end-sta-1);
	}
}
