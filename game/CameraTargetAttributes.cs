/*
 * Holds per-target camera settings as public fields, with no behaviour of its own.
 */
using UnityEngine;


public class CameraTargetAttributes : MonoBehaviour
{
    public float heightOffset = 3.0f;
    
    public float distanceModifier = 1.0f;
    
    public float lookAheadDistance = 2.0f;
    
    public float velocityLookAhead = 0.3F;
    public Vector2 maxLookAhead = new Vector2(15,0);
    
        
    public bool fastMoveBlur = false;
}
