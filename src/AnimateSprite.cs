/*
 * Cycles a SpriteRenderer through an array of sprites at a fixed interval, looping forever or, for
 * an explosion, playing once, then hiding the renderer and later destroying the object.
 */
using UnityEngine;

public class AnimateSprite : MonoBehaviour
{
    public Sprite[] sprites; // アニメーション用スプライト
    public float interval = 0.1f;
    public bool isExplode;
    SpriteRenderer sr;
    float t;
    float t2;
    bool isDead;
    int idx;

    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[0];
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if (t < interval) return;
        // Subtracting rather than zeroing keeps leftover time, so with interval 0.1 a 0.13 s frame
        // carries 0.03 into the next.
        t -= interval;
        idx++; // 経過時間が規定時間を超えたらindexをインクリメント
        if(idx >= sprites.Length)
        {
            if (isExplode) { sr.enabled = false; isDead = true; }
            else idx = 0; // indexが配列につまった場合はindexを0に戻す
        }
        if (!isDead) sr.sprite = sprites[idx]; // スプライトを更新する
        else
        {
            t2 += interval;
            if (t2 > 2) Destroy(this.gameObject);
        }
    }
}
