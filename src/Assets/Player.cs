/*
 * Drives the player character: walking, a scripted vertical jump that moves the transform straight
 * to a target height, attacks on a cooldown, and a held monologue that slows movement and raises
 * the audience value. Damage and audience changes are written straight into GameMaster fields
 * through gameManager. Update calls Monologue first because Monologue sets currentSpeed, which
 * walking and jumping then use in the same frame. Jumping is re-enabled either when a jump reaches
 * its target or when OnCollisionStay finds ground below.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    public GameObject mySprite;
    public float speed;
    public float currentSpeed;
    public float monoLogueSpeed;
    public GameObject gameManager;
    private Rigidbody rb;
    public bool onStairs;

    public GameObject crouchObject;
    public GameObject notCrouchObject;

    private Animator anim;

    public bool canJump;
    public float jumpTarget;
    public bool jumping;

    public float attackCooldown;
    public float attackTimer;

    public float monologueTimer;
    public GameObject monologueObect;

    private AudioSource audio;
    private float soundRandomization;
    public AudioClip jumpSound;
    public AudioClip attackSound;
    public AudioClip hurtSound;
    public AudioClip landSound;

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody>();
        anim = mySprite.GetComponent<Animator>();

        audio = GetComponent<AudioSource>();
        soundRandomization = 0.15f;
    }
	
	// Update is called once per frame
	void Update () {
        Monologue();

        // Don't be an ass
        if(transform.position.y < 0)
        {
            // Keeps the character from sinking below the floor height of zero.
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }

        // Walk
        if (Input.GetAxis("Horizontal") != 0)
        {

            anim.SetBool("Running", true);
            transform.Translate(transform.right * Input.GetAxis("Horizontal") * Time.deltaTime * currentSpeed);

            if (Input.GetAxis("Horizontal") < 0)
            {
                // Facing is flipped by mirroring the x scale: negative input gives scale 1 and
                // positive input gives -1.
                transform.localScale = new Vector3(1, 1, 1);
            }
            if (Input.GetAxis("Horizontal") > 0)
            {
                transform.localScale = new Vector3(-1, 1, 1);
            }
        }
        else
        {
            anim.SetBool("Running", false);
        }
        
        // Attack Cooldown
        if(attackTimer > 0)
        {
            attackTimer -= Time.deltaTime;
        }

        // Jump Move
        if(jumping)
        {
            // COLIDER BUGFIX
            notCrouchObject.GetComponent<Collider>().isTrigger = true;

            // The climb rate is currentSpeed times 4 per second; with a speed of 5, a 7-unit jump
            // takes 0.35 seconds.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, jumpTarget, transform.position.z), currentSpeed * 4 * Time.deltaTime);
            // The exact comparison works because MoveTowards returns the target itself once the
            // target is within one step.
            if(transform.position.y == jumpTarget)
            {
                jumping = false;
                notCrouchObject.GetComponent<Collider>().isTrigger = false;
                canJump = true;
                anim.SetBool("Jump", false);

            }
        }

        // Attack Move
        if (Input.GetMouseButtonDown(0) && !Input.GetKey(KeyCode.LeftShift))
        {
            Attack();
        }
        // Attack Move
        if (Input.GetKeyDown(KeyCode.Joystick1Button2) && !Input.GetKeyDown(KeyCode.Joystick1Button3))
        {
            Attack();
        }
        else if (!jumping)
        {
            anim.SetBool("Jump", false);
        }

        // Jump Move
        if (Input.GetKeyDown(KeyCode.Joystick1Button0) && canJump)
        {
            Jump();
        }

        if (Input.GetKeyDown(KeyCode.Space) && canJump)
        {
            Jump();
        }

        if (rb.velocity.y <= 0 && Input.GetAxis("Vertical") < 0)
        {
            if (rb.velocity.y > 0)
            {
                rb.velocity = new Vector3(0, 0, 0);
            }
        }
        

    }

    public void Jump()
    {
        // New Jump
        if (Input.GetAxis("Vertical") >= 0)
        {
            // An upward jump always rises 7 units from the current height.
            jumpTarget = transform.position.y + 7;
            canJump = false;
            jumping = true;
            anim.SetBool("Jump", true);

            playAudio(jumpSound);
        }
        else
        {
            if(transform.position.y > 0)
            {
                anim.SetBool("Jump", true);
                // Holding down drops up to 6 units but never below 0: from y 10 the target is 4,
                // and from y 4 it is 0. At y 0 nothing happens, and drops play no sound.
                jumpTarget = Mathf.Max(0, transform.position.y - 6);
                canJump = false;
                jumping = true;
            }
        }
    }

    // Probably the best idea for the long term, just stand wherever
    public void OnCollisionStay(Collision landing)
    {
        
        if (landing.gameObject.tag == "Ground")
        {
            // The check compares transform heights, so only ground whose pivot sits below the
            // player's pivot re-enables jumping.
            if (landing.transform.position.y < transform.position.y)
            {
                canJump = true;
            }
        }
    }

    public void OnTriggerEnter(Collider col)
    {

        if (col.gameObject.tag == "Enemy")
        {
            TakeDamage(col.GetComponent<bear>().damage);
        }

        if (col.gameObject.tag == "Ground")
        {
            playAudio(landSound);
        }
    }

    public void OnTriggerExit(Collider col)
    {
    }

    public void Attack()
    {
        // attackTimer counts down in Update; an attack during the cooldown does nothing, not even
        // the animation.
        if(attackTimer <= 0)
        {
            attackTimer = attackCooldown;
            anim.SetTrigger("Swing");
            playAudio(attackSound);
        }
    }

    public void playAudio(AudioClip clip)
    {
        // Pitch varies by up to 15 percent each way, between 0.85 and 1.15.
        audio.pitch = Random.Range(1f - soundRandomization, 1f + soundRandomization);
        audio.clip = clip;
        audio.Play();
    }

    public void playAudioPlain(AudioClip clip)
    {
        audio.clip = clip;
        audio.Play();
    }

    public void TakeDamage(int dmg)
    {
        // Resetting pitch first keeps the hurt sound from inheriting the last random pitch, since
        // playAudioPlain leaves pitch unchanged.
        audio.pitch = 1f;
        // GameMaster checks hp on its next Update and ends the match at zero or below.
        gameManager.GetComponent<GameMaster>().hp -= dmg;
        playAudioPlain(hurtSound);
    }

    public void Monologue()
    {

        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.Joystick1Button3))
        {
            monologueObect.active = true;
            monologueTimer += Time.deltaTime;
            currentSpeed = monoLogueSpeed;
            // Setting jumpTarget to the current height makes any ongoing jump stop where it is on
            // this frame's jump step.
            jumpTarget = transform.position.y;

            // Every 2 seconds of continuous holding adds 2 to the audience; releasing resets the
            // count, so shorter holds add nothing.
            if (monologueTimer > 2)
            {
                gameManager.GetComponent<GameMaster>().audience += 2;
                monologueTimer = 0;
            }
        }

        else
        {
            monologueTimer = 0;
            monologueObect.active = false;
            currentSpeed = speed;
        }
    }
}
