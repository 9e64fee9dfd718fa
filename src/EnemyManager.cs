/*
 * Spawns the enemy prefab every interval seconds, the first time on the opening frame because t
 * starts at 0.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public GameObject enemy; // ゲームオブジェクト.
    public float interval = 0.33f; // 登場時間間隔.
    public Vector3 range1;
    public Vector3 range2;

    float t = 0;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // 時間を減算.
        t -= Time.deltaTime;

        // 惑星が浮かぶ時間間隔のチェック.
        if (t > 0f) {
            return;
        }
        t = interval;

        
        // 惑星が浮かぶ間隔.
        Instantiate(enemy, range1 + (range2 - range1) * Random.value, Quaternion.identity);
    }
}
