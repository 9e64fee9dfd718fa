/*
 * Makes an enemy hop and shoot at the top of each jump. Whenever the ground ray hits, it jumps
 * with velocity (dir, 5). At the apex it freezes with gravity off and saves its velocity. It fires
 * 0.25 s later and resumes its fall at 0.5 s. The flags hovering and bulletOn keep the hover and
 * the shot to once per apex.
 */
using UnityEngine;

public class Panjam : MonoBehaviour
{
    Rigidbody2D rb;
    SpriteRenderer sr;
    public Sprite[] sprites;
    public GameObject enemyBullet;
    public LayerMask stageLayer;
    public int interval; // ジャンプまでの猶予
    public float dir;
    int count;
    float t;
    Vector2 apexVelocity;
    bool hovering, bulletOn = false;
    bool goingUp = false;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[0];
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if(isGrounded())
        {
            // This is set on every frame the short ray touches stageLayer, so the jump repeats
            // until the body leaves that range.
            rb.velocity = new Vector2(dir, 5f);
            count += 1;
        }

        if (rb.velocity.y > 0) goingUp = true;
        // 上っていて下がり始めた時
        if (goingUp && rb.velocity.y <= 0 && !bulletOn)
        {
            goingUp = false;

            count = 0;
            t = 0;
            // The saved velocity is restored when the hover ends, so the fall carries on from the
            // apex.
            apexVelocity = rb.velocity;
            rb.velocity = new Vector2(0f, 0f);
            rb.gravityScale = 0f;
            hovering = true;
            bulletOn = true;
            Debug.Log("最高点！");
        }

        if(t > 0.25f && hovering && bulletOn) // 落ち始め
        {
            bulletOn = false;
            Vector3 target = Player.instance.transform.position;
            float v = 5 - 3 / GameManager.instance.Rank;
            float angle = Mathf.Atan2(target.y - transform.position.y, target.x - transform.position.x);
            angle = Mathf.Round(angle * 3.81972f) * 0.2618f;
            // Below Rank 3 it fires one aimed shot; from Rank 3 up it fires a ring that ignores
            // the player's position.
            if (GameManager.instance.Rank < 3)
            {
                var enm = Instantiate(enemyBullet, transform.position - Vector3.forward, Quaternion.identity);
                enm.GetComponent<LinearMove>().vel = new Vector3(v * Mathf.Cos(angle), v * Mathf.Sin(angle), 0f);
            }
            else
            {
                // i steps through multiples of 15 degrees, and the step shrinks with Rank: Rank 3
                // steps by 6 (4 bullets), Rank 4 by 3 (8), Ranks 5 to 7 by 2 (12), and Rank 8 up
                // by 1 (24).
                for(int i = 0; i < 24; i += 1 + 5 / (GameManager.instance.Rank - 2))
                {
                    var enm = Instantiate(enemyBullet, transform.position - Vector3.forward, Quaternion.identity);
                    // cos(θ), sin(θ) -> cos(iκ), sin(iκ)
                    enm.GetComponent<LinearMove>().vel = new Vector3(v * Mathf.Cos(i * 0.2618f), v * Mathf.Sin(i * 0.2618f), 0f);
                }
            }
        }

        if(t > 0.5f && hovering) // たまがでた
        {
            t = 0;
            // Gravity is restored as 0.7 no matter what it was before the hover.
            rb.gravityScale = 0.7f;
            rb.velocity = this.apexVelocity;
            hovering = false;
        }

    }

    bool isGrounded()
    {
        return Physics2D.Raycast(this.transform.position, Vector2.down, 0.3f, this.stageLayer).collider != null;
    }
}
