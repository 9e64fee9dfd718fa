/*
 * Runs an enemy that surfaces and then dives. It plays its sprites one per interval with its
 * collider and GeneralEnemy off, so it cannot be hit. On the last frame it switches both on and
 * fixes one aim at the player, snapped to 15 degrees. It then travels in that straight line for
 * good.
 */
using UnityEngine;

public class Placto : MonoBehaviour
{
    public float interval = 0.1f;
    public Sprite[] sprites;
    private int State; // 0:浮上ちう 1:発射準備ちう 2:発射ちう
    Vector3 pos;
    private BoxCollider2D col;
    private SpriteRenderer sr;
    private GeneralEnemy GE;
    float t, v, angle;
    int idx;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[0];
        col = GetComponent<BoxCollider2D>();
        col.enabled = false;
        GE = GetComponent<GeneralEnemy>();
        GE.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if(State == 0) // 浮上ちう
        {
            // Both are turned off again on every surfacing frame, not only in Start.
            col.enabled = false;
            GE.enabled = false;
            if (t < interval) return;
            t -= interval;
            idx += 1;
            // idx is clamped to the last sprite, and that sprite is shown from then on.
            if (idx >= sprites.Length)
            {
                idx = sprites.Length - 1;
                State = 1;
            }
        }
        else if(State == 1) // 発射前ちう
        {
            col.enabled = true;
            GE.enabled = true;
            pos = Player.instance.transform.position;
            // 2 / (Rank + 1) is integer division, so speed is 4 at Rank 1 and 5 from Rank 2 up.
            v = 5 - 2 / (GameManager.instance.Rank + 1);
            angle = Mathf.Atan2(pos.y - transform.position.y, pos.x - transform.position.x);
            angle = Mathf.Round(angle * 3.81972f) * 0.2618f;
            State = 2;
        }
        else // 発射ちう
        {
            transform.position += Time.deltaTime * new Vector3(v * Mathf.Cos(angle), v * Mathf.Sin(angle), 0f);
        }
        sr.sprite = sprites[idx];
    }

}
