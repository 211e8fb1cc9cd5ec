/*
 * Moves a projectile toward fwdObj each frame and destroys it when its lifeTime runs out. Bee
 * projectiles cost the GameMaster one hp when they touch a Player trigger. Any physical collision
 * destroys the projectile, and a hit on the player spawns payLoad first.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

    public int speed;
    public bool isBees;
    public GameObject gameMaster;
    public GameObject fwdObj;
    public float lifeTime;
    public GameObject payLoad;
	// Use this for initialization
	void Start () {
        gameMaster = GameObject.Find("GameMaster");
	}
	
	// Update is called once per frame
	void Update () {

        // MoveTowards stops at fwdObj rather than passing it.
        transform.position = Vector3.MoveTowards(transform.position, fwdObj.transform.position, speed * Time.deltaTime);

        lifeTime -= Time.deltaTime;
        if(lifeTime <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Player" && isBees == true)
        {
            gameMaster.GetComponent<GameMaster>().hp --;
            Destroy(this.gameObject);
        }
    }

    public void OnCollisionEnter(Collision crash)
    {
        if(crash.gameObject.tag == "Player")
        {
            Instantiate(payLoad, crash.transform.position, crash.transform.rotation);
        }


        Destroy(gameObject);

    }
}
