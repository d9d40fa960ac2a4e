using UnityEngine;

/// <summary>
/// Shows one state of an image: the child named like the state is active, the others inactive.
/// </summary>
public class ImageState : MonoBehaviour
{
    public string state
    {
        set
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                child.SetActive(child.name == value);
            }
        }
    }
}
