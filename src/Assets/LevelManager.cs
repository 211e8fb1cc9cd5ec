/*
 * Builds each scene's menu buttons at runtime and routes their clicks to scene loads, quitting or
 * pausing. Start first makes sure the title music object exists. It then picks a branch by scene
 * name, instantiates button prefabs under the canvas and appends them to the buttons list. Update
 * then repositions those same list entries by index every frame in screen pixels. The GameOver
 * branch also shows the score that GameMaster saved in PlayerPrefs before switching scenes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {

    public GameObject startPrefab;
    public GameObject creditsPrefab;
    public GameObject quitPrefab;
    public GameObject mainMenuPrefab;

    public GameObject pausePrefab;
    public GameObject readyPrefab;

    public GameMaster gameMaster;

    public Canvas ParentPanel;
    public Text scoreText;

    public int startHeight = 10;
    public int creditsHeight = 50;
    public int quitHeight = 90;
    public int mainMenuHeight = 90;
    public int heightOffset = 100;

    /// <summary>
    /// The indices used in Start and Update assume this list is empty when the scene starts; any
    /// entries already present would shift every button.
    /// </summary>
    public List<Button> buttons;

    public GameObject StartSongSource;

    // Use this for initialization
    void Start () {

        // Instantiated copies get the "(Clone)" suffix, and StartSongScript keeps its object
        // across scene loads, so this lookup stops a second music object from appearing when a
        // menu is revisited.
        if(GameObject.Find("StartSongSource(Clone)") == null)
        {
            Instantiate(StartSongSource);
        }

        if (Application.loadedLevelName == "StartMenu")
        {
            GameObject btnStart = Instantiate(startPrefab);
            // Passing false keeps the prefab's own local layout instead of preserving its world
            // position under the canvas.
            btnStart.transform.SetParent(ParentPanel.GetComponent<Transform>(), false);
            buttons.Add(btnStart.GetComponent<Button>());
            // The order of the Add calls fixes the indices: start is 0, credits 1, ready 2 and
            // quit 3, matching the positions set in Update.
            buttons[0].onClick.AddListener(() => { StartGame_MM(); });

            GameObject btnCredits = Instantiate(creditsPrefab);
            btnCredits.transform.SetParent(ParentPanel.GetComponent<Transform>(), false);
            buttons.Add(btnCredits.GetComponent<Button>());
            buttons[1].onClick.AddListener(() => { Credits(); });

            GameObject btnReady = Instantiate(readyPrefab);
            btnReady.transform.SetParent(ParentPanel.GetComponent<Transform>(), false);
            buttons.Add(btnReady.GetComponent<Button>());
            buttons[2].onClick.AddListener(() => { Ready(); });

            GameObject btnQuit = Instantiate(quitPrefab);
            btnQuit.transform.SetParent(ParentPanel.GetComponent<Transform>(), false);
            buttons.Add(btnQuit.GetComponent<Button>());
            buttons[3].onClick.AddListener(() => { Quit(); });
        }
        else if (Application.loadedLevelName == "Credits")
        {
        }
        else if (Application.loadedLevelName == "Arena")
        {
            GameObject btnPause = Instantiate(pausePrefab);
            btnPause.transform.localScale = new Vector3(1f, 1f, 1f);
            btnPause.transform.SetParent(ParentPanel.GetComponent<Transform>(), false);
            buttons.Add(btnPause.GetComponent<Button>());
            buttons[0].onClick.AddListener(() => { Pause(); });

            GameObject btnQuit = Instantiate(quitPrefab);
            btnQuit.transform.SetParent(ParentPanel.GetComponent<Transform>(), false);
            buttons.Add(btnQuit.GetComponent<Button>());
            buttons[1].onClick.AddListener(() => { Quit(); });
        }
        else if (Application.loadedLevelName == "GameOver")
        {
            GameObject btnQuit = Instantiate(quitPrefab);
            btnQuit.transform.localScale = new Vector3(1f, 1f, 1f);
            btnQuit.transform.SetParent(ParentPanel.GetComponent<Transform>(), false);
            buttons.Add(btnQuit.GetComponent<Button>());
            buttons[0].onClick.AddListener(() => { Quit(); });

            // GetInt yields 0 when no score has been saved.
            scoreText.text = "Your final score is: " + PlayerPrefs.GetInt("Score").ToString();
        }

    }

    // Update is called once per frame
    void Update () {
        if (Application.loadedLevelName == "StartMenu")
        {
            // Positions are recomputed every frame so the buttons follow window resizes; on a 1920
            // by 1080 screen, start sits at (960, 505), credits at (960, 405) and ready at (960,
            // 304).
            buttons[0].GetComponent<Transform>().position = new Vector3(Screen.width / 2, Screen.height / 2 - 35, 0);
            buttons[1].GetComponent<Transform>().position = new Vector3(Screen.width / 2, Screen.height / 2 - 135, 0);
            buttons[2].GetComponent<Transform>().position = new Vector3(Screen.width / 2, Screen.height / 2 - 236, 0);
            // Quit stays 50 pixels in from the top-right corner, since screen y grows upward.
            buttons[3].GetComponent<Transform>().position = new Vector3(Screen.width - 50, Screen.height - 50, 0);
        }
        else if (Application.loadedLevelName == "Credits")
        {
        }
        else if (Application.loadedLevelName == "GameOver")
        {
            buttons[0].GetComponent<Transform>().position = new Vector3((Screen.width/2) - 50, (Screen.height / 2) - 50, 0);
        }
        else if (Application.loadedLevelName == "Arena")
        {
            // The pause button sits near the bottom-left corner.
            buttons[0].GetComponent<Transform>().position = new Vector3(50, 12, 0);
            buttons[1].GetComponent<Transform>().position = new Vector3(Screen.width - 50, Screen.height - 50, 0);
        }


        

    }

    void OnGUI()
    {
    }

    public void StartGame()
    {
        Application.LoadLevel("Arena");
    }

    public void StartGame_MM()
    {
        // A new game passes through the Story and Instruction scenes, whose scripts advance on a
        // key or click until Arena loads.
        Application.LoadLevel("Story");
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Credits()
    {
        Application.LoadLevel("Credits");
    }

    public void MainMenu()
    {
        Application.LoadLevel("StartMenu");
    }

    public void Pause()
    {
        // gameMaster must be assigned in the Arena scene; pausing is entirely GameMaster's
        // time-scale toggle.
        gameMaster.toggleActive();
    }
    public void Ready()
    {
    }
}
