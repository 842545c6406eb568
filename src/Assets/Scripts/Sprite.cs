/*
 * Animates a sprite sheet by setting the renderer material's texture offset and scale.
 * setTableByGrid builds one UV offset per grid cell. setPattern or setPatternPingpong builds the
 * frame order and timing, and both are needed before Play lets Update step count.
 */
using UnityEngine;

public class Sprite : MonoBehaviour {
	public float count;
	private float limit;
	private float interval;
	public Vector2[] offsetTable;
	private Vector2 patternScale;
	public int[] animePattern;
	private bool IsPlay = false;
	
	private void Update() {
		if (!IsPlay) {
			return;
		}
		// Example: with an interval of 0.1, a count of 0.25 shows pattern entry 2. Because count
		// wraps at limit, the index stays inside the pattern.
		int pos = (int)(count / interval);
		gameObject.renderer.material.mainTextureOffset = offsetTable[animePattern[pos]];
		gameObject.renderer.material.mainTextureScale = patternScale;
		// count advances after drawing and wraps modulo limit.
		count = (count + Time.deltaTime) % limit;
	}
	
	public void Play() {
		IsPlay = true;
	}
	public void Stop() {
		IsPlay = false;
	}
	
	public void setPattern(int max, float sec) {
		animePattern = new int[max];
		for (int i = 0; i < max; ++i) {
			animePattern[i] = i;
		}
		interval = sec;
		limit = sec * max;
	}
	public void setPatternPingpong(int max, float sec) {
		// Example: max 4 gives the six entries 0,1,2,3,2,1; the end frames appear once per cycle.
		animePattern = new int[max * 2 - 2];
		for (int i = 0; i < max; ++i) {
			animePattern[i] = i;
			if (i != 0 && i != max - 1) {
				animePattern[animePattern.Length - i] = i;
			}
		}
		interval = sec;
		limit = sec * animePattern.Length;
	}
	public void setTableByGrid(int dx, int dy) {
		offsetTable = new Vector2[dx * dy];
		for (int y = 0; y < dy; ++y) {
			for (int x = 0; x < dx; ++x) {
				// Rows count from the top while texture v starts at the bottom. In a 4x2 grid,
				// cell (1,0) gets offset (0.25, 0.5).
				offsetTable[y * dx + x] = new Vector2((float)x / (float)dx, ((float)dy - (float)y - 1) / (float)dy);
			}
		}
		patternScale = new Vector2(1f / (float)dx, 1f / (float)dy);
	}
}
