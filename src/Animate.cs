/*
 * Picks the sprite each frame from the arrow keys: Up shows up, Down shows down, and neither or
 * both show neutral.
 */
using UnityEngine;

public class Animate : MonoBehaviour
{
    public Sprite neutral, up, down; // アニメーション用スプライト
    
    SpriteRenderer sr;

    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        int state = 0;
        // Holding both keys cancels to zero, which falls through to the neutral sprite.
        if (Input.GetKey(KeyCode.UpArrow)) state++;
        if (Input.GetKey(KeyCode.DownArrow)) state--;
        if (state == 1) sr.sprite = up;
        else if (state == -1) sr.sprite = down;
        else sr.sprite = neutral;
    }
}
