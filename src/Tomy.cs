/*
 * Runs a boss body that drifts toward the player, shrinks as it loses hp, and destroys its arms
 * when it receives the "DEATH" signal.
 */
using UnityEngine;

public class Tomy : MonoBehaviourAccept
{
    public bool CanMove = true;
    public TomyArm[] Arm;
    public Transform[] ArmRoot;
    public Transform TomyVisual;
    public GeneralEnemy GeneralEnemy;
    public float velocity = 0.05f;
    private float MaxHP;

    // Start is called before the first frame update
    void Start()
    {
        MaxHP = GeneralEnemy.hp;
    }

    // Update is called once per frame
    void Update()
    {
        // Scale goes from 1.3 at full hp to 0.8 at zero; at half hp it is 1.05.
        TomyVisual.localScale = 0.8f * Vector3.one + 0.5f * Vector3.one * (GeneralEnemy.hp / MaxHP);
        if (CanMove)
        {
            Vector3 target = Player.instance.transform.position - transform.position;
            // The step is proportional to the remaining offset, so the body closes a velocity
            // fraction of the gap each second and slows as it nears the player.
            transform.position += Time.deltaTime * velocity * target;
        }
    }

    public override void Signal(string signal)
    {
        if (signal != "DEATH") return;
        for (int i = 0; i < Arm.Length; i++)
        {
            Arm[i].suicide();
        }
    }
}
