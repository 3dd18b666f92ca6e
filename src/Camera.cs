/*
 * Eases toward the player's x, clamped to -0.51..18.36, at y 0 and z -10; at 60 fps each frame
 * closes about 1.4% of the gap.
 */
using UnityEngine;

public class Camera : MonoBehaviour
{
    [SerializeField] private Transform player;

    private float smoothValue = 0.85f;
    private void LateUpdate()
    {
        transform.position = Vector3.Lerp(transform.position, new Vector3(Mathf.Clamp(player.position.x, -0.51f, 18.36f), 0, -10), smoothValue * Time.deltaTime);
    }
}
