/*
 * Builds the level's platforms procedurally ahead of the character. Once the character comes
 * within generationTriggerDistance of lastPlatformPos, Update adds either the next scripted danger
 * group or random platforms. When a tile ends within minRandomGenerationLength of the match end,
 * finalPlatform switches generation to a flat safe stretch past that end. Each platform is kept as
 * a PlatformInfo in allPlatforms, which the activation, renew-point and bridge methods read. Any
 * change sets platformUpdated, so the next Update recomputes the lowest active point and, if
 * enabled, adds bridge colliders. Start creates allPlatforms, which the generators and
 * FindSafeRenewPoint need.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlatformGenerator : MonoBehaviour {
	public GameLogic gameLogic;
	public GameLevelManager gameLevelManager;

	public LevelAttributes levelAttributes;
	public PlatformItemGenerator platformItemGenerator;
    public GameObject[] platformTypePrefabs;
	public GameObject platformContainerPrefabs;
	public GameObject coinPrefabs;

	/// <summary>
	/// Look-ahead: new platforms are generated once the character's x plus this reaches
	/// lastPlatformPos.x.
	/// </summary>
	[NonSerialized]
	public float generationTriggerDistance = 50;

	public Transform characterPosition;

	/// <summary>
	/// Serves both as the summed tile extent one random pass must add and as the distance before
	/// the match end at which finalPlatform is set.
	/// </summary>
	private float minRandomGenerationLength = 50;
	/// <summary>
	/// Caps one random platform's x extent for optional tiles; SetDifficulty overwrites it. With
	/// 6-unit tiles, 40 allows at most 7 tiles, because the 7th is drawn while the extent is 36
	/// &lt; 40.
	/// </summary>
	private float maxRandomContineousLength = 40;

	/// <summary>
	/// Difficulty parameters filled in by SetDifficulty and read by GenerateRandomPlatform.
	/// </summary>
	private PlatformType[] newPlatformCandidates;
	private Vector2 newPlatformPosOffset;
	private Vector2 newPlatformPosOffsetXVar = new Vector2 (0, 0);
	private Vector2 newPlatformPosOffsetYVar = new Vector2 (0, 0);
	private int newPlatformShortestLimit;
	private float newPlatformEmptyChance;
	private bool safeSlopeDownPlatform;

	private float dangerPlatformChance;
	private Vector2 dangerPlatformRepeatVar;
	/// <summary>
	/// Scripted danger tiles from PlatformPatternManager; dangerPlatformPatternIndex is the next
	/// entry to place, and a None-type entry ends each group.
	/// </summary>
	private List<DangerPlatformPattern> dangerPlatformPatternList;
	private int dangerPlatformGroupCount;
	private int dangerPlatformPatternIndex;

	/// <summary>
	/// Each tile advances 6 units in x, plus 2 up or down for slopes; a tile's recorded position is
	/// its end point.
	/// </summary>
	private Vector2 flatAdvanceOffset = new Vector2 (6, 0);
	private Vector2 slopeUpAdvanceOffset = new Vector2 (6, 2);
	private Vector2 slopeDownAdvanceOffset = new Vector2 (6, -2);

	private GameObject coinContainer;

	private List<PlatformInfo> allPlatforms;
	/// <summary>
	/// End point of the newest tile; the next platform is placed relative to it.
	/// </summary>
	private Vector2 lastPlatformPos;

	/// <summary>
	/// Lowest point among active platforms, refreshed in Update when platformUpdated is set;
	/// GetLowestPosY reports 5 units below it.
	/// </summary>
	private Vector2 platformLowestPos;
	private Vector2 platformLowestPosInOneGeneration;

	/// <summary>
	/// Starts true so the first Update computes the lowest point.
	/// </summary>
	private bool platformUpdated = true;

	/// <summary>
	/// x where the final safe stretch starts; stays +infinity unless the level has a target score.
	/// </summary>
	private float finalSafePlatformPos;
	/// <summary>
	/// Once set, Update builds only safe stretches.
	/// </summary>
	private bool finalPlatform;

	private bool connectPlatforms = false;

	public void OnDrawGizmos() {
		Gizmos.DrawIcon (platformLowestPos, "Skull And Crossbones Icon.tif");
	}

	void Awake() {
		// Located by name; Reset clears its children and danger coins are spawned into it.
		coinContainer = GameObject.Find ("Coins");
	}

    /// <summary>
    /// Patterns are loaded before Reset, whose ResetGeneratePlatforms builds the danger list from
    /// them.
    /// </summary>
    public void Start() {
		PlatformPatternManager.Load ();
		allPlatforms = new List<PlatformInfo>();

        newPlatformCandidates = new PlatformType[0];
        SetDifficulty (gameLevelManager.GetCurGameLevel ());

		Reset ();
    }

	public void Update () {
		// Nothing is generated while the game is idle or no character is assigned.
		if (gameLogic.status == Status.Idle || characterPosition == null) {
			return;
		}

		GameLevelInfo curLevelInfo = gameLevelManager.GetCurGameLevel ();

		float matchEndX = GetMatchEndX ();
		// Generation stops once the newest tile passes the match end.
		if (lastPlatformPos.x <= matchEndX) {
			platformLowestPosInOneGeneration = new Vector2 (0, float.PositiveInfinity);

			// The safe stretch is built without waiting for the character. In Survival it is 12
			// tiles (72 units), so further stretches follow until one passes the match end;
			// otherwise its length is computed to pass it.
			if (finalPlatform) {
				Vector2 newPlatformPos = lastPlatformPos + newPlatformPosOffset;
				newPlatformPos += new Vector2 (RandomRange (newPlatformPosOffsetXVar), RandomRange (newPlatformPosOffsetYVar));
				GenerateSafePlatform (newPlatformPos, curLevelInfo.difficulty == GameDifficulty.Survival ? 12 : -1);
				if (curLevelInfo.targetScore > 0) {
					finalSafePlatformPos = newPlatformPos.x;
				}

				platformUpdated = true;
			} else if (characterPosition.position.x + generationTriggerDistance > lastPlatformPos.x) {
				// A danger group is due when groups exist, entries remain and the run has reached
				// the next entry's generatePositionX; otherwise random platforms add at least
				// minRandomGenerationLength of tiles.
				bool generateDangerPatform = dangerPlatformGroupCount > 0 && dangerPlatformPatternList != null
					&& dangerPlatformPatternIndex < dangerPlatformPatternList.Count
					&& lastPlatformPos.x >= dangerPlatformPatternList [dangerPlatformPatternIndex].generatePositionX;

				if (generateDangerPatform) {
					GenerateDangerPlatform ();
					gameLogic.WarningPopup ();
				} else {
					GenerateRandomPlatform (minRandomGenerationLength);
				}
				platformUpdated = true;
			}
		}

		// Only active platforms count; with none active the previous lowest point is kept.
		if (platformUpdated) {
			Vector2 lowestPos = new Vector2 (0, float.PositiveInfinity);
			if (allPlatforms != null) {
				for (int i = 0; i < allPlatforms.Count; i++) {
					PlatformInfo platformInfo = allPlatforms [i];
					if (platformInfo.platform.activeSelf && platformInfo.lowestPos.y < lowestPos.y) {
						lowestPos = platformInfo.lowestPos;
					}
				}
				if (lowestPos.y < float.PositiveInfinity) {
					SetLowestPos (lowestPos);
				}
			}

			if (connectPlatforms) {
				ConnectPlatforms (characterPosition.position.x);
			}
			platformUpdated = false;
		}
	}

	/// <summary>
	/// The tier comes from the playing level index, not from info: each block of 24 levels is one
	/// tier, and the position in the block gives diffRatio from 0 to 1. Example: index 30 gives
	/// tier 1 and ratio 6/23 ≈ 0.26, so Lerp(6, 8) yields about 6.52. info supplies only
	/// info.level.
	/// </summary>
	public void SetDifficulty(GameLevelInfo info) {
		int level = LevelConfigManager.sPlayingLevelIndex;

		this.newPlatformCandidates = null;

		int maxLevelCountPerDifficulty = 24;
		GameDifficulty diff = (GameDifficulty)(level / maxLevelCountPerDifficulty);
		var diffRatio = (level % maxLevelCountPerDifficulty) / (maxLevelCountPerDifficulty - 1f);
		if (diff == GameDifficulty.Tutorial) {
			this.newPlatformCandidates = new PlatformType[3];
			this.newPlatformCandidates [0] = PlatformType.Flat;
			this.newPlatformCandidates [1] = PlatformType.SlopeUp;
			this.newPlatformCandidates [2] = PlatformType.SlopeDown;

            // The offset is the base step from the previous platform's end; the X and Y Var
            // vectors are (min, max) jitter ranges added on top through RandomRange.
            this.newPlatformPosOffset = new Vector2(Mathf.Lerp(6, 8, diffRatio), Mathf.Lerp(1, 2, diffRatio));
            this.newPlatformPosOffsetXVar = new Vector2(Mathf.Lerp(-1, -2, diffRatio), Mathf.Lerp(1, 3, diffRatio));
            this.newPlatformPosOffsetYVar = new Vector2(Mathf.Lerp(-1, -1, diffRatio), Mathf.Lerp(1, 2, diffRatio));
            // Guaranteed tiles per random platform: 3 in the first half of the levels, 2 after.
            this.newPlatformShortestLimit = info.level < GameConstants.KMaxLevel / 2 ? 3 : 2;
            this.newPlatformEmptyChance = Mathf.Lerp(0.2f, 0.5f, diffRatio);
            this.maxRandomContineousLength = Mathf.Lerp(40, 30, diffRatio);
			// Makes a platform that would end on a down slope get one flat or up tile.
			this.safeSlopeDownPlatform = true;

			this.dangerPlatformChance = (info.level == 0 ? 0f : 0.1f) + 0.25f * diffRatio;
			this.dangerPlatformRepeatVar = diffRatio < 0.6f ? new Vector2(3, 3) : new Vector2(2, 5);

		}
		else if(diff == GameDifficulty.Normal) {
			this.newPlatformCandidates = new PlatformType[3];
			this.newPlatformCandidates [0] = PlatformType.Flat;
			this.newPlatformCandidates [1] = PlatformType.SlopeUp;
			this.newPlatformCandidates [2] = PlatformType.SlopeDown;
            this.newPlatformPosOffset = new Vector2(Mathf.Lerp(6, 8, diffRatio), Mathf.Lerp(1, 0, diffRatio));
            this.newPlatformPosOffsetXVar = new Vector2(Mathf.Lerp(-2, -3, diffRatio), Mathf.Lerp(6, 9, diffRatio));
            this.newPlatformPosOffsetYVar = new Vector2(Mathf.Lerp(-2, -3, diffRatio), Mathf.Lerp(2, 3, diffRatio));
            this.newPlatformShortestLimit = 1;
            this.newPlatformEmptyChance = Mathf.Lerp(0.2f, 0.5f, diffRatio);
            this.maxRandomContineousLength = Mathf.Lerp(30, 20, diffRatio);
			this.safeSlopeDownPlatform = false;

			this.dangerPlatformChance = Mathf.Lerp(0.15f, 0.4f, diffRatio);
			this.dangerPlatformRepeatVar = new Vector2(3, 6);

		}
		else if(diff == GameDifficulty.Hard) {
			this.newPlatformCandidates = new PlatformType[3];
			this.newPlatformCandidates [0] = PlatformType.Flat;
			this.newPlatformCandidates [1] = PlatformType.SlopeUp;
			this.newPlatformCandidates [2] = PlatformType.SlopeDown;
            this.newPlatformPosOffset = new Vector2(Mathf.Lerp(8, 11, diffRatio), 0);
            this.newPlatformPosOffsetXVar = new Vector2(-2, Mathf.Lerp(6, 10, diffRatio));
            this.newPlatformPosOffsetYVar = new Vector2(Mathf.Lerp(-3, -4, diffRatio), Mathf.Lerp(3, 4, diffRatio));
            this.newPlatformShortestLimit = 1;
            this.newPlatformEmptyChance = Mathf.Lerp(0.2f, 0.5f, diffRatio);
            this.maxRandomContineousLength = Mathf.Lerp(30, 20, diffRatio);
            this.safeSlopeDownPlatform = false;

			this.dangerPlatformChance = Mathf.Lerp(0.15f, 0.4f, diffRatio);
			this.dangerPlatformRepeatVar = new Vector2(3, 6);
		}
	}

	/// <summary>
	/// Destroys every platform, its generator-level bridge and all coins, then restarts from
	/// gameLogic.platformStartPoint with a fresh danger list. Destroy takes effect at frame end,
	/// but the list is cleared at once.
	/// </summary>
	public void Reset() {
		if (allPlatforms != null) {
			for (int i = 0; i < allPlatforms.Count; i++) {
				PlatformInfo info = allPlatforms [i];
				if (info.bridge != null) {
					GameObject.Destroy (info.bridge);
					info.bridge = null;
				}
				GameObject.Destroy (info.platform);
				info.subbridges = null;
			}
			allPlatforms.Clear ();

			SceneUtil.RemoveChildren (coinContainer.transform);
		}
		platformUpdated = true;

		lastPlatformPos = gameLogic.platformStartPoint;
		finalPlatform = false;
		connectPlatforms = false;
		SetLowestPos (gameLogic.platformStartPoint);

		finalSafePlatformPos = float.PositiveInfinity;

		ResetGeneratePlatforms ();
	}

	/// <summary>
	/// Hides all platforms and drops their bridges but keeps them listed, so ActivatePlatforms can
	/// show them again; lastPlatformPos is kept, so generation continues where it stopped.
	/// </summary>
	public void Renew() {
		if (allPlatforms != null) {
			for (int i = 0; i < allPlatforms.Count; i++) {
				PlatformInfo info = allPlatforms [i];
				if (info.platform.activeSelf) {
					info.platform.SetActive (false);
				}
				info.DestroyBridges ();
			}
		}
		platformUpdated = true;

		connectPlatforms = false;
		SetLowestPos (gameLogic.platformStartPoint);
	}

	/// <summary>
	/// Throws when the manager yields no danger groups, so every level has at least one.
	/// </summary>
	void ResetGeneratePlatforms() {
		int curLevel = LevelConfigManager.sPlayingLevelIndex;

		this.dangerPlatformPatternIndex = 0;
		this.dangerPlatformPatternList = PlatformPatternManager.GenerateRandomDangerPlatform (curLevel, out this.dangerPlatformGroupCount);
		if (dangerPlatformGroupCount <= 0) {
			throw new Exception ("Cannot GenerateRandomDangerPlatform");
		}

		Debug.Log (PlatformPatternManager.sGeneratedPlatfomrsInfo);
	}

	/// <summary>
	/// Shows hidden platforms whose start-to-end box meets bounds. A danger platform ending at or
	/// ahead of the character raises the warning again when shown.
	/// </summary>
	public void ActivatePlatforms (Rect bounds, Vector3 characterPosition) {
		if (allPlatforms != null) {
			for (int i = 0; i < allPlatforms.Count; i++) {
				PlatformInfo info = allPlatforms [i];

				Rect platformBounds = new Rect (Mathf.Min (info.startPos.x, info.endPos.x), Mathf.Min (info.startPos.y, info.endPos.y),
					Mathf.Abs (info.endPos.x - info.startPos.x), Mathf.Abs (info.endPos.y - info.startPos.y));
				if (!info.platform.activeSelf && Utils.IsRectIntersect (platformBounds, bounds)) {
					info.platform.SetActive (true);
					if (info.dangerType > 0 && info.endPos.x >= characterPosition.x) {
						gameLogic.WarningPopup ();
					}
					platformUpdated = true;
				}
			}
		}
	}

	/// <summary>
	/// Uses the same start-to-end box as ActivatePlatforms; only active platforms are hidden here.
	/// </summary>
	public void DeactivatePlatforms (Rect bounds) {
		if (allPlatforms != null) {
			for (int i = 0; i < allPlatforms.Count; i++) {
				PlatformInfo info = allPlatforms [i];

				Rect platformBounds = new Rect (Mathf.Min (info.startPos.x, info.endPos.x), Mathf.Min (info.startPos.y, info.endPos.y),
					Mathf.Abs (info.endPos.x - info.startPos.x), Mathf.Abs (info.endPos.y - info.startPos.y));
				if (info.platform.activeSelf && !Utils.IsRectIntersect (platformBounds, bounds)) {
					info.platform.SetActive (false);
					info.DestroyBridges ();
					platformUpdated = true;
				}
			}
		}
	}

	public float GetLowestPosY () {
		return platformLowestPos.y - 5;
	}

	public float GetFinalSafePos() {
		return finalSafePlatformPos;
	}

	public void OnSurvivalLevelUp() {
	}

	/// <summary>
	/// Searches newest to oldest for a non-danger platform with at least two tiles that starts at
	/// least 1 unit behind from, and returns a point 1 unit below the middle of its first tile.
	/// Example: start (100, 5) with a flat first tile ending at (106, 5) gives (103, 4). (-1, -1)
	/// means none was found.
	/// </summary>
	public Vector2 FindSafeRenewPoint(Vector2 from) {
		from -= new Vector2 (1, 0);
		PlatformInfo platformInfo = null;
		for (int i = allPlatforms.Count - 1; i >= 0; i--) {
			PlatformInfo info = allPlatforms [i];
			if (info.startPos.x <= from.x
				&& info.dangerType == 0
				&& info.tiles.Count >= 2) {
				platformInfo = info;
				break;
			}
		}

		if (platformInfo != null) {
			PlatformTileInfo firstTile = platformInfo.tiles [0];
			return ((Vector2)platformInfo.startPos + firstTile.pos) / 2 - new Vector2 (0, 1);
		} else {
			return new Vector2 (-1, -1);
		}
	}

	/// <summary>
	/// Enabling bridges platforms at once from the character's x; disabling reaches only active
	/// platforms.
	/// </summary>
	public void EnableConnectingPlatforms (bool enable) {
		this.connectPlatforms = enable;
		if (this.connectPlatforms) {
			this.ConnectPlatforms (this.characterPosition.position.x);
		} else if (this.allPlatforms != null) {
			for (int i = 0; i < this.allPlatforms.Count; i++) {
				PlatformInfo info = allPlatforms [i];
				if (info.platform.activeSelf) {
					info.DestroyBridges ();
				}
			}
		}
	}

	void SetLowestPos(Vector2 pos) {
		platformLowestPos = pos;
	}

	/// <summary>
	/// None ends a random platform before its first tile.
	/// </summary>
	PlatformType RandomPlatformType () {
		if (newPlatformCandidates == null || newPlatformCandidates.Length <= 0) {
			return PlatformType.None;
		} else {
			return newPlatformCandidates [UnityEngine.Random.Range (0, newPlatformCandidates.Length)];
		}
	}

	Vector2 GetPlatformTileAdvance (PlatformType type) {
		switch (type) {
		case PlatformType.Flat:
			return this.flatAdvanceOffset;
		case PlatformType.SlopeDown:
			return this.slopeDownAdvanceOffset;
		case PlatformType.SlopeUp:
			return this.slopeUpAdvanceOffset;
		default:
			return Vector2.zero;
		}
	}

	/// <summary>
	/// Places one platform after a jittered gap from lastPlatformPos, then recurses with the
	/// remaining length until tile extents add up to minLength or the final platform is reached.
	/// Example: minLength 50 and a first platform of 3 tiles (18 units) leave 32 for the next call.
	/// </summary>
	void GenerateRandomPlatform (float minLength) {
		GameLevelInfo curLevelInfo = this.gameLevelManager.GetCurGameLevel ();


		var platformInfo = new PlatformInfo ();

		Vector2 newPos = lastPlatformPos + newPlatformPosOffset;
		newPos += new Vector2 (RandomRange(newPlatformPosOffsetXVar), RandomRange(newPlatformPosOffsetYVar));
		GameObject platformContainerGo = GameObject.Instantiate (platformContainerPrefabs, this.transform);
		platformContainerGo.name = "Platform " + (allPlatforms.Count + 1);
		platformContainerGo.transform.localPosition = newPos;

		float finalMatchEnd = GetMatchEndX ();
		Vector2 platformLowestPos = newPos;

		Vector2 posAdvance = new Vector2 (0, 0);
		// Tiles placed without the empty-chance roll; at least one.
		float shortLength = Mathf.Max (1, this.newPlatformShortestLimit);
		float forcedTilesLeft = -1;
		PlatformType type = RandomPlatformType ();
		PlatformType lastType = PlatformType.None;
		// Stops when no type is chosen, or when a forced follow-up tile (forcedTilesLeft 1
		// counted down to 0) has been placed.
		while (type != PlatformType.None && forcedTilesLeft != 0) {
			// Tiles sit at their end points relative to the container, matching the end positions
			// recorded in tile info.
			GameObject go = GameObject.Instantiate (platformTypePrefabs [(int)type], platformContainerGo.transform);
			posAdvance += GetPlatformTileAdvance (type);
			go.transform.localPosition = posAdvance;

            lastPlatformPos = newPos + posAdvance;
			platformInfo.AddTileInfo (type, this.lastPlatformPos);
			if (lastPlatformPos.y < platformLowestPos.y) {
				platformLowestPos = lastPlatformPos;
			}
			// Once a tile ends within minRandomGenerationLength of the match end, no further
			// random tiles or platforms follow.
			if (!finalPlatform && lastPlatformPos.x + minRandomGenerationLength >= finalMatchEnd) {
				finalPlatform = true;
			}

			shortLength -= 1;
			lastType = type;
			if (forcedTilesLeft < 0) {
				type = PlatformType.None;
				if (!finalPlatform) {
					// After the guaranteed tiles, each extra tile needs a roll at or above
					// newPlatformEmptyChance and an extent under maxRandomContineousLength; with
					// chance 0.2 each extra tile comes with probability 0.8.
					if (shortLength > 0) {
						type = RandomPlatformType ();
					} else {
						if (UnityEngine.Random.value >= this.newPlatformEmptyChance && posAdvance.x < this.maxRandomContineousLength) {
							type = RandomPlatformType ();
						}
					}
				}
			}
			else {
				forcedTilesLeft -= 1;
			}

			// The added tile sets forcedTilesLeft to 1; after it is placed the count reaches 0 and
			// the loop ends.
			if (type == PlatformType.None && safeSlopeDownPlatform && lastType == PlatformType.SlopeDown) {
				type = UnityEngine.Random.value < 0.5f ? PlatformType.Flat : PlatformType.SlopeUp;
				forcedTilesLeft = 1;
			}
		}

		platformInfo.platform = platformContainerGo;
		platformInfo.startPos = newPos;
		platformInfo.endPos = this.lastPlatformPos;
		platformInfo.lowestPos = platformLowestPos;
		allPlatforms.Add (platformInfo);
		if (platformLowestPos.y < platformLowestPosInOneGeneration.y) {
			platformLowestPosInOneGeneration = platformLowestPos;
		}

		if (platformItemGenerator != null) {
			platformItemGenerator.OnPlatformGenerated (platformInfo, curLevelInfo.targetScore);
		}

		// Only tile extent counts toward minLength; gaps between platforms do not.
		float remainLength = minLength - posAdvance.x;
		if (!finalPlatform && remainLength > 0) {
			GenerateRandomPlatform (remainLength);
		}
	}

	float RandomRange(Vector2 v) {
		return UnityEngine.Random.Range (v.x, v.y);
	}

	/// <summary>
	/// Builds one platform from consecutive pattern entries, stopping at a None entry (consumed,
	/// ending the group) or at the final platform. Each entry's offset is the step from the
	/// previous tile end to this tile end, the first measured from lastPlatformPos. The platform is
	/// marked dangerType 1.
	/// </summary>
	void GenerateDangerPlatform () {
		GameLevelInfo curLevelInfo = this.gameLevelManager.GetCurGameLevel ();

		var platformInfo = new PlatformInfo ();


		Vector2 pattenPos = lastPlatformPos;
		Vector2 newPos = lastPlatformPos;

		GameObject platformContainerGo = GameObject.Instantiate (platformContainerPrefabs);
		platformContainerGo.name = "Platform " + (allPlatforms.Count + 1) + " (Danger)";
		platformContainerGo.transform.parent = this.transform;
		platformContainerGo.transform.localPosition = newPos;

		float finalMatchEnd = GetMatchEndX ();
		Vector2 platformLowestPos = newPos;

		Vector2 posAdvance = new Vector2 (0, 0);
		bool firstTile = true;
		while (this.dangerPlatformPatternIndex < this.dangerPlatformPatternList.Count && !finalPlatform) {
			DangerPlatformPattern pattern = dangerPlatformPatternList [this.dangerPlatformPatternIndex];
			if (pattern.type == PlatformType.None)	{
				dangerPlatformPatternIndex += 1;
				break;
			}
			// Moves the container so its origin is the first tile's start. Example:
			// lastPlatformPos (100, 0) and a flat first entry with offset (10, 0) put the origin
			// at (104, 0) and the tile end at (110, 0).
			if (firstTile) {
				firstTile = false;
				newPos += pattern.offset - GetPlatformTileAdvance (pattern.type);
				pattenPos = newPos;
				platformContainerGo.transform.localPosition = newPos;

				// Primes posAdvance so that adding the offset below yields this tile's own
				// advance.
				posAdvance = GetPlatformTileAdvance (pattern.type) - pattern.offset;
			}
			posAdvance += pattern.offset;

			GameObject go = GameObject.Instantiate (platformTypePrefabs [(int)pattern.type], platformContainerGo.transform);
			go.transform.localPosition = posAdvance;

            lastPlatformPos = newPos + posAdvance;
			platformInfo.AddTileInfo (pattern.type, this.lastPlatformPos);
			if (lastPlatformPos.y < platformLowestPos.y) {
				platformLowestPos = lastPlatformPos;
			}
			// Breaking here keeps this tile but skips its coins and leaves the index on this
			// entry.
			if (!finalPlatform && lastPlatformPos.x + minRandomGenerationLength >= finalMatchEnd) {
				finalPlatform = true;
				break;
			}

			if (pattern.coins != null) {
				for (var i = 0; i < pattern.coins.Length; i++) {
					var newCoin = GameObject.Instantiate (coinPrefabs, this.coinContainer.transform);
					// Coins get the game logic so pickups are reported.
					newCoin.transform.GetChild (0).GetComponent<Coin> ().gameLogic = this.gameLogic;
					// Coin offsets are relative to the container origin, not to the tile.
					newCoin.transform.localPosition = pattenPos + pattern.coins [i];
				}
			}
			this.dangerPlatformPatternIndex += 1;
		}

		platformInfo.platform = platformContainerGo;
		platformInfo.startPos = newPos;
		platformInfo.endPos = this.lastPlatformPos;
		platformInfo.lowestPos = platformLowestPos;
		platformInfo.dangerType = 1;
		allPlatforms.Add (platformInfo);
		if (platformLowestPos.y < platformLowestPosInOneGeneration.y) {
			platformLowestPosInOneGeneration = platformLowestPos;
		}

		if (platformItemGenerator != null) {
			platformItemGenerator.OnPlatformGenerated (platformInfo, curLevelInfo.targetScore);
		}
	}

	/// <summary>
	/// The match end is the target score, or the checkpoint when there is no target, counted from
	/// the match start x. Example: target 500 and start x 10 give 510.
	/// </summary>
	float GetMatchEndX () {
		GameLevelInfo curLevelInfo = this.gameLevelManager.GetCurGameLevel ();
		float matchEndX = 0;
		if (curLevelInfo.targetScore > 0) {
			matchEndX = curLevelInfo.targetScore + this.gameLogic.matchStartPoint.x;
		} else {
			matchEndX = curLevelInfo.checkPoint + this.gameLogic.matchStartPoint.x;
		}
		return matchEndX;
	}

	/// <summary>
	/// Builds a straight run of flat tiles from newPos. With tileCount ≤ 0 it covers the distance
	/// to the match end plus 4 tiles, truncated: end 510 and newPos.x 470 give (int)(40/6 + 4) = 10
	/// tiles, ending at 530. Outside Survival it places the MatchEnd item at the match end on the
	/// stretch's height. The item generator is not called here.
	/// </summary>
	void GenerateSafePlatform (Vector2 newPos, int tileCount) {
		GameLevelInfo curLevelInfo = this.gameLevelManager.GetCurGameLevel ();


		var platformInfo = new PlatformInfo ();
		Vector2 pattenPos = newPos;

		GameObject platformContainerGo = GameObject.Instantiate (platformContainerPrefabs);
		platformContainerGo.name = "Platform " + (allPlatforms.Count + 1) + " (Safe)";
		platformContainerGo.transform.parent = this.transform;
		platformContainerGo.transform.localPosition = new Vector3 (newPos.x, newPos.y, 0);

		Vector2 platformLowestPos = newPos;

		float finalMatchEnd = GetMatchEndX ();

		int tileCounter = tileCount <= 0 ? (int)((finalMatchEnd - newPos.x) / flatAdvanceOffset.x + 4) : tileCount;
		Vector2 posAdvance = new Vector2 (0, 0);
		for (int i = 0; i < tileCounter; i++) {
			PlatformType type = PlatformType.Flat;
			GameObject go = GameObject.Instantiate (platformTypePrefabs [(int)type]);
			go.transform.parent = platformContainerGo.transform;
			posAdvance += GetPlatformTileAdvance (type);
			go.transform.localPosition = posAdvance;

			lastPlatformPos = newPos + posAdvance;
			platformInfo.AddTileInfo (type, this.lastPlatformPos);
		}

		if (curLevelInfo.difficulty != GameDifficulty.Survival) {
			gameLogic.AddGameItem (GameItem.MatchEnd, new Vector2 (finalMatchEnd, newPos.y + posAdvance.y));
		}

		platformInfo.platform = platformContainerGo;
		platformInfo.startPos = newPos;
		platformInfo.endPos = this.lastPlatformPos;
		platformInfo.lowestPos = platformLowestPos;
		allPlatforms.Add (platformInfo);
		if (platformLowestPos.y < platformLowestPosInOneGeneration.y) {
			platformLowestPosInOneGeneration = platformLowestPos;
		}
	}

	/// <summary>
	/// Bridges each active, unbridged platform that starts at or ahead of fromPos, and every danger
	/// platform, from the previous listed platform's end (or the start point for the first) to its
	/// start. Danger platforms also get sub-bridges from each tile's end to the next tile's start,
	/// covering gaps left by pattern offsets.
	/// </summary>
	void ConnectPlatforms (float fromPos) {
		for (int i = 0; i < allPlatforms.Count; i++) {
			PlatformInfo info = allPlatforms [i];

			if (info.platform.activeSelf && info.bridge == null && info.subbridges == null) {
				if (info.startPos.x >= fromPos || info.dangerType > 0) {
					Vector2 from = this.gameLogic.platformStartPoint;
					if (i > 0) {
						from = this.allPlatforms [i-1].endPos;
					}
					Vector2 to = info.startPos;
					info.bridge = CreateBridge (from, to, info.platform.name, this.transform);

					if (info.dangerType > 0) {
						if (info.subbridges == null) {
							info.subbridges = new List<GameObject> ();
						}
						for (int j = 1; j < info.tiles.Count; j++) {
							PlatformTileInfo fromTile = info.tiles [j - 1];
							PlatformTileInfo toTile = info.tiles [j];
							from = fromTile.pos;
							// Subtracting the tile's advance turns its end point into its start
							// point.
							to = toTile.pos - GetPlatformTileAdvance (toTile.type);
							info.subbridges.Add (CreateBridge (from, to, "Tile " + j, info.platform.transform));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Ends closer than 0.001 return null; a non-danger platform then keeps bridge and subbridges
	/// null, so later passes try again. Otherwise the box spans the ends: (0, 0) to (6, 2) gives
	/// length about 6.32 and a signed angle of about 18.4 degrees.
	/// </summary>
	GameObject CreateBridge (Vector2 from, Vector2 to, string prefix, Transform parent) {
		bool showCapsule = false;

		float distance = Vector2.Distance (from, to);
		if (distance < 0.001f) {
			return null;
		}

		Vector2 delta = to - from;
		float angle = Vector2.Angle (Vector2.right, delta) * (delta.y >= 0 ? 1 : -1);

		GameObject bridgeGo = null;
		// The cube primitive is visible and already carries a BoxCollider; the default is a bare
		// object with only a collider.
		if (showCapsule) {
			bridgeGo = GameObject.CreatePrimitive (PrimitiveType.Cube);
		} else {
			bridgeGo = new GameObject ();
			bridgeGo.AddComponent<BoxCollider> ();
		}
		BoxCollider boxCollider = bridgeGo.GetComponent<BoxCollider> ();

		Vector3 localScale = new Vector3 (distance, 2, 6);

		bridgeGo.name = prefix + "(bridge)";
		bridgeGo.transform.parent = parent;
		boxCollider.isTrigger = false;
		boxCollider.size = Vector3.one;
		boxCollider.center = Vector3.zero;

		bridgeGo.transform.localEulerAngles = Vector3.zero;
		Vector3 localPosition = (Vector3)(from + to) / 2;
		// Lowered by half the height so the box's top runs along the line between the ends.
		localPosition.y -= localScale.y / 2;
		// Positions are in generator space; subtracting the parent's local position converts them
		// for sub-bridges parented to a platform container.
		bridgeGo.transform.localPosition = localPosition - parent.localPosition;
		bridgeGo.transform.localScale = localScale;
		bridgeGo.transform.Rotate (new Vector3 (0, 0, angle));
		return bridgeGo;
	}
}
