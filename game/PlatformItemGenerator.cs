using UnityEngine;

/// <summary>
/// Puts the items bought for a run on the course: the quest dialog's rocket becomes a Booster on
/// the middle tile of the first generated platform.
/// </summary>
public class PlatformItemGenerator : MonoBehaviour {
	public GameLogic gameLogic;
	public GameObject boosterPrefab;

	private GameLevelInfo mLevelInfo;
	private bool mRocketPending;
	private PlatformInfo mRocketPlatform;
	private GameObject mRocket;

	public void SetDifficulty (GameLevelInfo info) {
		mLevelInfo = info;
	}

	/// <summary>
	/// On a retry the course is kept, so the rocket bought again goes straight onto the platform
	/// chosen before.
	/// </summary>
	public void Renew () {
		mRocketPending = mLevelInfo.addRocket > 0;
		PlaceRocket ();
	}

	public void OnPlatformGenerated (PlatformInfo info, int targetScore) {
		if (mRocketPlatform == null && info.tiles.Count > 0) {
			mRocketPlatform = info;
			PlaceRocket ();
		}
	}

	/// <summary>
	/// A retry keeps the course; the rocket left from the last run goes, as its purchase is spent.
	/// </summary>
	public void Clear () {
		mRocketPending = false;
		if (mRocket != null) {
			Destroy (mRocket);
		}
	}

	public void Reset () {
		Clear ();
		mRocketPlatform = null;
	}

	void PlaceRocket () {
		if (!mRocketPending || mRocketPlatform == null) {
			return;
		}
		mRocketPending = false;
		Transform parent = mRocketPlatform.platform.transform;
		PlatformTileInfo tile = mRocketPlatform.tiles [mRocketPlatform.tiles.Count / 2];
		mRocket = Instantiate (boosterPrefab, parent);
		// Tile positions are in generator space, like the container's local position.
		mRocket.transform.localPosition = (Vector3)tile.pos - parent.localPosition;
		PlatformItemInfo item = mRocket.GetComponent<PlatformItemInfo> ();
		item.type = PlatformItemType.Booster;
		item.gameLogic = gameLogic;
	}
}
