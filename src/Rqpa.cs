/*
 * Enemy that flies straight at the player: two health, speed one, one damage.
 */
using UnityEngine;

public class Rqpa : Enemy
{
    private void Start()
    {
        base.Start();
        Health = 2;
        Speed = 1;
        Damage = 1;
    }

    public override void FixedUpdate()
    {
        FlyToPlayer();
    }
}
