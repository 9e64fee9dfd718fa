/*
 * On start it switches the music to the battle track, enables the movement script and caches the
 * GameManager; onDeath loads NextScene and removes the boss, and Damaged plays the hit sound.
 */
using UnityEngine;

public class GeneralBoss : MonoBehaviour
{
    public BGMManager BGM;
    public AudioClip BattleBGM;
    public MonoBehaviour moveComponent;
    public GameManager GM;
    public string NextScene;
    AudioSource audioSource;
    public AudioClip DMG_sound;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = this.GetComponent<AudioSource>();
        BGM.ChangeBGM(BattleBGM);

        if (moveComponent) moveComponent.enabled = true;
       
        GM = GameManager.instance;
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void onDeath()
    {
        GM.ChangeScene(NextScene);
        Destroy(gameObject);
    }

    public void Damaged()
    {
        audioSource.PlayOneShot(DMG_sound);
    }

}
