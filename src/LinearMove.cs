/*
 * Moves an object in a straight line at vel units per second and destroys it when its lifetime
 * runs out, when it drifts a DeathLimit margin past any viewport edge, or when it enters a Stage
 * trigger.
 */
using UnityEngine;

public class LinearMove : MonoBehaviour
{
    public bool destroyOBB;
    public bool strictOBB;
    public bool IsDestroy_By_Shield;
    public Transform Stage;
    public float lifetime = 10.0f;
    public Vector2 DeathLimit = new Vector2(0.05f, 0.05f);
    public Vector3 vel = Vector3.zero;
    /// <summary>
    /// Position is kept here and written back each frame, so changes made to the transform
    /// elsewhere are overwritten.
    /// </summary>
    Vector3 pos;
    float t;
    int state;

    // Start is called before the first frame update
    void Start()
    {
        pos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        pos += vel * Time.deltaTime;
        transform.position = pos;
        // When destroyOBB is set the lifetime timer is skipped and only the screen bounds or the
        // stage remove the object.
        if (destroyOBB)
        {
            if(state == 0)
            {
                state = 1;
            }
        }
        else
        {
            t += Time.deltaTime;
            if (t >= lifetime)
            {
                Destroy(gameObject);
            }
        }
        
        // With DeathLimit 0.05 the object goes at viewport x of 1.05 or more, or -0.05 or less,
        // just off screen.
        Vector3 posVP = Camera.main.WorldToViewportPoint(transform.position);
        if (posVP.x >= 1 + DeathLimit.x || posVP.x <= -DeathLimit.x
            || posVP.y >= 1 + DeathLimit.y || posVP.y <= -DeathLimit.y)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Stage")
        {
            Destroy(gameObject);
        }
    }

}
