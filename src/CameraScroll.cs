/*
 * Moves the camera vertically at the player's speed in the direction set by
 * Player.MovementState_V; with state 1 and speed 3 it drops 3 units per second.
 */
using UnityEngine;

public class CameraScroll : MonoBehaviour
{
    public static CameraScroll instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        transform.position = new Vector3(0, 0, -10);
    }
    
    void LateUpdate()
    {
        transform.position += Time.deltaTime * new Vector3(0, -Player.instance.MovementState_V * Player.instance.speed, 0);
    }
}
