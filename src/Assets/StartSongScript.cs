using UnityEngine;

public class StartSongScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
        // This object shall self-destruct as the music is no longer needed

        if (Application.loadedLevelName != "StartMenu" && Application.loadedLevelName != "Story" && Application.loadedLevelName != "Credits" && Application.loadedLevelName != "GameOver")
        {
            Destroy(gameObject);
        }
    }
}
