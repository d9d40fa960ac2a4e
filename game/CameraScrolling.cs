using UnityEngine;

/// <summary>
/// Follows the target from distance units back on z, eased by springiness. The target's
/// CameraTargetAttributes raise the view, pull it back and make it look ahead.
/// </summary>
public class CameraScrolling : MonoBehaviour
{
    public float distance = 15.0f;

    public float springiness = 4.0f;

    private Transform target;

    public void SetTarget(Transform newTarget, bool snap)
    {
        target = newTarget;
        if (snap)
        {
            transform.position = GetGoalPosition();
        }
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            transform.position = Vector3.Lerp(transform.position, GetGoalPosition(), Time.deltaTime * springiness);
        }
    }

    private Vector3 GetGoalPosition()
    {
        CameraTargetAttributes attributes = target.GetComponent<CameraTargetAttributes>();
        PlatformerController controller = target.GetComponent<PlatformerController>();
        Vector3 velocity = controller != null ? controller.GetVelocity() : Vector3.zero;
        // The look-ahead by velocity is limited per axis; the fixed lookAheadDistance is added on
        // top, in the running direction.
        float aheadX = Mathf.Clamp(velocity.x * attributes.velocityLookAhead, -attributes.maxLookAhead.x, attributes.maxLookAhead.x);
        float aheadY = Mathf.Clamp(velocity.y * attributes.velocityLookAhead, -attributes.maxLookAhead.y, attributes.maxLookAhead.y);
        return target.position + new Vector3(aheadX + attributes.lookAheadDistance, aheadY + attributes.heightOffset, -distance * attributes.distanceModifier);
    }
}
