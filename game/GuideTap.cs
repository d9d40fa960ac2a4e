/*
 * Starts the optional m_Animation on this object's transform once, in Start.
 */
using UnityEngine;

public class GuideTap : MonoBehaviour
{

    public TextAsset m_Animation;

    void Start()
    {
        if (m_Animation != null)
        {
            UIAnimationManager.StartAnimation(m_Animation, transform);
        }
    }

    void Update()
    {

    }
}
