/*
 * Drives a missile that chooses its speed and sprite from its recent heading. MissileSmooth keeps
 * a ring of the last 15 positions, and each frame the missile compares its position with the one
 * recorded nine updates earlier; a nearly flat path selects speed2, a sloped one speed1.
 */
using UnityEngine;

public class MissileSmooth
{
    const int maxList = 15;
    float[] xList = new float[maxList];
    float[] yList = new float[maxList];
    const int amountBefore = 10;
    int head;

    public void Init(Vector3 pos)
    {
        for(int i = 0; i < maxList; i++)
        {
            xList[i] = pos.x;
            yList[i] = pos.y;
        }
    }

    public void Apply(Vector3 pos)
    {
        xList[head] = pos.x;
        yList[head] = pos.y;
        head++;
        if(head >= maxList)
        {
            head = 0;
        }
    }

    public Vector3 GetPos()
    {
        // Apply has already moved head past the newest sample, so head - 10 is nine writes before
        // it; with head 3 the index -7 wraps to 8.
        int i = head - amountBefore;
        i %= maxList;
        if (i < 0)
            i += maxList;
        return new Vector3(xList[i], yList[i], 0);
    }
}

public class MissileMovement : MonoBehaviour
{
    SpriteRenderer sr;
    Rigidbody2D rb;
    Vector3 pos;
    Vector3 diff = Vector3.zero;
    public Vector3 speed1 = new Vector3(8, -8, 0);
    public Vector3 speed2 = new Vector3(6, -6, 0);
    public Sprite[] sprites;
    public Transform debugRay;
    public MissileSmooth missileSmooth = new MissileSmooth();

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        pos = transform.position;
        // Seeding one unit up and left makes the first headings slope down-right, so speed1 is
        // used until real samples fill the ring.
        missileSmooth.Init(pos + new Vector3(-1, 1, 0));
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 posVP = Camera.main.WorldToViewportPoint(transform.position);
        if(posVP.y <= 0 || 1f <= posVP.y)
        {
            Destroy(this.gameObject);
        }

        pos = transform.position;
        missileSmooth.Apply(pos);
        diff = pos - missileSmooth.GetPos();

        // A diff of (1, -1) gives about 0.785 rad, which selects speed1 and turns the ray to -45
        // degrees.
        float angle = Mathf.Abs(Mathf.Atan2(diff.y, diff.x));
        debugRay.rotation = Quaternion.Euler(0, 0, -180.0f * angle / Mathf.PI);

        if(angle < 0.1f)
        {
            rb.velocity = speed2;
            sr.sprite = sprites[1];
        }
        else
        {
            rb.velocity = speed1;
            sr.sprite = sprites[2];
        }
        
        // The missile is removed once it has ended up left of where it was nine updates earlier.
        if(missileSmooth.GetPos().x > pos.x)
        {
            Destroy(gameObject);
        }

    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        collision.transform.CompareTag("Stage");
    }
}
