/*
 * Fires a short run of bullets at the player after an enemy dies. Each bullet gets random spread,
 * a 15 degree snap and a speed set by Rank. The number of shots grows with Rank, and ShotSelect
 * cuts it to one.
 */
using UnityEngine;

public class ShotBack : MonoBehaviour
{
    public GameObject enemyBullet;
    private float t;
    public float Interval = 0.02f;
    int c = 2;
    public bool ShotSelect;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // c starts at 2 and rises by one per shot, so at Rank 3 the object fires twice before Rank
        // falls below c.
        if (GameManager.instance.Rank < c)
        {
            Destroy(this.gameObject);
            return;
        }
        t += Time.deltaTime;
        if (t < Interval) return;
        c += 1;
        t -= Interval;
        Vector3 pos = Player.instance.transform.position;
        float ang = Random.Range(-0.4f, 0.4f) + Mathf.Atan2(pos.y - transform.position.y, pos.x - transform.position.x);
        ang = Mathf.Round(ang * 3.81972f) * 0.2618f;
        float vel = 5 - 3 / GameManager.instance.Rank;
        var enm = Instantiate(enemyBullet, transform.position - Vector3.forward, Quaternion.identity);
        enm.GetComponent<LinearMove>().vel = new Vector3(vel * Mathf.Cos(ang), vel * Mathf.Sin(ang), 0f);
        if (ShotSelect)
            Destroy(this.gameObject);
    }
}
