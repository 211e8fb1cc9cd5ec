using UnityEngine;

public class StoryJankScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKey(KeyCode.Space) || Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.Joystick1Button0))
        {
            Application.LoadLevel("Instruction");
        }
    }
}
