/*
 * Drives the scenery behind the camera: a sky, two mountain layers, a pulsing sun, drifting clouds
 * and an optional floating prop. SetTheme loads one theme's textures from Resources into existing
 * materials. AnimateMountain scrolls the mountains by forward distance, while Update moves the
 * clouds and the sun each frame. BackgroundManager creates and owns the TileBackground and
 * AnimateTile helpers.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Holds indexes into the manager's arrays and resource folders. A negative sunIdx or floatingIdx
/// turns that part off in SetTheme.
/// </summary>
[System.Serializable]
public class BackgroundTheme {
	public int themeIdx;
	public int sunIdx;
	public int platformIdx;
	public int floatingIdx;
}

/// <summary>
/// A scrolling layer: the plain object moves, while its part materials show consecutive entries of
/// allTiles.
/// </summary>
public class TileBackground {
	[System.NonSerialized]
	public GameObject plain;
	[System.NonSerialized]
	public Material tile1;
	[System.NonSerialized]
	public Material tile2;
	[System.NonSerialized]
	public Material tile3;
	[System.NonSerialized]
	public Texture2D[] allTiles;
	[System.NonSerialized]
	public int curTile;
	
	public void SetTileImages(Texture2D[] allTiles) {
		this.allTiles = allTiles;
		UpdateTileImage(0);
		// Puts the layer back to x 0, so a new tile set starts unscrolled.
		plain.transform.localPosition = new Vector3(0, plain.transform.localPosition.y, plain.transform.localPosition.z);
	}
	
	public void Animate(float offset, float nextTileThreshold) {
		plain.transform.localPosition -= new Vector3(offset, 0, 0);
		// Past the threshold the layer jumps right by one threshold and each part takes the next
		// texture. A single large offset steps only once.
		if(plain.transform.localPosition.x < -nextTileThreshold) {
			plain.transform.localPosition += new Vector3(nextTileThreshold, 0, 0);
			int nextTile = (curTile + 1) % allTiles.Length;
			UpdateTileImage(nextTile);
		}
	}
	
	private void UpdateTileImage(int curTile) {
		this.curTile = curTile;
		
		tile1.mainTexture = allTiles[curTile];
		// Wraps around: with 5 tiles and curTile 4, the parts show tiles 4, 0 and 1.
		tile2.mainTexture = allTiles[(curTile + 1) % allTiles.Length];
		if(tile3 != null)
			tile3.mainTexture = allTiles[(curTile + 2) % allTiles.Length];
	}
	
	
}


public class AnimateTile {
	GameObject plain;
	int animType;	// 1: fly-in animation		2: zoom-in-n-out
	Vector2 speed;
	Rect bounds;
	Vector3 scaleRange;
	
	public void InitWithFlyAnim(GameObject prefab, Texture2D image, float scale, Rect bounds) {
		this.bounds = bounds;
		animType = 1;
		
		plain = (GameObject)MonoBehaviour.Instantiate(prefab);
		// Clouds are parented under the background manager object, so bounds and positions are in
		// its local space.
		plain.transform.parent = GameObject.Find("/Main Camera/Background Manager").transform;
		
		SetMainTexture(image);
		plain.transform.localScale = new Vector3(scale, 1, scale);
		// With bounds (-120,-80,240,160), the cloud starts at x 120 with y between 16-48 = -32 and
		// 16+48 = 64.
		plain.transform.localPosition = new Vector3(bounds.x + bounds.width, bounds.height * 0.1f + Random.Range(bounds.y, bounds.y+bounds.height) * 0.6f, plain.transform.localPosition.z);
		
		// Gives a horizontal step of -0.4 to -0.15 units per frame, so the cloud always moves
		// left.
		speed = new Vector2(-0.25f + Random.Range(-0.15f, 0.1f), 0);
	}
	
	public void InitWithZoomAnim(GameObject go, Texture2D image, Vector3 scaleRange) {
		this.scaleRange = scaleRange;
		animType = 2;
		plain = go;
		SetMainTexture(image);
		plain.transform.localScale = new Vector3(scaleRange.x, 1, scaleRange.x);
	}
	
	public void Animate() {
		if(animType == 1) {
			plain.transform.localPosition += new Vector3(speed.x, speed.y, 0);
		} else if(animType == 2) {
			// Pulse
			float scale = plain.transform.localScale.x + scaleRange.z;
			plain.transform.localScale = new Vector3(scale, 1, scale);
			// The step reverses at either end, so the scale bounces. For the sun it goes 13 to 16
			// and back in steps of 0.02.
			if(scale > scaleRange.y)
				scaleRange.z = -Mathf.Abs(scaleRange.z);
			else if(scale < scaleRange.x)
				scaleRange.z = Mathf.Abs(scaleRange.z);
			plain.transform.Rotate(Vector3.up * 0.2f);
		}
	}
	
	public bool IsOutOfBounds() {
		return !bounds.Contains(new Vector2(plain.transform.localPosition.x, plain.transform.localPosition.y));
	}
	
	public void SetMainTexture(Texture2D image) {
		if(plain != null) {
			
			// A null texture hides the renderer, which SetTheme uses for themes with no sun.
			if(image == null) {
				plain.GetComponent<Renderer>().enabled = false;
			} else {
				plain.GetComponent<Renderer>().enabled = true;
				plain.GetComponent<Renderer>().material.mainTexture = image;
			}
		}
	}
	
	public void Destroy() {
		if(plain != null) {
			MonoBehaviour.Destroy(plain);
		}
	}
	
	
}

public class BackgroundManager : MonoBehaviour
{
	public GameLogic gameLogic;
	public BackgroundTheme[] themes;
	public Texture2D[] texSun;
	
	
	public Texture2D[] texCloud;
	public GameObject cloudPrefab;
	
	public Material mtlPlatformSurface;
	public Material mtlPlatformBase;
	
	public GameObject[] floatingItemPrefab;
	public Vector3[] floatingItemPos;
	
	int curTheme;
	Material mtlSky;
	TileBackground mountain1, mountain2;
	
	ArrayList clouds;
	float newCloudDelay;
	
	AnimateTile sun;
	
	GameObject floatingItem;
	
	/// <summary>
	/// Forward distance at the last mountain scroll. AnimateMountain moves the layers only by the
	/// increase since then.
	/// </summary>
	float lastAdvanceDistance;
	
	public void Awake() {
		mtlSky = transform.Find("Sky").GetComponent<Renderer>().material;
		
		mountain1 = new TileBackground();
		mountain1.plain = transform.Find("Mountain 1").gameObject;
		mountain1.tile1 = mountain1.plain.transform.Find("Part 1").GetComponent<Renderer>().material;
		mountain1.tile2 = mountain1.plain.transform.Find("Part 2").GetComponent<Renderer>().material;
		mountain1.tile3 = mountain1.plain.transform.Find("Part 3").GetComponent<Renderer>().material;
		
		mountain2 = new TileBackground();
		mountain2.plain = transform.Find("Mountain 2").gameObject;
		mountain2.tile1 = mountain2.plain.transform.Find("Part 1").GetComponent<Renderer>().material;
		mountain2.tile2 = mountain2.plain.transform.Find("Part 2").GetComponent<Renderer>().material;
		mountain2.tile3 = mountain2.plain.transform.Find("Part 3").GetComponent<Renderer>().material;
	
		clouds = new ArrayList();
		newCloudDelay = 0;
		
		sun = new AnimateTile();
		// Runs before SetTheme while curTheme is still 0, so themes must not be empty and theme 0
		// needs a valid sunIdx.
		sun.InitWithZoomAnim(transform.Find("Sun").gameObject, texSun[themes[curTheme].sunIdx], new Vector3(13, 16, 0.02f));
		
		SetTheme(0);
	}
	
	public void Update() {
		UpdateClouds();
		sun.Animate();
	}
	
	public void SetTheme(int theme) {
		// Wraps the index, e.g. 4 with 3 themes selects theme 1.
		curTheme = theme % themes.Length;
	
		int theIdx = themes[curTheme].themeIdx;
		
		// Folders are numbered from 1, so themeIdx 0 loads Background/Theme1/sky and m1_01 to
		// m1_05.
		mtlSky.mainTexture = Resources.Load("Background/Theme" + (theIdx+1) + "/sky") as Texture2D;
		Texture2D[] m1 = new Texture2D[5];
		Texture2D[] m2 = new Texture2D[5];
		for (int i=0; i<5; i++) {
			m1[i] = Resources.Load("Background/Theme" + (theIdx+1) + "/m1_0" + (i+1)) as Texture2D;
			m2[i] = Resources.Load("Background/Theme" + (theIdx+1) + "/m2_0" + (i+1)) as Texture2D;
		}
		
		mountain1.SetTileImages(m1);
		mountain2.SetTileImages(m2);
		
		sun.SetMainTexture(themes[curTheme].sunIdx >= 0 ? texSun[themes[curTheme].sunIdx] : null);
		
		mtlPlatformBase.mainTexture = Resources.Load("Background/Platform Theme" + (themes[curTheme].platformIdx+1) + "/base") as Texture2D;
		mtlPlatformSurface.mainTexture = Resources.Load("Background/Platform Theme" + (themes[curTheme].platformIdx+1) + "/surface") as Texture2D;
		
		
		// The previous theme's prop is removed before the new one is created, if the new theme has
		// one.
		if(floatingItem != null)
			GameObject.Destroy(floatingItem);
		if(themes[curTheme].floatingIdx >= 0 && floatingItemPrefab[themes[curTheme].floatingIdx] != null) {
			floatingItem = (GameObject)MonoBehaviour.Instantiate(floatingItemPrefab[themes[curTheme].floatingIdx]);
			floatingItem.transform.parent = transform;
			floatingItem.transform.localPosition = floatingItemPos[themes[curTheme].floatingIdx];
		}
		
		// Pairs with SetTileImages resetting x, so the next AnimateMountain call measures from
		// zero.
		lastAdvanceDistance = 0;
	}
	
	public void SaveAnimation() {
		lastAdvanceDistance = 0;
	}
	public void AnimateMountain(float newAdvanceDistance) {
		if(newAdvanceDistance > lastAdvanceDistance) {
			float offset = newAdvanceDistance - lastAdvanceDistance;
			
			// The near layer moves 2 units and the far layer 1.2 units per unit of distance, e.g.
			// 10 units move them 20 and 12.
			mountain1.Animate(offset*2, 247.5f);
			mountain2.Animate(offset*1.2f, 495);
			
			lastAdvanceDistance = newAdvanceDistance;
		}
	}
	
	private void UpdateClouds() {
		float time = Time.time;
		
		// i advances only when nothing is removed, because RemoveAt shifts the next cloud into
		// slot i.
		for(int i=0; i<clouds.Count; ) {
			AnimateTile tmpCloud = clouds[i] as AnimateTile;
			// Moving before the bounds test matters: a new cloud starts at x 120, which
			// Rect.Contains counts as outside.
			tmpCloud.Animate();
			if(tmpCloud.IsOutOfBounds()) {
				tmpCloud.Destroy();
				clouds.RemoveAt(i);
			} else {
				i++;
			}
		}
		
		// newCloudDelay starts at 0, so the first cloud appears on the first Update. Later gaps
		// are 2.5 to 5.5 seconds.
		if(time > newCloudDelay) {
			AnimateTile cloud = new AnimateTile();
			cloud.InitWithFlyAnim(cloudPrefab, texCloud[Random.Range(0, texCloud.Length)], Random.Range(2f, 5f), new Rect(-120, -80, 240, 160));
			clouds.Add(cloud);
			newCloudDelay = time + 2.5f + Random.Range(0f, 3f);
		}
	}
}
