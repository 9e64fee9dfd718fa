/*
 * Keeps an enemy dormant until it scrolls near the screen, then reparents it, enables its movement
 * and enemy scripts, and destroys it once it leaves the viewport by more than DeathLimit.
 */
using UnityEngine;

public class Appear : MonoBehaviour
{
    public Transform nextRoot;
    public float Xpos = 1.05f;
    public MonoBehaviour moveComponent;
    public MonoBehaviour GeneralEnemy;
    public Vector2 DeathLimit = new Vector2(0.2f, 0.2f);
    bool exit;
    // Start is called before the first frame update
    void Start()
    {
        if (moveComponent) moveComponent.enabled = false;
        if (GeneralEnemy) GeneralEnemy.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 point = Camera.main.WorldToViewportPoint(this.transform.position);
        // Viewport x of 1 is the right edge, so Xpos 1.05 triggers just before the object shows;
        // exit makes this run once.
        if (point.x <= Xpos && !exit)
        {
            transform.parent = nextRoot;
            if (moveComponent) moveComponent.enabled = true;
            if (GeneralEnemy) GeneralEnemy.enabled = true;
            exit = true;
        }
        if (exit)
        {
            // With DeathLimit 0.2 the object is removed past 1.2 or below -0.2 on either axis.
            if (point.x >= 1f + DeathLimit.x || point.x <= -DeathLimit.x || point.y >= 1f + DeathLimit.y || point.y <= -DeathLimit.y)
            {
                Destroy(gameObject);
            }
        }
    }
}
