/*
 * Any object tagged fruit that enters this trigger is destroyed, and the splash effect prefab is
 * spawned at its position first.
 */
using UnityEngine;

public class Blender : MonoBehaviour
{
    [SerializeField] private GameObject splathEffect;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "fruit")
        {
            Instantiate(splathEffect, collision.transform.position, Quaternion.identity); //Element vFx
            Destroy(collision.gameObject);

        }
    }
}
