/*
 * Update reads horizontal input, turns the player and checks for a jump, while FixedUpdate moves
 * it by the stored input. The static hp is lowered by enemies and reloads the scene at zero, and
 * Dash is called by the gun when its serum runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField] public Animator anim;
    private float speed = 4f; //La velocidad del player
    private float jumpForce = 12f;
    private float dashRange = 12f; //Fuerza con que el player sale impulsado hacia delante
    [SerializeField] private LayerMask groundLayer;
    private bool canDash = true;
    private Rigidbody2D rb;
    public Gun gun; //Referencia como cuando aser un componente
    /// <summary>
    /// Static so enemies can lower it without a reference; Start sets it to 10 on each scene load.
    /// </summary>
    public static int hp;
    [SerializeField] private TrailRenderer tRenderer; //Para activar y desactivar el trailrenderer
    float xMov;
    Vector3 movHorizontal; //La dirección hacía donde se esta moviendo el player (X axis)
    bool canJump;

    void Start()
    {
        hp = 10;
        rb = GetComponent<Rigidbody2D>();
    }
    void Update()
    {
        if (hp <= 0)
        {
            // Reloading the same scene restarts the level and, through Start, restores hp.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        InputAndCalculations(); //Se juntan en un solo metodo
        Jump();
    }
    private void FixedUpdate() //Apply
    {
        ApplyMovement();
    }

    private void InputAndCalculations()
    {
        xMov = Input.GetAxisRaw("Horizontal");
        //Rotation
        if (xMov > 0)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (xMov < 0)
        {
            // A 180 degree turn about y makes transform.right point left.
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }

        movHorizontal = new Vector3(xMov, 0, 0) * speed;
    }

    private void ApplyMovement()
    {
        if (movHorizontal != Vector3.zero)
        {
            anim.SetBool("Moving", true);
            // Moves the transform directly rather than through velocity: 4 units per second, so
            // 0.08 units per 0.02 s step.
            rb.transform.position += movHorizontal * Time.fixedDeltaTime;
        }
        else
        {
            anim.SetBool("Moving", false);
        }
    }

    private void Jump()
    {
        // Grounded only while a ray of length 1 straight down hits groundLayer.
        if (Physics2D.Raycast(transform.position, Vector3.down, 1f, groundLayer)) //Devuelve true o false
        {
            canJump = true;
        }
        else
        {
            canJump = false;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) && canJump)
        {
            canJump = false;
            // Sets velocity outright to 12 upward, which also zeroes any horizontal velocity.
            rb.velocity = Vector2.up * jumpForce;
        }
    }

    public void Dash()
    {
        // Needs horizontal input; the burst is 12 in the input direction with no vertical speed,
        // the trail shows for 1 s, and the gun's serum is refilled.
        if (xMov != 0)
        {
            tRenderer.enabled = true;
            canDash = false;
            StartCoroutine(DashCD());
            rb.velocity = new Vector2(xMov, 0) * dashRange;
            gun.serum = gun.maxSerum;
        }
    }

    private IEnumerator DashCD()
    {
        yield return new WaitForSeconds(1f);
        tRenderer.enabled = false;
    }
}
