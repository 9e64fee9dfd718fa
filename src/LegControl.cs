/*
 * Swings a set of legs with a sine sway and fires two bullets at right angles to the object's
 * rotation at an interval scaled by rank; once the linked ParaControl is destroyed, on about a
 * fifth of frames it spawns a nearby explosion instead of the usual update.
 */
using UnityEngine;

public class LegControl : MonoBehaviour
{
    public Transform[] Legs;

    public float interval = 8;
    float t;
    float sway;
    public GameObject explode;
    public GameObject enemyBullet;
    public ParaControl Para;
    public float OffSet;
    float gap;
    // Start is called before the first frame update
    void Start()
    {
        t = OffSet;
    }

    // Update is called once per frame
    [System.Obsolete]
    void Update()
    {
        if(Para.Destroyed && Random.Range(0f, 1f) < 0.2f)
        {
            if (explode) Instantiate(explode, transform.position + new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f)), Quaternion.identity);
        }
        else
        {
            sway += Time.deltaTime * 3;
            // (-1)^i alternates the base angle, +1.6 for legs 1 and 3 and -1.6 for legs 2 and 4,
            // plus a shared sine sway shifted by OffSet.
            for(int i=1;i<=Legs.Length;i++)
                Legs[i - 1].localRotation = Quaternion.EulerAngles(0f, 0f, -1.6f * Mathf.Pow(-1, i) + Mathf.Sin(sway + OffSet));

            t += Time.deltaTime;
            // With interval 8 and Rank 2 the gap is 8 / 2 + 0.3 = 4.3 s; t starting at OffSet
            // staggers the firing.
            gap = interval / GameManager.instance.Rank + 0.3f;
            if (t < gap) {
                return;
            }
            t -= gap;

            Instantiate(enemyBullet, transform.position - Vector3.forward, Quaternion.Euler(0, 0, transform.eulerAngles.z + 90));
            Instantiate(enemyBullet, transform.position - Vector3.forward, Quaternion.Euler(0, 0, transform.eulerAngles.z - 90));
        }
    }
}
