using UnityEngine;


public class Audience : MonoBehaviour {

    public GameObject honey;
    public GameObject player;
    public Vector3 playerSpot;

    public GameObject audienceMember;
    public int audienceSize;
    public GameObject gameMaster;

    public int rndNum;
    public float timer;
// Use this for initialization
void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Every second, a honey may or may not fall
        timer += Time.deltaTime;
        if (timer > 1)
        {
            timer = 0;
            rndNum = Random.Range(0, 90);
            // Random.Range(0, 90) yields 0 to 89, so no honey falls while audience is 89 or more.
            // At audience 40 the chance is 49 in 90 each second.
            if (rndNum > gameMaster.GetComponent<GameMaster>().audience)
            {
                ThrowHoney();
            }
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            ThrowHoney();
        }

    }

    public void ThrowHoney()
    {
        // Grab audience member
        audienceMember = transform.GetChild(Random.Range(0,audienceSize)).gameObject;

        // Grab player's position
        playerSpot = new Vector3(player.transform.position.x, player.transform.position.y + 2, player.transform.position.z);

        // Spawn honey pot
        GameObject goHoney = Instantiate(honey, audienceMember.transform.position, honey.transform.rotation);

        // Adding Force
        Vector3 direction = playerSpot - audienceMember.transform.position;
        // The force grows with distance, so far members throw harder. The aim point is 2 units
        // above the player.
        goHoney.GetComponent<Rigidbody>().AddForce(direction * 100);
    }
    
}
