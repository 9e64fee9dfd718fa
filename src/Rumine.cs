/*
 * Runs a turret that faces up, or down when flipped. When the player is on its facing side, it
 * picks a sprite from the snapped aim angle and stores that angle. On its own timer it fires along
 * the most recent stored angle, so while the player is behind, the shots keep the old aim.
 */
using UnityEngine;

public class Rumine : MonoBehaviour
{
    public Sprite[] sprites;
    public GameObject enemyBullet;
    private float t;
    SpriteRenderer sr;
    float storedAngle;
    public float interval;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[0];
    }

    // Update is called once per frame
    void Update()
    {
        // プレイヤーと弾の角度(3.81972｜round)
        Vector3 target = Player.instance.transform.position;
        float angle = Mathf.Atan2(target.y - transform.position.y, target.x - transform.position.x);
        angle = Mathf.Round(angle * 3.81972f) * 0.2618f;
        // 裏表角度をいじる
        float facing = 90f;
        // A rotation z component of exactly 1 means the object is turned 180 degrees about z, so
        // it faces down instead.
        if (transform.rotation.z == 1f) facing = -90f;
        Vector3 direction= Quaternion.Euler(0f, 0f, facing) * new Vector3(1f, 0f, 0f);
        // This vector runs from the player to the turret, so a negative dot means the player is on
        // the side direction points to.
        Vector3 FromPlayer = transform.position - target;
        float dot = Vector3.Dot(direction, FromPlayer);
        if (dot < 0f) // 前にプレイヤーがいるか
        {
            // For an upward-facing turret with the player straight above (pi/2), this gives 6. A
            // flipped turret aiming straight down gets -6, and the added 12 also makes it 6, so
            // both orientations use indices 0 to 12.
            int spriteIndex = (int)(angle * 12f / Mathf.PI); // 何番目か見ます
            storedAngle = angle;
            if (transform.rotation.z == 1f)
                sr.sprite = sprites[12 + spriteIndex]; // 左向き
            else
                sr.sprite = sprites[spriteIndex]; // 右向き
        }

        // 射撃
        {
            t += Time.deltaTime;
            if (t < interval / GameManager.instance.Rank) return;

            // 3 / Rank is integer division, giving speeds 2, 4, 4 and then 5 for Ranks 1, 2, 3 and
            // up.
            float v = 5 - 3 / GameManager.instance.Rank;
            t -= interval / GameManager.instance.Rank;
            // The bullet spawns 0.2 units out along the facing direction.
            var enm = Instantiate(enemyBullet, transform.position - Vector3.forward + direction / 5f, Quaternion.identity);
            enm.GetComponent<LinearMove>().vel = new Vector3(v * Mathf.Cos(storedAngle), v * Mathf.Sin(storedAngle), 0f);
        }

    }
}
