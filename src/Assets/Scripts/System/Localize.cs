/*
 * Loads a comma-separated text table for the system language or a given one into a static
 * Hashtable and serves strings by key. The component lives on a lazily created "Localizer" object.
 * LoadLanguageFile must run before GetText or MakeFontCache, because both read the table.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Localize : MonoBehaviour {

	public const int LANGUAGE_ENGLISH	=1;
	public const int LANGUAGE_JAPANESE	=2;

	private static Localize instance;
	static Hashtable textTable;
	public static string footer;


	private Localize() {
	}

	static Localize Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("Localizer");
				instance = go.AddComponent(typeof(Localize)) as Localize;
			}
			return instance;
		}
	}

	public static Localize GetInstance() {
		return Instance;
	}

	public static void LoadLanguageFile() {
		LoadLanguageFile(Application.systemLanguage);
	}

	public static void LoadLanguageFile(SystemLanguage lang) {

		GetInstance();

		TextAsset [] langTextFile = new TextAsset[2];

		// Both resources are read in order, so a key in "Localize/Primary" replaces the same key
		// from "Localize"; a missing resource is skipped.
		langTextFile[0] = (TextAsset)Resources.Load("Localize");
		langTextFile[1] = (TextAsset)Resources.Load("Localize/Primary");
		
		textTable = new Hashtable();

		// Column 1 holds English and column 2 Japanese; every other language falls back to
		// English.
		int langRow = LANGUAGE_ENGLISH;

		switch(lang){
		case SystemLanguage.Japanese:
			langRow = LANGUAGE_JAPANESE;
			break;

		case SystemLanguage.English:
			langRow = LANGUAGE_ENGLISH;
			break;
		default:
			langRow = LANGUAGE_ENGLISH;
			break;
		}

		for( int i=0; i<langTextFile.Length; ++i ){
			if(langTextFile[i] == null){
				continue;
			}
			StringReader srData = new StringReader(langTextFile[i].text);
				while (true) {
				string strData = srData.ReadLine();
				if (strData == null) {
					break;
				}
				
				// Each comma splits the line, and rows too short for the chosen column are
				// skipped.
				string[] lineString = strData.Split(',');
				if (lineString.Length <= langRow) {
					continue;
				}
				string strKey = lineString[0];
				string strText = lineString[langRow];

				textTable[strKey] = strText;
			}
			srData.Close();
		}
		if (lang == SystemLanguage.Japanese) {
			footer = "";
		}else{
			footer = "(Eng)";
		}
	}

	public static string GetText(string key) {
		// A missing key yields null from the Hashtable, so ToString throws.
		return textTable[key].ToString();
	}
	public static void MakeFontCache(Font font, int size, FontStyle style){

		foreach (string value in textTable.Values) {
			font.RequestCharactersInTexture(value, size, style);
		}
	}
}
