/*
 * Moves an enemy toward the player along the nearest of eight compass directions, at speed units
 * per second, and shows the matching sprite.
 */
using UnityEngine;

public class Scail : MonoBehaviour
{
    public Sprite[] sprites;
    SpriteRenderer sr;
    public float speed = 2f;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[0];
    }

    // Update is called once per frame
    void Update()
    {
        // 8方向に四捨五入して情報切り捨て
        Vector3 pos = Player.instance.transform.position;
        float ang = Mathf.Atan2(pos.y - transform.position.y, pos.x - transform.position.x);
        if (ang < 0f) ang += 2 * Mathf.PI;
        // The angle is rounded to an eighth of a turn. With the player straight below, ang becomes
        // 3pi/2, giving idx 6. Angles just under 2pi give idx 8, the same direction as 0, so
        // sprites needs nine entries.
        int idx = (int)(ang * 4f / Mathf.PI + 0.5f);
        ang = idx * Mathf.PI / 4f;
        transform.position += speed * Time.deltaTime * new Vector3(Mathf.Cos(ang), Mathf.Sin(ang), 0f);
        sr.sprite = sprites[idx];
    }
}
