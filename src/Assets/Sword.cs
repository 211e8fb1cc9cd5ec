/*
 * Turns trigger contacts into sword hits. A player sword spawns hitConfirm, knocks enemies away
 * from the player and damages them. Any sword touching the player spawns hitConfirm and pushes the
 * player away. Non-player swords look up Player at start.
 */
using UnityEngine;

public class Sword : MonoBehaviour {

    public GameObject hitConfirm;
    public int damage;
    public GameObject player;
    public bool isPlayer;

	// Use this for initialization
	void Start () {
	    if(isPlayer == true)
        {

        }
        else
            player = GameObject.Find("Player");
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void OnTriggerEnter(Collider crash)
    {
        if (crash.gameObject.tag == "Enemy" && isPlayer == true)
        {
            Instantiate(hitConfirm, transform.position, hitConfirm.transform.rotation);
            // Knockback
            crash.gameObject.GetComponent<Rigidbody>().AddForce((crash.transform.position - player.transform.position) * 400);
            crash.gameObject.GetComponent<bear>().TakeDamage(damage);
        }
        // The push grows with distance, so an offset of 1 unit gives a force of 350.
        if(crash.gameObject.tag == "Player")
        {
            Instantiate(hitConfirm, transform.position, hitConfirm.transform.rotation);
            // Knockback
            crash.transform.gameObject.GetComponent<Rigidbody>().AddForce((crash.transform.position - transform.position) * 350);
            
        }
    }
}
