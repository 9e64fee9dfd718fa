/*
 * Drives a turret whose shots come from EmitPoint. It idles until the player is in front along
 * Direction, then locks and charges for 0.3 s. It fires spread bursts until a Rank-based shot
 * count is passed or the player moves behind, then cools down for 1 s. If EmitPoint is destroyed,
 * it explodes once, turns into its broken sprites and does nothing more. All waits share the timer
 * t through waiting.
 */
using UnityEngine;

public class Moai : MonoBehaviour
{
    public Sprite[] sprites;
    public GameObject Bullet;
    public GameObject explode;
    public Transform EmitPoint; // 座標だけ見とる
    public int state; // 0:待機,1:詠唱ちう,2:絞リアゲテ,3:照射中
    private Vector3 Direction; // 初期に向いてた方向
    public Vector3 PreDirection = new Vector3(0f, 0f, 0f); // Inspector上
    SpriteRenderer sr;
    private int count; // 射撃回数
    bool Lock = false; // ロック中
    private float t; // Timer
    private int headLost; // 首取れてる
    private Collider2D col; // 当たり判定用
    private Collider2D ThisCol; // 当たり判定用

    void Start()
    {
        // If PreDirection is zero, Direction stays zero, every dot product is 0, and the turret
        // never starts.
        Direction = PreDirection.normalized;
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[0];
        // The first child's collider is switched on only from lock-on until the end of a burst.
        col = transform.GetChild(0).GetComponent<Collider2D>();
        ThisCol = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if (EmitPoint == null)
        {
            // headLost marks that the head-loss explosion has already played, so it happens only
            // once.
            if (headLost == 0)
            {
                if(explode)
                {
                    Instantiate(explode, transform.position, Quaternion.identity);
                }
                sr.sprite = sprites[2];
                headLost = 1;
                t = 0f;
            }
            // After 0.1 s the turret's own collider goes off and the final sprite shows. This
            // branch returns early on every frame from then on.
            if (waiting(0.1f))
            {
                ThisCol.enabled = false;
                sr.sprite = sprites[3];
            }
            return;
        }
        if (state == 0)
        {
            col.enabled = false;
            sr.sprite = sprites[0];
            Vector3 toPlayer = Player.instance.transform.position - transform.position;
            // A positive dot means the player is in the half-space Direction points into.
            float dot = Vector3.Dot(Direction, toPlayer);
            if (0f < dot && !Lock)
            {
                state = 1;
            }
        }
        if(state == 1)
        {
            col.enabled = true;
            Lock = true;
            t = 0f;
            sr.sprite = sprites[1];
            state += 1;
        }
        if (state == 2)
        {
            sr.sprite = sprites[1];
            if (waiting(0.3f))
                state += 1;
        }
        if (state == 3)
        {
            // The wait between shots is 0.2 s at Rank 1 and shrinks toward 0.03 s as Rank grows.
            if (waiting(0.03f + 0.17f / GameManager.instance.Rank))
            {
                Vector3 target = Player.instance.transform.position;
                float v = 5f - 2f / GameManager.instance.Rank;
                float angle = Mathf.Atan2(target.y - transform.position.y, target.x - transform.position.x);
                // Up to 0.3 rad of random spread is added before snapping, so shots land on one of
                // the nearby 15 degree steps.
                angle += Random.Range(-0.3f, 0.3f);
                angle = Mathf.Round(angle * 3.81972f) * 0.2618f;
                var bullet = Instantiate(Bullet, EmitPoint.position, Quaternion.identity);
                bullet.GetComponent<LinearMove>().vel = new Vector3(v * Mathf.Cos(angle), v * Mathf.Sin(angle), 0f);
                count += 1;
            }
            Vector3 toPlayer = Player.instance.transform.position - transform.position;
            float dot = Vector3.Dot(Direction, toPlayer);
            // 45 / Rank is integer division, so the burst ends after 6 shots at Rank 1, 29 at Rank
            // 2 and 36 at Rank 3.
            if (50 - 45 / GameManager.instance.Rank < count || dot < 0)
            {
                count = 0;
                state = 4;
                sr.sprite = sprites[0];
                col.enabled = false;
            }
        }
        if (state == 4 && waiting(1.0f))
        {
            state = 0;
            Lock = false;
        }
    }

    /// <summary>
    /// Returns true once t passes limit and resets t to zero; every state uses the same t.
    /// </summary>
    bool waiting(float limit)
    {
        if (limit < t)
        {
            t = 0f;
            return true;
        }
        else
            return false;
    }
}
