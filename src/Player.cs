/*
 * Controls the player ship: arrow keys set a Rigidbody velocity, Z and X fire bullets, laser
 * bursts and missiles from the ship and its options, C applies the power-up highlighted by
 * collected capsules, and hits lead to blinking invulnerability or death. Start restores the
 * upgrades GameManager snapshots every frame, so they carry across scenes. Each move is recorded
 * in optionInfo for the trailing options, while shieldCount, kept by Shield objects, decides
 * whether the shield slot is open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    public static Player instance;
    public AudioSource Audio;
    public AudioClip ShotSE;
    public AudioClip LaserSE;
    public AudioClip DamageSE;
    public AudioClip DropSE;
    public AudioClip PowerSE;
    public AudioClip ExtendSE;
    /// <summary>
    /// Each Shield adds one on start and removes one when destroyed.
    /// </summary>
    public int shieldCount = 0;
    /// <summary>
    /// Highlighted power-up slot from 0 to 6, or -1 when none is highlighted.
    /// </summary>
    public int selectedPowerUp = -1;
    public float speed = 1f;
    public float laserDuration = 0.5f;
    public float LaserGap = 0.05f;
    public int laserCount = 5;
    public int optionDistance = 100;
    public GameObject bullet;
    public GameObject bullet2;
    public GameObject laser;
    public GameObject missile;
    public GameObject Shield;
    public AnimateState animateState;
    public Collider2D damagePoint;
    public int maxMissile = 0;
    public bool doubleBullet = false;
    public bool laserEnabled = false;
    public Option option;
    public int OptionCount = 0;
    public bool shieldEnabled = false;
    public Vector3 viewportPos;
    public int MovementState_V;
    /// <summary>
    /// Only bullets parented under bulletCounter count toward this limit, so option shots and
    /// second bullets are not limited.
    /// </summary>
    int maxBullet = 2;
    /// <summary>
    /// Counts segments of the current laser burst; a burst runs while it is below laserCount, and
    /// pressing Z resets it to 0.
    /// </summary>
    int laserShot = 114514;
    Transform bulletCounter;
    Transform missileCounter;
    Transform laserTrack;
    Vector3 pos;
    public OptionInfo optionInfo = new OptionInfo();
    Vector3 vel = Vector3.zero;
    Vector3 prevPos;
    public Vector3 deltaPos;

    // Laser
    float laserLock = 0f;
    float laser_t = 0f;

    // Combined control
    int savedOptionCount;

    /// <summary>
    /// Seconds of invulnerability left after a hit; a negative value means the ship can be hit.
    /// </summary>
    float invulnerable = -1;
    float squishGuide = -1;
    SpriteRenderer sr;
    float damageShake;
    public int HitCount;

    bool DeadFlag = false;
    float t = 0;

    Rigidbody2D rb;
    void Start()
    {
        instance = this;

        bulletCounter = GameObject.Find("PlayerBulletCounter").transform;
        missileCounter = GameObject.Find("PlayerMissileCounter").transform;
        laserTrack = GameObject.Find("PlayerTrack").transform;

        pos = transform.position;

        optionInfo.Init(pos.x, pos.y, this);

        rb = GetComponent<Rigidbody2D>();
        GameManager.instance.player = this;
        StartCoroutine(DelayedStart());

        // Restore upgrades saved by GameManager; isEmpty marks a slot as taken so C cannot buy it
        // again.
        selectedPowerUp = GameManager.instance.Mem_Power;
        speed = GameManager.instance.Mem_Speed;
        maxMissile = GameManager.instance.Mem_Missile;
        doubleBullet = GameManager.instance.Mem_Double;
        laserEnabled = GameManager.instance.Mem_Laser;
        savedOptionCount = GameManager.instance.Mem_Option;
        shieldEnabled = GameManager.instance.Mem_Shield;

        if (maxMissile != 0) animateState.isEmpty[1] = true;
        // Double shot and laser exclude each other, so taking one reopens the other's slot.
        if (doubleBullet)
        {
            animateState.isEmpty[2] = true;
            animateState.isEmpty[3] = false;
        }
        else if (laserEnabled)
        {
            animateState.isEmpty[3] = true;
            animateState.isEmpty[2] = false;
        }
        if (savedOptionCount >= 4) animateState.isEmpty[4] = true;
        for (int i = 0; i < savedOptionCount; i++) option.AddOption();
        if (shieldEnabled == true)
        {
            shieldEnabled = true;
            // Two shields above and below the ship with opposite offsets; each follows the player
            // by itself.
            Instantiate(Shield, gameObject.transform.position + new Vector3(0.8f, 0.3f, 0f), Quaternion.identity).GetComponent<Shield>().OffSet = 0.3f;
            Instantiate(Shield, gameObject.transform.position + new Vector3(0.8f, -0.3f, 0f), Quaternion.identity).GetComponent<Shield>().OffSet = -0.3f;
            animateState.isEmpty[5] = true;

        }
        sr = GetComponent<SpriteRenderer>();
    }

    IEnumerator DelayedStart()
    {
        yield return null;
    }

    void Update()
    {
        // Once dead the ship stays hidden, input is ignored and the GameOver scene loads after 2
        // seconds.
        if(DeadFlag)
        {
            t += Time.deltaTime;
            sr.enabled = false;
            if(t > 2f)
            {
                SceneManager.LoadScene("GameOver");
            }
            return;
        }

        animateState.Redraw(selectedPowerUp);

        OptionCount = option.transform.childCount;

        vel = new Vector3(0, 0, 0);
        viewportPos = Camera.main.WorldToViewportPoint(transform.position);
        
        MovementState_V = 0;
        if (Input.GetKey(KeyCode.RightArrow) && (viewportPos.x <= 0.95f))
        {
            vel.x += speed;
        }
        if (Input.GetKey(KeyCode.LeftArrow) && (viewportPos.x >= 0.05f))
        {
            vel.x -= speed;
        }

        if (!StageScroll.instance.VerticalScroll)
        {
            if (Input.GetKey(KeyCode.DownArrow) && (viewportPos.y >= 0.05f))
            {
                vel.y -= speed;
            }
            if (Input.GetKey(KeyCode.UpArrow) && (viewportPos.y <= 0.95f))
            {
                vel.y += speed;
            }
        }
        else
        {
            // In vertical scroll mode the y axis is not clamped; moving into the lower or upper
            // 30% of the screen sets MovementState_V, which CameraScroll uses to move the camera
            // along. Up assigns rather than adds, so it wins when both keys are held.
            if (Input.GetKey(KeyCode.DownArrow))
            {
                vel.y -= speed;
                if(viewportPos.y <= 0.3f)
                    MovementState_V = 1;
            }
            if (Input.GetKey(KeyCode.UpArrow))
            {
                vel.y = speed;
                if (viewportPos.y >= 0.7f)
                    MovementState_V = -1;
            }
        }

        // While squishGuide is not negative, input is replaced by a push to the right at 13 units
        // per second.
        if (squishGuide >= 0)
        {
            vel = transform.right * 13;
        }
        squishGuide -= Time.deltaTime;

        rb.velocity = vel;
        
        
        pos = transform.position;
        // Options record a sample only when the ship moved, so they hold still while it does.
        deltaPos = prevPos - pos;
        if (prevPos != pos)
            optionInfo.Apply(pos.x, pos.y);
        prevPos = pos;

        laser_t += Time.deltaTime;
        if (laserEnabled)
        {
            // laserLock is the cooldown between bursts: with LaserGap 0.05 and laserCount 5 a
            // burst spawns five segments over about 0.25 s, and laserDuration 0.5 allows the next
            // burst half a second after the last one began.
            laserLock -= Time.deltaTime;
            if (Input.GetKey(KeyCode.Z))
            {
                if (laserLock <= 0)
                {
                    laserLock = laserDuration;
                    laserShot = 0;
                    Audio.PlayOneShot(LaserSE);
                }
            }
            if (laserShot < laserCount)
            {
                if (LaserGap < laser_t)
                {
                    laser_t = 0;
                    // Segments are children of the track object so LaserMove keeps them at its
                    // height; each option adds its own segment.
                    Instantiate(laser, laserTrack);

                    option.FireLaser();
                    laserShot++;
                }
            }  
        }
        else if (Input.GetKeyDown(KeyCode.Z) && bulletCounter.childCount < maxBullet)
        {
            // Without the laser each Z press fires one main bullet while fewer than maxBullet are
            // alive; double shot adds bullet2 from the ship and every option.
            Audio.PlayOneShot(ShotSE);
            GameObject bulletObj = Instantiate(bullet, pos, Quaternion.identity);
            bulletObj.transform.parent = bulletCounter;

            option.FireBullet();
            if (doubleBullet)
            {
                Instantiate(bullet2, pos, Quaternion.identity);
                option.FireBullet2();
            }
        }
        // Missiles are limited the same way through missileCounter; maxMissile stays 0 until the
        // missile power-up sets it to 1.
        if (Input.GetKeyDown(KeyCode.X) && missileCounter.childCount < maxMissile)
        {
            GameObject missileObj = Instantiate(missile, pos, Quaternion.identity);
            missileObj.transform.parent = missileCounter;
            option.FireMissile();
        }
        
        // shieldEnabled follows the live shield count, reopening the shield slot once both shields
        // are gone.
        if(shieldCount == 0)
        {
            shieldEnabled = false;
            animateState.isEmpty[5] = false;
            
        }
        else
        {
            shieldEnabled = true;
            animateState.isEmpty[5] = true;
        }

        // A power-up applies only when a slot is highlighted and not taken, and the highlight is
        // then cleared. Speed and extra life never mark their slots taken, so they can be bought
        // repeatedly.
        if (Input.GetKeyDown(KeyCode.C) && selectedPowerUp != -1 && !animateState.isEmpty[selectedPowerUp])
        {
            switch (selectedPowerUp)
            {
                case 0:
                    Audio.PlayOneShot(PowerSE);
                    speed += 2f;
                    break;
                case 1:
                    maxMissile = 1;
                    Audio.PlayOneShot(PowerSE);
                    animateState.isEmpty[1] = true;
                    break;
                case 2:
                    Audio.PlayOneShot(PowerSE);
                    doubleBullet = true;
                    laserEnabled = false;
                    animateState.isEmpty[2] = true;
                    animateState.isEmpty[3] = false;
                    break;
                case 3:
                    Audio.PlayOneShot(PowerSE);
                    doubleBullet = false;
                    laserEnabled = true;
                    animateState.isEmpty[3] = true;
                    animateState.isEmpty[2] = false;

                    break;
                case 4:
                    Audio.PlayOneShot(PowerSE);
                    option.AddOption();
                    if (option.transform.childCount >= 4) animateState.isEmpty[4] = true;
                    break;
                case 5://shield
                    Audio.PlayOneShot(PowerSE);
                    shieldEnabled = true;
                    // These shields spawn off to the side and ease toward the ship through
                    // Shield's own movement.
                    Instantiate(Shield, new Vector3(8, 8, 1), Quaternion.identity).GetComponent<Shield>().OffSet = 0.3f;
                    Instantiate(Shield, new Vector3(8, -8, 1), Quaternion.identity).GetComponent<Shield>().OffSet = -0.3f;
                    animateState.isEmpty[5] = true;
                    break;
                case 6://ExtraLife
                    Audio.PlayOneShot(ExtendSE);
                    GameManager.instance.Life += 3;
                    break;
                default:
                    break;
            }
            selectedPowerUp =-1;
            animateState.Redraw(-1);
        }

        // During invulnerability the sprite toggles every 0.1 s: 2.95 s gives 29, odd, so visible,
        // while 2.85 s gives 28, hidden.
        if(invulnerable >= 0)
        {
            sr.enabled = (((int)(invulnerable * 10)) & 1) == 1;
        }
        else
        {
            sr.enabled = true;
            // Being pushed past the left screen edge while vulnerable counts as a squish, which
            // kills outright.
            if(viewportPos.x < 0)
            {
                Die(true);
            }
        }

        invulnerable -= Time.deltaTime;
    }

    void FixedUpdate()
    {
        // The camera child jumps randomly by up to damageShake per axis, and the shake decays by
        // 0.8 per physics step, so 1.0 falls to about 0.11 after ten steps.
        CameraScroll.instance.transform.GetChild(0).localPosition = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * Mathf.Max(0, damageShake);
        damageShake *= 0.8f;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Drop")
        {
            GameManager.instance.Score += 100;
            Audio.PlayOneShot(DropSE);
            // Each capsule moves the highlight one slot along, wrapping from 6 to 0; the first
            // capsule after -1 lands on speed.
            selectedPowerUp++;
            if (selectedPowerUp >= 7)
            {
                selectedPowerUp = 0;
            }
            animateState.Redraw(selectedPowerUp);
            Destroy(collision.gameObject);
        }
        if(collision.tag == "EnemyBullet")
        { 
            Die(false);
        }
    }

    /// <summary>
    /// Shared by bullet hits and squishes, and ignored while invulnerable. A normal hit costs a
    /// life and kills only when Life falls below 0: with Life 1 the first hit leaves 0 and the next
    /// kills. A squish kills at once. HitCount feeds into GameManager's rank.
    /// </summary>
    void Die(bool squished)
    {
        if(DeadFlag)
        {
            return;
        }
        if(invulnerable < 0)
        {
            HitCount++;
            Audio.PlayOneShot(DamageSE);
            transform.GetChild(0).GetComponent<ParticleSystem>().Emit(30);
            damageShake = 1.0f;
            GameManager.instance.Life--;
            if (GameManager.instance.Life < 0 | squished)
            {
                DeadFlag = true;
            }
            invulnerable = 3;
            if (squished == true) squishGuide = .35f;
        }
    }
}
