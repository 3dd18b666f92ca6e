/*
 * The first time the player touches the fruit, it gets gravity scale 1 and moves to dropPos;
 * alreadyHit blocks later touches.
 */
using UnityEngine;

public class Fruits : MonoBehaviour
{
    [SerializeField] private Vector3 dropPos;
    [SerializeField] private Rigidbody2D rb;
    private bool alreadyHit;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player" && !alreadyHit)
        {
            alreadyHit = true;
            rb.gravityScale = 1;
            transform.position = dropPos;
        }
    }
}
