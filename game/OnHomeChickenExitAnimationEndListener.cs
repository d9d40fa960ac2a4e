/*
 * Forwards an animation event to the Home component on "/Main".
 */
using UnityEngine;

public class OnHomeChickenExitAnimationEndListener : MonoBehaviour {
    
	public void OnHomeChickenExitAnimationEnd ()
    {
        GameObject.Find("/Main").GetComponent<Home>().OnHomeChickenExitAnimationEnd();
    }
    
}
