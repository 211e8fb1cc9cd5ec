using UnityEngine;

public class creditsJank : MonoBehaviour
{
	void Start()
    {
		
	}
	
	// Update is called once per frame
	void Update()
    {
		if(Input.GetKey(KeyCode.Space) || Input.GetMouseButtonDown(0))
        {
            Application.LoadLevel("StartMenu");
        }
	}
}
