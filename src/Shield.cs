/*
 * Shield that eases toward a spot in front of the ship, absorbs enemy bullets for score and wears
 * down, registering itself in Player.shieldCount so the player knows when every shield is gone.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    public float OffSet;
    public Sprite[] sprites;
    public int Length = 4;

    SpriteRenderer sr;
    public float hp = 20;
    float max;
    float t1;
    float t2;
    int idx;
    int phase;

    // Start is called before the first frame update
    void Start()
    {
        Player.instance.shieldCount++;
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[0];
        max = hp;
    }

    // Update is called once per frame
    void Update()
    {
        t1 += Time.deltaTime;
        Vector3 pos = Player.instance.transform.position;
        // The vertical offset shrinks with health, so a worn shield closes in on the ship, moving
        // 20% of the remaining gap per frame.
        pos = pos + new Vector3(0.8f, hp / max * OffSet, 0);
        transform.position += 0.2f * (pos - transform.position);

        if(hp <= 0)
        {
            Player.instance.shieldCount--;
            Destroy(this.gameObject);
        }

        // The phase picks a row of four frames: hp 12 of 20 gives round(2) = 2, and anything past
        // 3 is held at 3.
        phase = (int)(Mathf.Round(5.0f * (1.0f - hp / max)));
        if (phase > 3)
            phase = 3;

        t2 += Time.deltaTime;
        if (t2 < 0.05f)
            return;
        t2 -= 0.05f;

        idx++;
        if (idx >= Length)
            idx = 0;

        sr.sprite = sprites[idx + 4 * phase];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("EnemyBullet")) // 衝突したのが弾の場合
        {
            Destroy(collision.gameObject);
            GameManager.instance.Score += 200;
            // Health drops at most once per 0.1 s, though every bullet is destroyed and scores.
            if (t1 > 0.1f)
            {
                hp -= 1;
                t1 = 0;
            }
        }
    }
}
