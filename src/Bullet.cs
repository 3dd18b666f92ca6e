/*
 * Flies along its own right direction at 10 units per second; on hitting an Enemy-tagged object it
 * removes one Health and destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private float speed = 10f;

    void Update()
    {
        transform.position += transform.right * speed * Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Enemy")
        {
            collision.gameObject.GetComponent<Enemy>().Health--;
            Destroy(this.gameObject);
        }
    }
}
