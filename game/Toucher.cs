using UnityEngine;

/// <summary>
/// Picks objects of the 3D scene by tapping: a tap is a press and a release on the same collider.
/// </summary>
public class Toucher
{
    private Camera mCamera;
    private GameObject mPressed;

    public Toucher(Camera camera)
    {
        mCamera = camera;
    }

    /// <summary>
    /// The tapped object on the frame the tap ends, null on every other frame.
    /// </summary>
    public GameObject PickupObject()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mPressed = Pick();
        }
        else if (Input.GetMouseButtonUp(0) && mPressed != null)
        {
            GameObject picked = Pick() == mPressed ? mPressed : null;
            mPressed = null;
            return picked;
        }
        return null;
    }

    /// <summary>
    /// Drops the tap under way.
    /// </summary>
    public void Cancel()
    {
        mPressed = null;
    }

    private GameObject Pick()
    {
        RaycastHit hit;
        if (Physics.Raycast(mCamera.ScreenPointToRay(Input.mousePosition), out hit))
        {
            return hit.collider.gameObject;
        }
        return null;
    }
}
