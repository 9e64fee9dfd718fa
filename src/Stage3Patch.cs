/*
 * While the player stays in this trigger its height is pulled toward target's at deltaY per second
 * and the camera's y is set to match; with deltaY 2 a lower player rises 2 units per second.
 */
using UnityEngine;

public class Stage3Patch : MonoBehaviour
{
    public Transform target;
    public float deltaY;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.CompareTag("Player"))
        {
            Vector3 pos = collision.gameObject.transform.position;
            pos.y += (pos.y < target.position.y ? deltaY : -deltaY) * Time.deltaTime;
            collision.gameObject.transform.position = pos;
            Vector3 posCamera = Camera.main.transform.position;
            posCamera.y = pos.y;
            Camera.main.transform.position = posCamera;
        }
    }
}
