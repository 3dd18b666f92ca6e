/*
 * Slow chasing enemy with ten health, speed 0.15 and three damage.
 */
using UnityEngine;

public class Orange : Enemy
{
    private void Start()
    {
        base.Start();
        Health = 10;
        Speed = 0.15f;
        Damage = 3;
    }

    public override void FixedUpdate()
    {
        ChasePlayer();
    }
}
