/*
 * While Space is held and serum remains, fires a bullet from the barrel at most every 0.3 s, each
 * shot costing one serum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gun : MonoBehaviour
{
    public int maxSerum = 10;
    [SerializeField] private Transform barrel;
    [SerializeField] private GameObject bullet;
    private bool canShoot = true;
    public Player player;
    public int serum;

    void Start()
    {
        serum = maxSerum;
    }
    void Update()
    {
        if(Input.GetKey(KeyCode.Space) && canShoot && serum > 0)
        {
            canShoot = false;
            serum -= 1;
            StartCoroutine(CDNextShot());
            Instantiate(bullet, barrel.position, barrel.rotation);
        }else if(Input.GetKey(KeyCode.Space) && serum <= 0)
        {
            player.Dash();
        }
    }

    private IEnumerator CDNextShot()
    {
        yield return new WaitForSeconds(0.3f);
        canShoot = true;
    }
}
