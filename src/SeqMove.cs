/*
 * Plays a list of moves whose x and y are a displacement and z its duration, so (2, 0, 0.5) goes 2
 * units right in half a second; the object is destroyed after the last move.
 */
using UnityEngine;

public class SeqMove : MonoBehaviour
{
    public Vector3[] move;
    float t;
    int i;

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if (t > move[i].z)
        {
            t -= move[i].z;
            i++;
            if (i >= move.Length)
            {
                Destroy(gameObject);
                return;
            }
        }

        transform.position += (Vector3)(Vector2)move[i] * Time.deltaTime / move[i].z;
    }
}
