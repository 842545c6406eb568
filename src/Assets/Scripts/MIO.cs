/*
 * Static helpers that fetch a URL through Unity's WWW and return only once it has finished, save
 * or load raw bytes on disk, and convert between float arrays and 4-byte-per-value byte arrays.
 * DownloadSave and DownloadToTexture both build on Download.
 */
using UnityEngine;
using System.IO;
using System;

public class MIO : MonoBehaviour {
	void Start () {
	}

	void Update () {
	}

	// 指定URLからファイルを取得する静的メソッド
	public static WWW Download(string url) {
		WWW data = new WWW(url);
		while(true) if(data.isDone) break;
		return data;
	}

	// 指定URLからファイルをダウンロードしてファイル保存するメソッド
	public static WWW DownloadSave (string url, string fileName){
		WWW data = MIO.Download(url);
		// Saves only when there is no error; the caller still gets the WWW to inspect the failure.
		if(data.error == null) MIO.FileSave(fileName, data.bytes);
		return data;
	}

	// 指定URLから画像を取得し指定テクスチャに設定するメソッド
	public static WWW DownloadToTexture(string url, out Texture2D tex) {
		// LoadImageIntoTexture resizes the texture to the image's own dimensions.
		tex = new Texture2D(256, 256);
		WWW data = Download(url);
		data.LoadImageIntoTexture( tex );
		return data;
	}

	// 指定されたファイルからデータを読み込むメソッド
	public static byte[] FileLoad(string fileName) {
		FileStream fi = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		BinaryReader fr = new BinaryReader(fi);
		fi.Seek(0, SeekOrigin.Begin);
		// The whole file is read in one call; its length must fit in an int.
		byte [] data = fr.ReadBytes ((int)fi.Length);
		fr.Close();
		fi.Close();
		return data;
	}

	// 指定されたファイルに指定されたデータを書き込むメソッド
	public static void FileSave(string fileName, byte [] dat) {
		FileStream fi = new FileStream (fileName, FileMode.Create, FileAccess.Write);
		BinaryWriter fw = new BinaryWriter(fi);
		fw.Write(dat);
		fw.Close();
		fi.Close();
	}

	// バイト配列をfloat配列に変換するメソッド
	public static float [] ConvertBytesToFloats(byte [] bt) {
		// Integer division drops leftover bytes: 10 bytes give 2 floats and ignore the last 2.
		float [] fl = new float[bt.Length / 4];
		for (int i = 0; i< fl.Length; i++) {
			fl[i] = System.BitConverter.ToSingle (bt, i * 4);
		}
		return fl;
	}

	// float配列をバイト配列に変換するメソッド
	public static byte [] ConvertFloatsToBytes(float [] fl) {
		// Each float takes 4 bytes in BitConverter's byte order, so 3 floats give 12 bytes, the
		// layout ConvertBytesToFloats reads back.
		byte [] bt = new byte[fl.Length * 4];
		for (int i = 0; i< fl.Length; i++) {
			byte [] tmp = System.BitConverter.GetBytes (fl[i]);
			bt [i * 4] = tmp [0];
			bt [i * 4 + 1] = tmp [1];
			bt [i * 4 + 2] = tmp [2];
			bt [i * 4 + 3] = tmp [3];
		}
		return bt;
	}
}
