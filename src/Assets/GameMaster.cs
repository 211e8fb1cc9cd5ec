/*
 * Runs the arena's match state: score, hit points and an audience mood value, bear spawns on a
 * timer that shortens as difficulty rises, and pausing through the time scale. Other scripts work
 * through its public fields: Player subtracts hp and adds audience, and Audience compares audience
 * against a random roll to decide whether honey is thrown. bearMurdered adds a kill's worth to
 * both score and audience. Each frame Update checks for defeat, decays the audience, shows one of
 * three crowd objects, and advances the difficulty and spawn timers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GameMaster : MonoBehaviour {

    public int score;
    public int hp;
    public int hpVar;

    public float bearSpawnCounter;
    public float difficultyCounter;

    public GameObject player;

    public Text audienceText;
    public int audience = 100;
    public float audienceCounter;

    public bool active = true;

    public int bearCounter;

    public List<bear> liveBears;

    public GameObject[] bearPrefabs;
    public GameObject[] spawnSpots;
    public GameObject spawnSpot;

    public GameObject audienceObject;

    private AudioSource audio;
    public AudioClip spawnSound;

    public GameObject audienceHappy;
    public GameObject audienceMeh;
    public GameObject audienceAngry;

    public GameObject audienceHappyInst;
    public GameObject audienceMehInst;
    public GameObject audienceAngryInst;

    public int bearDifficultyRanking = 1;
    public int bearMaxTime = 10;
    public int difficultyTimer = 60;
    public int audienceRot = 2;

    public int bearSpawnRot = 100;

	// Use this for initialization
	void Start () {
        score = 0;
        // hp starts from the inspector value hpVar, so hpVar must be above zero or the first
        // Update ends the match.
        hp = hpVar;
        audience = 100;
        audio = GetComponent<AudioSource>();

        audienceHappyInst = Instantiate(audienceHappy);
        audienceMehInst = Instantiate(audienceMeh);
        audienceAngryInst = Instantiate(audienceAngry);
        audienceHappyInst.GetComponent<Transform>().position = new Vector3(6, 0, -6);
        audienceMehInst.GetComponent<Transform>().position = new Vector3(0, 0, -6);
        audienceAngryInst.GetComponent<Transform>().position = new Vector3(-6, 0, -6);
    }
	
	// Update is called once per frame
	void Update () {
        // Update keeps running when Time.timeScale is 0, so this button can still unpause; only
        // the deltaTime timers below stand still.
        if (Input.GetKeyDown(KeyCode.Joystick1Button7))
        {
            toggleActive();
        }

        if(hp <= 0)
        {
            Debug.Log(score);
            // The GameOver scene's LevelManager reads this key to show the final score.
            PlayerPrefs.SetInt("Score", score);
            // adios
            Application.LoadLevel("GameOver");
        }

        audienceCounter += Time.deltaTime;
        // One point is lost every audienceRot seconds; with 2, the crowd falls from 100 to 75,
        // leaving the happy range, after about 50 seconds.
        if(audienceCounter >= audienceRot)
        {
            audience--;
            audienceCounter = 0;
        }

        // SCENETTE AUDIENCE
        if(audience > 75)
        {
            audienceHappyInst.active = true;
            audienceMehInst.active = false;
            audienceAngryInst.active = false;
        }
        else if(audience > 50)
        {
            audienceHappyInst.active = false;
            audienceMehInst.active = true;
            audienceAngryInst.active = false;
        }else
        {
            audienceHappyInst.active = false;
            audienceMehInst.active = false;
            audienceAngryInst.active = true;
        }


        // DIFFICULTY

        difficultyCounter += Time.deltaTime;
        if(difficultyCounter >= difficultyTimer)
        {
            bearDifficultyRanking++;
            difficultyCounter = 0;
        }

        // SPAWN BEAR

        bearSpawnCounter += Time.deltaTime;
        // The interval shrinks by one second per difficulty step but never drops below one: with
        // bearMaxTime 10, ranking 1 waits 9 seconds, and ranking 9 or higher spawns every second.
        if (bearSpawnCounter >= Mathf.Max(1, bearMaxTime - bearDifficultyRanking))
        {
            bearSpawnCounter = 0;
            SpawnBear();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            SpawnBear();
        }
        
    }

    public void toggleActive()
    {
        // FREEZE TIME AND THUS THE ENTIRE WORLD!!
        if (active)
        {
            active = false;
            Time.timeScale = 0;
        }
        else
        {
            active = true;
            Time.timeScale = 1;
        }
    }

    public void bearMurdered(int worth)
    {
        score += worth;
        audience += worth;
    }

    public void SpawnBear()
    {
        // Random.Range with ints excludes the upper bound, so each index is valid, but both arrays
        // need at least one entry.
        int spot = Random.Range(0, spawnSpots.Length);
        int prefab = Random.Range(0, bearPrefabs.Length);

        GameObject goBear = Instantiate(bearPrefabs[prefab], spawnSpots[spot].transform.position, spawnSpots[spot].transform.rotation);
        goBear.GetComponent<bear>().player = player;
        goBear.GetComponent<bear>().gameManager = this.gameObject;
    }

    public void playAudio(AudioClip clip)
    {
        // Swapping the clip restarts the source, cutting off whatever it was playing.
        audio.clip = clip;
        audio.Play();
    }
}
