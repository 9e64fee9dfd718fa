/*
 * Fires a laser segment that sits under a parent transform, slides right at its own pace while
 * copying the parent's height each frame, and removes itself after ttl frames, past the right
 * screen edge or on touching the stage. LateUpdate cancels the parent's world scale so a pulsing
 * parent does not change the beam's size.
 */
using UnityEngine;

public class LaserMove : MonoBehaviour
{
    /// <summary>
    /// Lifetime counted in frames, not seconds.
    /// </summary>
    public int ttl = 30;
    public Vector3 diff = new Vector3(1, 0, 0);
    public float velocity = 0.3f;

    int t = 0;
    Vector3 pos;

    // Start is called before the first frame update
    void Start()
    {
        transform.localPosition = new Vector3(0,0,1);
        pos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        t++;

        if(t >= ttl)
        {
            Destroy(this.gameObject);
        }

        var parentPos = transform.parent.position;

        pos = new Vector3(pos.x + Time.deltaTime * velocity, parentPos.y, 1);
        transform.position = pos;

        if (Camera.main.WorldToViewportPoint(transform.position).x >= 1)
        {
            Destroy(this.gameObject);
        }
    }

    void LateUpdate()
    {
        Transform parent = this.transform.parent;
        if(parent == null)
        {
            return;
        }

        Vector3 scale = parent.lossyScale;
        transform.localScale = new Vector3(1.0f / scale.x, 1.0f / scale.y, 1.0f / scale.z);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Stage")
        {
            Destroy(this.gameObject);
        }
    }
}
