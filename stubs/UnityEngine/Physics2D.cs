// Stand-in for the Unity engine, not Unity itself: a small 2D physics of boxes for the scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1;
    public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
}

// A box of this size around its object's position.
public class Collider2D : Component
{
    /// <summary>
    /// Every collider here is a box of this size, where Unity's Collider2D has no size and boxes
    /// come from BoxCollider2D.
    /// </summary>
    public Vector2 size = new Vector2(1, 1);
    public bool isTrigger;

    internal float Top => transform.position.y + size.y / 2;

    internal bool Overlaps(Vector2 p, Vector2 s) =>
        Math.Abs(p.x - transform.position.x) * 2 < size.x + s.x && Math.Abs(p.y - transform.position.y) * 2 < size.y + s.y;
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
}

public struct RaycastHit2D
{
    public Collider2D collider;
    public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
}

public static class Physics2D
{
    static HashSet<(Collider2D, Collider2D)> touching = new();

    static List<Collider2D> Colliders() => Engine.Live().OfType<Collider2D>().ToList();
    static bool HasBody(Collider2D c) => c.GetComponent<Rigidbody2D>() != null;

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        var masked = Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0).ToList();
        // Samples 101 evenly spaced points along the ray rather than casting it exactly as Unity
        // does, so a collider thin enough to fall between two points is missed.
        var hits = Enumerable.Range(0, 101).SelectMany(i => masked.Where(c => c.Overlaps(origin + direction * (distance * i / 100), default)));
        return new RaycastHit2D { collider = hits.FirstOrDefault() };
    }

    internal static void Step()
    {
        var colliders = Colliders();
        foreach (var body in Engine.Live().OfType<Rigidbody2D>()) Move(body, colliders);
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (!(a.isTrigger || b.isTrigger) || !(HasBody(a) || HasBody(b)) || !a.Overlaps(b.transform.position, b.size)) continue;
                now.Add((a, b));
                if (!touching.Contains((a, b))) Tell(a, b, "OnTriggerEnter2D");
                Tell(a, b, "OnTriggerStay2D");
            }
        touching = now;
    }

    static void Tell(Collider2D a, Collider2D b, string message)
    {
        a.gameObject.components.ForEach(c => Engine.Send(c, message, b));
        b.gameObject.components.ForEach(c => Engine.Send(c, message, a));
    }

    // Gravity and velocity move it; a solid box lands on solid ground, whose friction slows it.
    static void Move(Rigidbody2D body, List<Collider2D> colliders)
    {
        float dt = Time.fixedDeltaTime, g = 9.81f * body.gravityScale;
        var (t, box) = (body.transform, body.GetComponent<Collider2D>());
        var before = t.position;
        body.velocity.y -= g * dt;
        t.position += (Vector3)(body.velocity * dt);
        if (box == null || box.isTrigger) return;
        foreach (var ground in colliders)
            if (!ground.isTrigger && !HasBody(ground) && body.velocity.y <= 0 && ground.Overlaps(t.position, box.size) && before.y - box.size.y / 2 >= ground.Top - 0.1f)
            {
                t.position = new Vector3(t.position.x, ground.Top + box.size.y / 2, t.position.z);
                body.velocity = new Vector2(Math.Sign(body.velocity.x) * Math.Max(0, Math.Abs(body.velocity.x) - 0.4f * g * dt), 0);
            }
    }
}
