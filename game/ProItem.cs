using UnityEngine;
/// <summary>
/// Component with no behaviour; Start and Update are empty.
/// </summary>
public class ProItem : MonoBehaviour
{
		void Start ()
		{
		}

		// Update is called once per frame
		void Update ()
		{
		}

}
