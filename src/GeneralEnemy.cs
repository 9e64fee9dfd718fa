/*
 * Handles an enemy's hit points, its death and its aimed fire. Player bullets entering the trigger
 * take one hp each, spaced by DamageInterval through the t2 timer. Update checks hp first and runs
 * the whole death sequence in one frame. A second timer, t, then fires one bullet at the player,
 * snapped to a 15 degree step.
 */
using UnityEngine;
using UnityEngine.Events;

public class GeneralEnemy : MonoBehaviour
{
    public float hp = 5, interval = 1f;
    public int point = 100;
    public AudioSource AudioSource;
    public AudioClip sound;// 被攻撃された時のsound
    public bool Muteki;// 無敵か
    public GameObject drop, explode, enemyBullet, ShotBack; // ShotBackは逆方向に飛ぶ弾幕
    public bool IsBossCore;// ボスの動きにリンクするか
    public UnityEvent BossComponent;// C言語の関数ポインタやん
    public bool IsDamageMovement; //近いとダメージ受ける敵用
    public UnityEvent DamageMovement;// interval=0.1でpanjam
    public float DamageInterval;
    public MonoBehaviourAccept[] activateOnDeath;

    private float t; // 弾用
    private float t2; // 被ダメ用

    void Start()
    {
        if (!AudioSource)
            AudioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        t2 += Time.deltaTime;
        // Muteki only blocks death, so hits can still push hp below zero; once Muteki is cleared,
        // the next frame kills the enemy.
        if (!Muteki && hp <= 0)
        {
            if (IsBossCore)
                BossComponent.Invoke();

            if (drop)
                Instantiate(drop, this.transform.position, Quaternion.identity);
            if (explode)
                Instantiate(explode, this.transform.position, Quaternion.identity);
            if (ShotBack)
                Instantiate(ShotBack, transform.position - Vector3.forward, Quaternion.identity);
            // Each listed component gets the "DEATH" signal; Tomy uses it to blow up its arms.
            foreach (MonoBehaviourAccept component in activateOnDeath)
                component.Signal("DEATH");
            GameManager.instance.Score += point;
            Destroy(this.gameObject);
        }

        if (!Player.instance || !enemyBullet) return;
        t += Time.deltaTime;
        if (t < interval / GameManager.instance.Rank) return;
        // The threshold is subtracted rather than zeroed, so leftover time carries over; with
        // interval 1 and Rank 2 the enemy fires every 0.5 s.
        t -= interval / GameManager.instance.Rank;

        // 3.81972 == 12 / π
        // 0.2618 == π / 12
        Vector3 target = Player.instance.transform.position;
        // Rank is an integer here, so 3 / Rank is integer division: speed is 2 at Rank 1, 4 at
        // Ranks 2 and 3, and 5 from Rank 4 up.
        float v = 5 - 3 / GameManager.instance.Rank;
        float angle = Mathf.Atan2(target.y - this.transform.position.y, target.x - this.transform.position.x);
        // For example, 40 degrees (0.698 rad) times 3.81972 is 2.67, which rounds to 3 and gives
        // 0.785 rad, or 45 degrees.
        angle = Mathf.Round(angle * 3.81972f) * 0.2618f;
        var enm = Instantiate(enemyBullet, this.transform.position - Vector3.forward, Quaternion.identity);
        enm.GetComponent<LinearMove>().vel = new Vector3(v * Mathf.Cos(angle), v * Mathf.Sin(angle), 0f);

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Unity sends trigger events to disabled components too, so the enabled check is what lets
        // Placto keep this enemy unhittable.
        if (enabled && collision.tag == "PlayerBullet" && DamageInterval < t2)
        {
            t2 = 0;
            if(IsDamageMovement) DamageMovement.Invoke();
            Destroy(collision.gameObject);
            hp -= 1;
            AudioSource.PlayOneShot(sound);
        }
    }
}
