/*
 * Interactive stage prop: while the player stands in its trigger, pressing right mouse or joystick
 * button 1 invokes the method named by objectType, swapping the idle visual for the active one.
 * Trap and SandBag arm the prop so that the next enemy entering fires trapBullet from gun.
 * KnockOver damages enemies inside the trigger. Once started, the timer returns the prop to idle
 * after coolDown seconds.
 */
using UnityEngine;

public class StageObject : MonoBehaviour {

    public bool active;
    public string objectType;
    public int damage;
    public GameObject idleObject;
    public GameObject activeObject;
    public bool primed;

    public int coolDown;
    public float timer;

    public GameObject gun;
    public GameObject trapBullet;

    public bool fire;
    public float fireTime;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (active && Input.GetKeyDown(KeyCode.Joystick1Button1) && primed == false)
        {
            // Invoke calls by name, so objectType must exactly match one of the interaction
            // methods below.
            Invoke(objectType, 0);
        }

        if (active && Input.GetMouseButtonDown(1) && primed == false)
        {
            Invoke(objectType, 0);
        }


        // Revert Back after Time
        if (timer > 0 && primed == false)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                timer = 0;
                ReturnToIdle();
            }
        }
    }

    public void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            active = true;
        }

        // TrapAttack starts the cooldown, and unpriming then lets the countdown run; both visuals
        // stay hidden until ReturnToIdle shows the idle one.
        if (col.gameObject.tag == "Enemy" && primed == true)
        {
            TrapAttack();
            primed = false;
            activeObject.active = false;
        }
    }

    public void OnTriggerStay(Collider col)
    {

        if (col.gameObject.tag == "Enemy" && fire == true)
        {
            // fireTime is one field for the whole prop, so every enemy inside adds to the same
            // count, and one point of damage goes to whichever enemy pushes it past one second.
            fireTime += Time.deltaTime;
            if(fireTime > 1)
            {
                fireTime = 0;
                col.gameObject.GetComponent<bear>().TakeDamage(1);
            }
        }
    }

    public void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            active = false;
        }
    }

    public void TrapAttack()
    {
        Instantiate(trapBullet, gun.transform.position, gun.transform.rotation);
        timer = coolDown;
    }


    // INTERACTIONS

    public void Trap()
    {
        primed = true;
        activeObject.active = true;
        idleObject.active = false;
    }

    public void SandBag()
    {
        primed = true;
        activeObject.active = true;
        idleObject.active = false;
    }

    public void KnockOver()
    {
        activeObject.active = true;
        idleObject.active = false;
        fire = true;
        timer = coolDown;
    }

    public void SetFire()
    {
        activeObject.active = true;
        idleObject.active = false;
        // Unlike KnockOver, this leaves fire unset, so it only swaps the visuals for coolDown
        // seconds.
        timer = coolDown;
    }

    public void ReturnToIdle()
    {
        activeObject.active = false;
        idleObject.active = true;
        fire = false;
    }
}
