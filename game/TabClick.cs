/*
 * Shows this object when passed true; false leaves its active state unchanged.
 */
using UnityEngine;

public class TabClick : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }

    public void SetActivite(bool active)
    {
        if (active) 
        {
            gameObject.SetActive (active);
        }
    }
}
