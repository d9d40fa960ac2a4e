using UnityEngine;

public class LittleRedDot : MonoBehaviour {

    private const string redDotPath = "little_red_dot";
    // Use this for initialization
    void Start () {
        // Plays the red dot animation, loaded by its name, once at start.
        UIAnimationManager.StartAnimation(redDotPath, this.transform);
    }

    // Update is called once per frame
    void Update () {
	
	}


}
