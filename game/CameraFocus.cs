/*
 * On Awake, points the sibling CameraScrolling at the first target and sends SetControllable to
 * every target, true only for the first. targets needs at least one entry.
 */
using UnityEngine;


public class CameraFocus : MonoBehaviour
{
    private CameraScrolling cameraScrolling;
    
    private float selected;

    public Transform[] targets;
    public string[] targetButtonNames;
    
    private void Awake()
    {
        cameraScrolling = GetComponent<CameraScrolling>();
        
        cameraScrolling.SetTarget(targets[0], true);
        for(int i=0; i<targets.Length; ++i)
	        targets[i].gameObject.SendMessage("SetControllable", i==0, SendMessageOptions.DontRequireReceiver);
    }
}
