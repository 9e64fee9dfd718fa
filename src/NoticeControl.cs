/*
 * Runs the tentacled ship boss through an entrance, a fight and a destruction sequence, driven by
 * the AppearState and DesState counters that Update advances against the shared timer t. During
 * entry and fight, TentacleUpdate chains segments from their start points to two covers, and
 * CannonUpdate sends those covers to random points and back. Once in place, the Core scripts are
 * enabled and physics takes over; the ship follows the player vertically and fires lasers while
 * nearly still. CoreDestroyed flags destruction and flings the parts, after which Update plays out
 * flashes, shaking, darkening and the scene change.
 */
using UnityEngine;

public class NoticeControl : MonoBehaviour
{
    //TentacleUpdate
    public Transform Root;
    public Rigidbody2D RootRigidBody2D;
    public Transform[] Tentacle_Above;
    public Transform[] Tentacle_Under;
    public Transform[] Cover;
    //BulletUpdate
    public MonoBehaviour[] Core;
    public GameObject EnemyLaser;
    public GameObject explode;
    public GameObject explode2;
    public Transform[] LaserPos;
    public Transform[] TentStartPos;
    public Transform[] parts;
    public Transform[] parts2;
    public SpriteRenderer[] Rootsr;
    public FlushController flush;
    private int cannonState=0;
    public AudioClip sound;
    AudioSource audioSource;
    public string NextScene;
    public GameManager GM;
    bool Destroyed;
    int DesState;
    float t;
    int AppearState;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = this.GetComponent<AudioSource>();
        
    }

    // Update is called once per frame
    [System.Obsolete]
    void Update()
    {
        t += Time.deltaTime;
        // State 0 moves to 1 on the first frame; state 1 animates in place for 2 s.
        if (AppearState == 0)
        {
            AppearState = 1;
        }
        if(AppearState == 1)
        {
            TentacleUpdate();
            CannonUpdate();
            if (t > 2)
            {
                AppearState = 2;
            }
        }
        if(AppearState == 2)
        {
            TentacleUpdate();
            CannonUpdate();
            // Moves Root by deltaTime times the remaining gap to x 2.6, so it slows as it nears;
            // from x 0 at 60 fps the first step is about 0.043.
            Root.position += Time.deltaTime * new Vector3(2.6f - Root.position.x, 0, 0);
            // The check reads this object's position, not Root's; passing it enables every Core
            // script and hands Root to the physics engine.
            if(transform.position.x > 2.5f)
            {
                for (int k = 0; k < Core.Length; k++)
                {
                    Core[k].enabled = true;
                }
                AppearState = 3;
                RootRigidBody2D.isKinematic = false;
            }
        }
        else if(AppearState == 3)
        {
            if (!Destroyed)
            {
                TentacleUpdate();
                // Movement and laser volleys run only while vertical speed is under 0.1, so a
                // volley fires on every such frame.
                if (Mathf.Abs(RootRigidBody2D.velocity.y) < 0.1f)
                {
                    BossMovement();
                    BulletUpdate();

                }
                CannonUpdate();
            }
            else
            {
                // Destruction steps: a flash and an explosion, 3 s of shaking and darkening, a
                // second flash, removal of parts, then after 5 s the scene change.
                if (DesState == 0)
                {
                    flush.Flash();
                    // Saves the centre that the shake in step 1 jitters around.
                    pos = Root.position;
                    if (explode2)
                        Instantiate(explode2, new Vector3(transform.position.x, transform.position.y, transform.position.z + 3), Quaternion.identity);
                    DesState++;
                    t = 0;
                }

                if (DesState == 1)
                {
                    // Each frame places Root within 0.2 of the saved position, so the shake never
                    // drifts.
                    Root.position = pos + new Vector3(Random.Range(-0.2f, +0.2f), Random.Range(-0.2f, +0.2f), 0);
                    for (int i = 0; i < Rootsr.Length; i++)
                    {
                        Rootsr[i].color = Color.Lerp(Rootsr[i].color, Color.black, Time.deltaTime);
                    }
                    if (t > 3)
                    {
                        DesState++;
                    }
                }

                if (DesState == 2)
                {
                    flush.Flash();
                    DesState++;
                }

                if (DesState == 3)
                {
                    for (int i = 0; i < parts.Length; i++)
                    {
                        // Null checks skip entries that are missing or already destroyed.
                        if (parts[i] != null)
                        {
                            Destroy(parts[i].gameObject);
                        }
                    }
                    for (int i = 0; i < parts2.Length; i++)
                    {
                        if (parts2[i] != null)
                        {
                            Destroy(parts2[i].gameObject);
                        }
                    }
                    DesState++;
                    t = 0;
                }

                if (DesState == 4)
                {
                    if (t > 5)
                    {
                        GM.ChangeScene(NextScene);
                        Destroy(Root.gameObject);
                    }
                }
            }
        }
    }

    void BossMovement()
    {
        Vector3 playerPos = Player.instance.transform.position;
        if(playerPos.y > transform.position.y)
        {
            // A constant force of 60 up or down toward the player's height; equal heights apply
            // none.
            RootRigidBody2D.AddForce(new Vector2(0f, 60f));
        }
        else if(playerPos.y < transform.position.y)
        {
            RootRigidBody2D.AddForce(new Vector2(0f, -60f));
        }
    }

    [System.Obsolete]
    void TentacleUpdate()
    {
        for (int j = 0; j < Tentacle_Above.Length; j++)
        {
            // Each segment turns to face its cover, with the Atan2 angle passed to EulerAngles as
            // radians.
            float roa = Mathf.Atan2(Cover[0].position.y - Tentacle_Above[j].position.y, Cover[0].position.x - Tentacle_Above[j].position.x);
            Tentacle_Above[j].rotation = Quaternion.EulerAngles(0f, 0f, roa);
        }
        for (int j = 0; j < Tentacle_Under.Length; j++)
        {
            float rua = Mathf.Atan2(Cover[1].position.y - Tentacle_Under[j].position.y, Cover[1].position.x - Tentacle_Under[j].position.x);
            Tentacle_Under[j].rotation = Quaternion.EulerAngles(0f, 0f, rua);
        }
        for (int j = 0; j < Tentacle_Above.Length; j++)
        {
            // Spreads segments evenly from start to cover: with 5 segments a is 0, 0.25, 0.5, 0.75
            // and 1.
            float a = j / (float)(Tentacle_Above.Length - 1);
            Tentacle_Above[j].position = Vector3.Lerp(TentStartPos[0].position, Cover[0].position, a);
        }
        for (int j = 0; j < Tentacle_Under.Length; j++)
        {
            float a = j / (float)(Tentacle_Under.Length - 1);
            Tentacle_Under[j].position = Vector3.Lerp(TentStartPos[1].position, Cover[1].position, a);
        }



    }
    void BulletUpdate()
    {
        audioSource.PlayOneShot(sound);
        for (int i = 0; i < LaserPos.Length; i++)
        {
            Instantiate(EnemyLaser, new Vector3(LaserPos[i].position.x - 0.3f, LaserPos[i].position.y, LaserPos[i].position.z + 0.1f), Quaternion.identity);
        }
    }


    Vector3 target1;
    Vector3 target2;
    Transform aboveParent;
    Transform underParent;
    Vector3 pos;
    int returnFrames;
    public Transform[] ReturnTGT;

    void CannonUpdate()
    {
        // Picks integer x targets from -2 to 3, since Random.Range with int arguments excludes the
        // maximum, and detaches the covers so they move in world space.
        if (cannonState == 0)
        {
            target1 = new Vector3(Random.Range(-2, 4), 3.3f, 0f);
            target2 = new Vector3(Random.Range(-2, 4), -3.3f, 0f);
            aboveParent = Cover[0].parent;
            underParent = Cover[1].parent;
            cannonState++;
            Cover[0].SetParent(null);
            Cover[1].SetParent(null);
        }
        if (cannonState == 1)
        {
            // Eases each cover by 80 percent of the remaining gap per second; only Cover[0] coming
            // within 0.01 ends this phase.
            Cover[0].position += Time.deltaTime * (target1 - Cover[0].position) * 0.8f;
            Cover[1].position += Time.deltaTime * (target2 - Cover[1].position) * 0.8f;
            if (Vector3.Magnitude(target1 - Cover[0].position) <= 0.01)
            {
                cannonState = 2;
                returnFrames = 0;
            }
        }
        if (cannonState == 2)
        {

            // Return speed grows with returnFrames, which climbs by one per frame up to 10000; at
            // returnFrames 100 the step is the whole gap per second.
            Cover[0].position += 0.01f * Time.deltaTime * returnFrames * (ReturnTGT[0].position - Cover[0].position);
            Cover[1].position += 0.01f * Time.deltaTime * returnFrames * (ReturnTGT[1].position - Cover[1].position);
            returnFrames++;
            if (returnFrames > 10000)
            {
                returnFrames = 10000;
            }
            // Both covers must be back within 0.01 before new targets are chosen.
            if (Vector3.Magnitude(ReturnTGT[0].position - Cover[0].position) <= 0.01 && Vector3.Magnitude(ReturnTGT[1].position - Cover[1].position) <= 0.01)
            {
                cannonState = 0;
            }
        }
    }

    /// <summary>
    /// Sets Destroyed, which switches Update to the DesState steps, and detaches each part,
    /// spawning an explosion and flinging it with a random impulse and spin if it has a
    /// Rigidbody2D.
    /// </summary>
    public void CoreDestroyed()
    {
        Destroyed = true;
        foreach(Transform part in parts)
        {
            part.SetParent(null);
            Rigidbody2D rb = part.GetComponent<Rigidbody2D>();
            if(explode)
                Instantiate(explode, part.position, Quaternion.identity);
            if (rb != null) {
                rb.isKinematic = false;
                Vector2 force = Random.insideUnitCircle.normalized;
                rb.AddForce(force * Random.Range(0.3f, 2f), ForceMode2D.Impulse);
                rb.AddTorque(Random.Range(-0.3f, 0.3f), ForceMode2D.Impulse);
            }
        }
    }
}
