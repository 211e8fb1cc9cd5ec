/*
 * Keeps an active flag that Activated raises for timerReset frames, and destroys Bear-named
 * objects entering its trigger.
 */
using UnityEngine;

public class Interactable : MonoBehaviour {

    public bool active;

    public int timerCounter;
    public int timerReset = 100;
	// Use this for initialization
	void Start () {
        active = false;
    }

    public void Activated()
    {
        active = true;
        timerCounter = timerReset;
    }

    // Update is called once per frame
    void Update () {
        // Counts down once per frame, so with timerReset 100 the flag clears on the 100th Update.
        if (timerCounter > 0)
        {
            timerCounter--;
            if (timerCounter == 0)
            {
                active = false;
            }
        }

	}

    void OnTriggerEnter(Collider other)
    {
        if (other.name.Contains("Bear"))
        {
            Destroy(other.gameObject);
        }
    }
}
