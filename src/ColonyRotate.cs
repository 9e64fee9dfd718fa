/*
 * Fades a sprite in from transparent over five seconds and turns it clockwise at five degrees per
 * second.
 */
using UnityEngine;

public class ColonyRotate : MonoBehaviour
{
    SpriteRenderer sr;
    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        Color col = sr.color;
        col.a = 0;
        sr.color = col;
    }

    // Update is called once per frame
    void Update()
    {
        Color col = sr.color;
        col.a += Time.deltaTime / 5f;
        col.a = Mathf.Clamp01(col.a);
        sr.color = col;

        transform.Rotate(0, 0, Time.deltaTime * -5);
    }
}
