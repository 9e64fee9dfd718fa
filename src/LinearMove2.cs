/*
 * Pushes an object along its own local x axis each frame, optionally slowed at low difficulty
 * rank, keeps its first child sprite upright, and destroys it 30% beyond the viewport or, when
 * IsStageDead is set, on touching the stage.
 */
using UnityEngine;

public class LinearMove2 : MonoBehaviour
{
    public float velMax = 1f;
    public bool IsAffectedRank;
    public bool IsStageDead;
    
    void Start()
    {
        
    }

    void Update()
    {
        if (IsAffectedRank == true)
        {
            // Speed is velMax times (1 - 0.9 / Rank): Rank 1 gives 0.1 velMax and Rank 2 gives
            // 0.55 velMax.
            transform.Translate(Time.deltaTime * (new Vector3(velMax, 0, 0) - velMax * 0.9f/ GameManager.instance.Rank * Vector3.right));
        }
        else
        {
            transform.Translate(Time.deltaTime * new Vector3(velMax, 0, 0));
        }
        
        //子オブジェクト回転無効
        transform.GetChild(0).GetComponent<SpriteRenderer>().transform.rotation = Quaternion.identity;

        Vector3 posVP = Camera.main.WorldToViewportPoint(transform.position);
        if (posVP.x >= 1.3f || posVP.x <= -0.3f
            || posVP.y >= 1.3f || posVP.y <= -0.3f)
        {
            Destroy(gameObject);
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Stage" && IsStageDead == true)
        {
            Destroy(gameObject);
        }
    }
}
