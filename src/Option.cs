/*
 * Places the option ships held as children of this transform along the player's recorded path,
 * child i at the sample (i + 1) times optionDistance moves back, and spawns one projectile per
 * child when the player fires. The container's scale grows by sizeVelocity per second in
 * FixedUpdate and snaps back once Oscale passes OptionSize, giving a repeating pulse.
 */
using UnityEngine;

public class Option : MonoBehaviour
{
    public Player player;
    public GameObject option;
    OptionInfo optionInfo;
    
    // Start is called before the first frame update
    void Start()
    {
        optionInfo = player.optionInfo;
    }

    // Update is called once per frame
    void Update()
    {
        for(int i = 0; i < transform.childCount; ++i)
        {
            var (x, y) = optionInfo.GetPos(i + 1);
            transform.GetChild(i).position = new Vector3(x, y, 0);
        }
        
        if(Oscale > OptionSize)
        {
            Oscale = 0.2f;
        }
    }

    float Oscale = 0.2f;
    public float OptionSize;
    public float sizeVelocity;
    void FixedUpdate()
    {
        transform.localScale = Vector3.one * (sizeVelocity * Oscale);
        Oscale += Time.fixedDeltaTime;
    }

    public void AddOption()
    {
        Instantiate(option, this.transform);
    }

    public void FireLaser()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            // Lasers are parented to the option so they follow its height; bullets and missiles
            // are placed at its position and left unparented.
            Instantiate(player.laser, transform.GetChild(i));
        }
    }

    public void FireBullet()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            Instantiate(player.bullet, transform.GetChild(i).position, Quaternion.identity);
        }
    }

    public void FireBullet2()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Instantiate(player.bullet2, transform.GetChild(i).position, Quaternion.identity);
        }

    }

    public void FireMissile()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Instantiate(player.missile, transform.GetChild(i).position, Quaternion.identity);
        }
    }
}
