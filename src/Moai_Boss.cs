/*
 * Drives the walking statue boss each frame: it walks toward the player, jumps when close, kicks
 * when the player is far left and sprays bullets when far right, while its head alternates between
 * two sprites and fires aimed shots when open. Animator parameters start the moves, and the public
 * fields Jump, Emit, Kick, State, RST, RST2 and death, never set in this class, report move phases
 * back. B and B2 latch one-off forces until RST or RST2 clears them, and death hands off to
 * GeneralBoss.onDeath.
 */
using UnityEngine;

public class Moai_Boss : MonoBehaviour
{
    public int State;
    public float velocity = 0.3f;
    public bool RST;
    public bool RST2;
    public bool Jump;
    public GeneralBoss GeneralBoss;
    public SpriteRenderer Head;
    public Sprite[] sprites;
    public Transform EmitPoint;
    public BoxCollider2D EmitCol;
    public GameObject Bullet;
    Animator anim;
    Rigidbody2D rb;
    float t;
    float t2;
    int headSprite;
    int count;
    public bool B;
    public bool B2;
    public bool death;

    public bool KickExecute;
    public bool EmitExecute;
    public int Emit;
    public int Kick;
    bool prevJump;
    bool IsGround;

    // Start is called before the first frame update
    void Start()
    {
        anim = this.GetComponent<Animator>();
        anim.SetInteger("WalkState", 0);
        anim.SetBool("Jump", false);
        anim.SetBool("Ku", false);
        anim.SetBool("Death", false);

        rb = this.GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (death) GeneralBoss.onDeath();
        if (!EmitPoint) return;
        if (RST) B = false;
        if (RST2) B2 = false;

        t += Time.deltaTime;
        t2 += Time.deltaTime;
        Vector3 plPos = Player.instance.transform.position;

        if (Emit == 0)
        {
            Head.sprite = sprites[headSprite];
            // With Rank 1, Log gives 0 and the head toggles every 1 s; this timer check only runs
            // while Emit is 0.
            if (waiting(Mathf.Log(GameManager.instance.Rank) + 1))
            {
                headSprite++;
                if (headSprite >= 2) headSprite = 0;
            }
        }
        
        if (headSprite == 1) EmitCol.enabled = true;
        else EmitCol.enabled = false;

        // The player 4 or more units to the left triggers a kick; 4 or more to the right triggers
        // the emit attack.
        if (plPos.x - transform.position.x <= -4) KickExecute = true;
        if (plPos.x - transform.position.x >= 4) EmitExecute = true;

        if(Mathf.Abs(transform.position.x - plPos.x) <= 1 && IsGround) anim.SetBool("Jump", true);
        else if (plPos.x <= transform.position.x) anim.SetInteger("WalkState", -1);
        else anim.SetInteger("WalkState", +1);

        // B latches, so the 0.5 lift and the 500 force apply once per jump until RST clears it.
        if (Jump && !B)
        {
            B = true;
            transform.position += new Vector3(0, 0.5f, 0f);
            rb.AddForce(new Vector3(0, 500f, 0f));
            anim.SetBool("Jump", false);
        }
        Vector3 speed = rb.velocity;

        if (EmitExecute)
        {
            EmitExecute = false;
            anim.SetBool("Emit", true);
        }
        // Outside the emit phase, horizontal speed is velocity times State, keeping the current
        // falling speed.
        if (Emit != 1)
        {
            speed = Vector3.zero;
            speed.x += velocity * State;
            speed.y = rb.velocity.y;
        }

        if (KickExecute)
        {
            KickExecute = false;
            anim.SetBool("Kick", true);
        }
        if (Kick == -1)
        {
            KickExecute = false;
            anim.SetBool("Kick", false);
        }
        if (Kick == 1 && !B2)
        {
            B2 = true;
            rb.AddForce(new Vector3(0, 400f, 0f));
        }
        if (Kick == 810) speed.x -= 10;

        rb.velocity = speed;
        // During emit a bullet spawns every frame aimed left, pi plus up to one radian of noise,
        // rounded onto steps of 0.2618; with Rank 2 its speed is 10 - 2/2 = 9.
        if (Emit == 1)
        {
            Head.sprite = sprites[1];
            rb.AddForce(new Vector3(7f, 0, 0));
            float bulletspd = 10 - 2 / GameManager.instance.Rank;
            float ang = Mathf.Round((Mathf.PI + Random.Range(-1f, 1f)) * 3.81972f) * 0.2618f;
            var spawn_bullet = Instantiate(Bullet, EmitPoint.position, Quaternion.identity);
            spawn_bullet.GetComponent<LinearMove>().vel = new Vector3(bulletspd * Mathf.Cos(ang),bulletspd * Mathf.Sin(ang), 0);
        }

        else if (Emit == 2)
        {
            EmitExecute = false;
            Head.sprite = sprites[0];
            anim.SetBool("Emit", false);
        }

        // Aimed shots need the head open and both timers; with Rank 1 the gap is 0.03 + 0.3 = 0.33
        // s.
        if( t2 > 0.03f + 0.3f / GameManager.instance.Rank && headSprite == 1 && t > 0.4f && Emit != 1)
        {
            t2 = 0;
            float bulletspd = 5 - 2 / GameManager.instance.Rank;
            float ang = Mathf.Atan2(plPos.y - transform.position.y, plPos.x - transform.position.x) + Random.Range(-0.3f, +0.3f);
            ang = Mathf.Round(ang * 3.81972f) * 0.2618f;

            var spawn_bullet2 = Instantiate(Bullet, EmitPoint.position, Quaternion.identity);
            spawn_bullet2.GetComponent<LinearMove>().vel = new Vector3(bulletspd * Mathf.Cos(ang),bulletspd * Mathf.Sin(ang), 0);
            count++;
        }
        // Cleared every frame, so IsGround is true only when OnTriggerStay2D reported contact
        // since the last Update.
        if (IsGround) IsGround = false;
    }

    bool waiting(float limit)
    {
        if (t > limit)
        {
            t = 0f;
            return true;
        }
        return false;
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        IsGround = true;
    }
    public void Death()
    {
        anim.SetBool("Death", true);
    }
}
