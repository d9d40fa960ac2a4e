/*
 * Each frame, turns this object to match the assigned camera's forward and up, then adds
 * rotationOffset. Without a camera it is left as it is.
 */
using UnityEngine;

// Facing the camera
public class CameraFacingBillboard : MonoBehaviour
{
    public Camera m_Camera;
	public Vector3 rotationOffset;

    void Update()
    {
    	if(m_Camera) {
        	transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward , m_Camera.transform.rotation * Vector3.up );
        	transform.rotation = transform.rotation * Quaternion.Euler(rotationOffset);
        }
    }
}
