/*
 * Runs one boss arm. The hand fires along its own facing on a Rank-scaled timer. Each frame the
 * arm segments bend toward the player by RotationSpeed, up to RotationLimit. The root turns x1
 * times RotationSpeed degrees per frame, up to 60 degrees either side of its starting angle. When
 * Core is destroyed, every segment explodes and the arm removes itself.
 */
using UnityEngine;

public class TomyArm : MonoBehaviour
{
    public Transform Hand; // 腕が壊れたらこいつが落ちる
    public Transform Core; // こいつが落ちたら腕も消える
    public Transform[] ArmComponents; // CoreからHand間の構成ユニット
    public GameObject explode; // 爆発ビジュアル
    public GameObject Bullet;
    public float RotationSpeed = 0.1f, RotationLimit = 0.7f, x1 = 100f;
    public float BulletInterval = 0.5f;
    Vector3 Handpos = new Vector3(0f, 0f, 0f), Handup = new Vector3(0f, 0f, 0f);
    private float NowDir, RootRotation, Default, t;

    private void Start()
    {
        Default = transform.eulerAngles.z;
    }

    /// <summary>
    /// Called by Tomy on death. It skips segments that were already destroyed.
    /// </summary>
    public void suicide()
    {
        for (int i = 0; i < ArmComponents.Length; i++)
        {
            if(ArmComponents[i] != null)
            {
                if (explode)
                {
                    Instantiate(explode, ArmComponents[i].position, Quaternion.identity);
                }
                Destroy(ArmComponents[i].gameObject);
            }
        }
    }

    [System.Obsolete]
    void Update()
    {
        t += Time.deltaTime;
        // This cleanup matches suicide and also destroys the arm. Because Destroy is deferred, the
        // rest of this Update still runs this frame.
        if (Core == null)
        {
            for (int i = 0; i < ArmComponents.Length; i++)
            {
                if (ArmComponents[i] != null)
                {
                    if (explode)
                    {
                        Instantiate(explode, ArmComponents[i].position, Quaternion.identity);
                    }
                    Destroy(ArmComponents[i].gameObject);
                }
            }
            Destroy(this.gameObject);
        }
        // Handの座標
        {
            if (Hand != null)
            {
                Handpos = Hand.position;
                Handup = Hand.up;
                // With BulletInterval 0.5 and Rank 2, the hand fires every 1 s.
                if (t > 4f * BulletInterval / GameManager.instance.Rank)
                {
                    t = 0;
                    // 弾幕関連
                    // 正規化[rad](x 12/π round x π/12)
                    float ang = Mathf.Round(Hand.rotation.eulerAngles.z * Mathf.Deg2Rad * 3.81972f) * 0.2618f;
                    float vel = 5 - 3 / GameManager.instance.Rank;
                    // 発射!
                    var enm = Instantiate(Bullet, Hand.position - Vector3.forward, Quaternion.identity);
                    // cosθ sinθ -> rotation
                    enm.GetComponent<LinearMove>().vel = new Vector3(vel * Mathf.Cos(ang), vel * Mathf.Sin(ang), 0f);
                }
            }
        }
        // 正規化計算‥
        Vector3 target = Player.instance.transform.position;
        Vector3 direction = (target - Handpos).normalized;
        Vector3 rDirection = (target - this.transform.position).normalized;
        float dot = Vector3.Dot(Handup, direction);

        // NowDirを-RotationLimit~RotationLimitに置く
        if (Mathf.Abs(dot) >= 0.01f)
        {
            // The limit is checked before the step, so NowDir can end one step past it: with a
            // limit of 0.7 and a step of 0.1, it can reach 0.8.
            if (0 <= dot && NowDir <= RotationLimit)
            {
                NowDir += RotationSpeed;
            } else if(0 > dot && NowDir >= -RotationLimit)
            {
                NowDir -= RotationSpeed;
            }
        }

        // Armの回転
        for (int i = 0; i < ArmComponents.Length; i++)
        {
            if(ArmComponents[i] != null)
            {
                // Quaternion.EulerAngles takes radians, so NowDir is a bend in radians, and every
                // surviving segment gets the same local bend.
                ArmComponents[i].localRotation = Quaternion.EulerAngles(0f, 0f, NowDir);
            }

        }

        // Rootの回転
        float rDot = Vector3.Dot(this.transform.up, rDirection);
        // DeltaAngle gives the signed offset in degrees from the starting rotation, correct across
        // the 0/360 wrap.
        float rootAngle = Mathf.DeltaAngle(Default, transform.eulerAngles.z);
        if (Mathf.Abs(rDot) < 0.01f) return;
        if (0 <= rDot && rootAngle < 60f)
        {
            RootRotation = RotationSpeed;
            // With the defaults (x1 100, speed 0.1), the root turns 10 degrees per frame. Since
            // the limit is checked first, it can stop up to one step past 60.
            transform.Rotate(0f, 0f, x1 * RootRotation);
        }
        else if (0 > rDot && rootAngle > -60f) 
        {
            RootRotation = -RotationSpeed;
            transform.Rotate(0f, 0f, x1 * RootRotation);
        }
    }
}
