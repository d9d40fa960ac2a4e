/*
 * Sets up a free chest panel in Awake: it hides the time layout and tips and shows the info text.
 */
using UnityEngine;

public class ChestFree : MonoBehaviour {
    public GameObject timeLayout;
    public GameObject timeText;
    public GameObject infoText;
    public GameObject tips;

    private bool canOpen;

    void Awake () {
        UpdateStatus();
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

    private void UpdateStatus() {
        timeLayout.SetActive(false);
        infoText.SetActive(true);
        tips.SetActive(false);
    }
}
