/*
 * Moves an enemy along its rotated x axis until the player is level with it. It then travels
 * horizontally toward the player for good.
 */
using UnityEngine;

public class Rebsaw : MonoBehaviour
{
    public float speed = 1f;
    int state, dir = -1, count;
    // Start is called before the first frame update
    void Start()
    {
        // This quarter turn makes the local-space Translate calls move along the turned axis,
        // which is world up if the object starts unrotated.
        transform.Rotate(new Vector3(0f, 0f, 90f));
    }

    // Update is called once per frame
    void Update()
    {
        if (state == 0)
        {
            transform.Translate(speed * Time.deltaTime * new Vector3(1f, 0f, 0f));
            count++;
            // This counts frames, not time, so the opening move lasts five frames. On the fifth,
            // state 1 also runs in the same Update.
            if (count > 4)
                state = 1;
        }
        if(state == 1)
        {
            transform.Translate(speed * Time.deltaTime * new Vector3(1f, 0f, 0f));
            Vector3 p = Player.instance.transform.position;
            if (Mathf.Abs(p.y - transform.position.y) < 0.4f)
            {
                // The horizontal direction is fixed once, when the player comes within 0.4 units
                // of the same height.
                dir = (p.x > transform.position.x) ? 1 : -1;
                state = 2;
            }
        }
        if(state == 2)
        {
            transform.position += speed * Time.deltaTime * new Vector3(dir, 0f, 0f);
        }
    }
}
