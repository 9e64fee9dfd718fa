/*
 * Fades a sprite overlay: Flash sets it to opaque white, and each frame it moves 0.5 * deltaTime
 * of the way toward clear, so it fades smoothly without ever quite reaching zero.
 */
using UnityEngine;

public class FlushController : MonoBehaviour
{
    SpriteRenderer sr;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.color = Color.clear;
    }

    // Update is called once per frame
    void Update()
    {

        sr.color = Color.Lerp(sr.color, Color.clear, 0.5f * Time.deltaTime);

    }
    public void Flash()
    {
        sr.color = new Color(1, 1, 1, 1);
    }
}
