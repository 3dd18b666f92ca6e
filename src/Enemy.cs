/*
 * Base for enemies whose subclasses set Health, Speed and Damage after calling base.Start and
 * choose a movement in FixedUpdate. Each enemy finds the Player-tagged object once, chases it when
 * near, lowers the static Player.hp while touching it, and drops a fruit pickup at zero Health,
 * with coroutines timing the cooldowns that the bool flags gate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Enemy : MonoBehaviour
{
    public abstract void FixedUpdate();
    private bool canJump = true;
    [SerializeField] private GameObject fruitCollectable;
    private GameObject player;
    private Rigidbody2D rb;
    public int Health { get; set; }
    public int Damage { get; set; }
    public float Speed { get; set; }

    private bool startChasing;
    private bool exitCombat;
    private bool canDamage = true;

    public void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        rb = GetComponent<Rigidbody2D>();
    }

    protected void Update()
    {
        // Bullets lower Health; spawning the fruit before Destroy places the drop at the enemy's
        // last position.
        if (Health <= 0)
        {
            Instantiate(fruitCollectable, transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
    }

    protected void ChasePlayer()
    {
        Vector3 dir = player.transform.position - transform.position;
        float distance = Vector3.Distance(transform.position, player.transform.position);

        // The step that starts the chase does not move; later steps move by the offset times
        // Speed, so closer means slower: dir.x 4, Speed 1 and a 0.02 step give 0.08 units.
        if (distance < 10 && startChasing == false)
        {
            startChasing = true;
        }else if (startChasing)
        {
            transform.position += new Vector3(dir.x, 0, 0) * Speed * Time.fixedDeltaTime;
        }

        // Beyond 3 units the chase ends 3 s later; exitCombat stops a second timer starting
        // meanwhile, and if the player is still in range the chase restarts on the next step.
        if (distance > 3 && startChasing && exitCombat == false)
        {
            exitCombat = true;
            StartCoroutine(ExitCombatCD());
        }
    }

    protected void FlyToPlayer()
    {
        Vector3 dir = player.transform.position - transform.position;
        float distance = Vector3.Distance(transform.position, player.transform.position);

        if (distance < 15 && startChasing == false)
        {
            startChasing = true;
        }
        else if (startChasing)
        {
            // Unlike ChasePlayer this uses the full offset, so the enemy also moves vertically.
            transform.position += dir * Speed * Time.fixedDeltaTime;
        }

        if (distance > 3 && startChasing && exitCombat == false)
        {
            exitCombat = true;
            StartCoroutine(ExitCombatCD());
        }
    }

    protected void Jump()
    {
        if (canJump)
        {
            canJump = false;
            StartCoroutine(JumpCD());
            rb.AddForce(new Vector2(0, 2000));

        }
    }

    private IEnumerator JumpCD()
    {
        yield return new WaitForSeconds(4f);
        canJump = true;
    }

    private IEnumerator ExitCombatCD()
    {
        yield return new WaitForSeconds(3f);
        startChasing = false;
        exitCombat = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.transform.tag == "Player" && canDamage)
        {
            // Damage lands 2 s after contact even if the player has left, and canDamage allows
            // only one pending hit at a time.
            canDamage = false;
            StartCoroutine(DecreasePlayerHP());
        }
    }

    private IEnumerator DecreasePlayerHP()
    {
        yield return new WaitForSeconds(2f);
        Debug.Log(Player.hp + " - " + Damage);
        Player.hp -= Damage;
        canDamage = true;
    }
}
