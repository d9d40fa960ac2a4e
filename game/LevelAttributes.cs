using UnityEngine;

/// <summary>
/// Keeps the in-match view rectangle around the character: platforms that touch it are active,
/// the others hidden.
/// </summary>
public class LevelAttributes : MonoBehaviour {
	public PlatformGenerator platformGenerator;
	// Relative to the character; it reaches past where danger patterns are generated, so their
	// warning is not shown a second time on the way.
	public Rect inMatchBoundary = new Rect (-40, -50, 160, 100);
	// Without force, the platforms are updated only after the character moved this far.
	public float updateDistance = 5;

	private bool mUpdated;
	private Vector3 mUpdatedPos;

	public void SetDifficulty (GameLevelInfo info) {
		// The view rectangle is the same at every difficulty.
	}

	public void Reset () {
		mUpdated = false;
	}

	public void UpdateInMatchBoundary (Vector3 pos, bool force) {
		if (!force && mUpdated && Vector3.Distance (pos, mUpdatedPos) < updateDistance) {
			return;
		}
		mUpdated = true;
		mUpdatedPos = pos;
		Rect bounds = new Rect (pos.x + inMatchBoundary.x, pos.y + inMatchBoundary.y, inMatchBoundary.width, inMatchBoundary.height);
		platformGenerator.DeactivatePlatforms (bounds);
		platformGenerator.ActivatePlatforms (bounds, pos);
	}
}
