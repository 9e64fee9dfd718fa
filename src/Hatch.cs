/*
 * Runs a spawner as a looping state machine: it waits EmitInterval, plays the sprites forward to
 * open, releases seven copies of Enemy EnemyInterval apart, plays them backward to close, then
 * starts over. One timer t drives every phase, and each phase subtracts its own interval from it.
 */
using UnityEngine;

public class Hatch : MonoBehaviour
{
    private SpriteRenderer sr;
    public Sprite[] sprites;
    public GameObject Enemy;
    public float AnimInterval = 0.1f, EmitInterval=1f, EnemyInterval=0.3f;

    private int state; // 0で停止状態,2で開いた状態
    private int anim;
    private float t;
    private int count; // 何匹出したか数える

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[0];
    }

    // Update is called once per frame
    void Update()
    {
        // The sprite is set before the state changes, so each frame shows the frame index chosen
        // on the previous Update.
        sr.sprite = sprites[anim];
        if(state == 0 && EmitInterval < t) // 待ち
        {
            t -= EmitInterval;
            state = 1;
        }
        if(state == 1 && AnimInterval < t) // 開く
        {
            anim += 1;
            t -= AnimInterval;
            // Stepping past the last sprite clamps anim back and resets count, so every opening
            // releases exactly seven enemies.
            if (sprites.Length - 1 < anim)
            {
                anim = sprites.Length - 1;
                state = 2;
                count = 0;
            }
        }
        if(state == 2) // 吐き出す
        {
            if (EnemyInterval < t)
            {
                Instantiate(Enemy, transform.position, transform.rotation);
                t -= EnemyInterval;
                count++;
            }
            if (count == 7) state = 3;
        }
        if(state == 3 && AnimInterval < t) // 閉じる
        {
            anim -= 1;
            t -= AnimInterval;
            if (anim < 0)
            {
                state = 0;
                anim = 0;
            }
        }
        t += Time.deltaTime;
        // The hatch is removed once its position reaches the left edge of the view (viewport x of
        // 0 or less).
        if(Camera.main.WorldToViewportPoint(transform.position).x <= 0)
        {
            Destroy(gameObject);
        }
    }
}
