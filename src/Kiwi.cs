/*
 * Chasing enemy with three health, speed one and two damage per hit.
 */
using UnityEngine;

public class Kiwi : Enemy
{
    private void Start()
    {
        base.Start();
        Health = 3;
        Speed = 1;
        Damage = 2;
    }

    public override void FixedUpdate()
    {
        ChasePlayer();
    }
}
