/*
 * Drives one bear enemy each frame from Update: it faces the player, then either flies toward them
 * and spawns a `bees` object on a cooldown (when `airBear` is set) or walks along x and sets the
 * animator's "Attack" flag once within `attackRange`. Touching an "Obstacle" trigger stops ground
 * movement until `moveTimer` runs out. TakeDamage lowers health, and at zero or below Die reports
 * `worth` to the GameMaster and destroys the bear. A phantom bear faces the player only once, at
 * Start, and takes 5 from the GameMaster's audience every 5 seconds.
 */
using UnityEngine;

public class bear : MonoBehaviour
{
    public int health;
    public int speed;
    public int damage;
    public int worth = 1;

    public GameObject player;
    public GameObject gameManager;
    /// <summary>
    /// Counts down only while the bear is more than 1 unit above or below the player; at zero it
    /// plays a jump animation and resets to 3.
    /// </summary>
    public float chaseTimer;
    /// <summary>
    /// Seconds left in the pause after an obstacle; Move rewrites it to 3 on every moving frame, so
    /// each pause starts from 3.
    /// </summary>
    public float moveTimer;
    public bool canMove;
    public bool isPhantom;

    public int attackRange;
    private Animator anim;
    public bool airBear;
    public GameObject weapon;
    public GameObject bees;
    /// <summary>
    /// Seconds until the next bee spawn; it is reduced only on the airborne path.
    /// </summary>
    private float attackCoolDown;
    public int weaponCoolDown;

    public AudioSource hurt;
    public AudioSource spawn;
    public AudioSource death;

    public float monologueTimer;



    void Start()
    {
        if(spawn != null)
        {
            spawn.Play();
        }
        
        anim = GetComponent<Animator>();

        if(isPhantom)
        {
            // The sign of the x scale mirrors the bear toward the player; a phantom sets it once
            // here, other bears set it every frame in Update.
            if (player.transform.position.x > transform.position.x)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
    }

    void Update()
    {
        if(!isPhantom)
        {
            if (player.transform.position.x > transform.position.x)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }

        if (airBear == true)
        {
            AirMove();
            if (attackCoolDown > 0)
            {
                attackCoolDown -= Time.deltaTime;
            }
        }
        else
        {
            //check distance
            if (Vector3.Distance(player.transform.position, transform.position) <= attackRange)
            {
                Attack();
            }
            else
            {
                anim.SetBool("Attack", false);
                Move();
            }

            if(isPhantom == true)
            {
                // For example, after 5.02 accumulated seconds the audience drops by 5 and the
                // timer restarts at 0, dropping the extra 0.02.
                monologueTimer += Time.deltaTime;
                if(monologueTimer > 5)
                {
                    gameManager.GetComponent<GameMaster>().audience -= 5;
                    monologueTimer = 0;
                }
            }
        }
    }

    public void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Obstacle")
        {
            canMove = false;
        }

    }

    public void AirMove()
    {
        //Moves closer to the player until it reaches them then it attacks
        if (Vector3.Distance(player.transform.position, transform.position) <= attackRange)
        {
            weapon.transform.LookAt(player.transform.position);
            Attack();
        }
        else
        {
            // Keeps its own z and moves at a fixed 1 unit per second, ignoring `speed`.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x, player.transform.position.y, transform.position.z), Time.deltaTime);
        }
    }

    public void Move()
    {
        if (canMove)
        {
            
            moveTimer = 3;
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x, transform.position.y, transform.position.z), speed * Time.deltaTime);

            // With the player at y 4 and the bear at y 2, the gap exceeds 1, so after 3 seconds of
            // chasing "JumpUp" plays.
            if (transform.position.y < player.transform.position.y - 1f)
            {
                chaseTimer -= Time.deltaTime;
                if (chaseTimer <= 0)
                {
                    anim.Play("JumpUp");
                    chaseTimer = 3;
                }
            }
            else if (transform.position.y > player.transform.position.y + 1f)
            {
                chaseTimer -= Time.deltaTime;
                if (chaseTimer <= 0)
                {
                    anim.Play("JumpDown");
                    chaseTimer = 3;
                }
            }

        }
        else
        {
            moveTimer -= Time.deltaTime;
            if (moveTimer <= 0)
            {
                canMove = true;
            }
        }
    }

    public void JumpUp()
    {
        // Up steps 6.5 units but JumpDown steps 5.5, so an up-then-down pair ends 1 unit higher.
        transform.position = new Vector3(transform.position.x, transform.position.y + 6.5f, transform.position.z);
        canMove = true;
    }

    public void JumpDown()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - 5.5f, transform.position.z);
        canMove = true;
    }

    public void Attack()
    {
        if(airBear == true)
        {
            if (attackCoolDown <= 0)
            {
                Instantiate(bees, weapon.transform.position, weapon.transform.rotation);
                // The integer cooldown gives, for example, one swarm every 2 seconds when
                // `weaponCoolDown` is 2.
                attackCoolDown = weaponCoolDown;
            }
        }
        else
        {
            anim.SetBool("Attack", true);
        }

    }

    public void TakeDamage(int dmg)
    {
        if(hurt != null)
        {
            hurt.Play();
        }
        
        health -= dmg;
        if (health <= 0)
        {
            Die();
        }
    }

    public void Die()
    {
        if(death != null)
        {
            death.Play();
        }
        // The kill is reported before Destroy, while the component still exists.
        gameManager.GetComponent<GameMaster>().bearMurdered(worth);
        Destroy(this.gameObject);
    }

    public void StatBoost(int dmg, int hp, int spd)
    {
        // Adds to the current stats, so negative arguments lower them.
        damage += dmg;
        health += hp;
        speed += spd;
    }
}
