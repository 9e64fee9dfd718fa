/*
 * Gives a hit kick: Damage plays a sound and slides the object left at 1.8 units per second until
 * local x passes -0.06, about 0.033 s, then snaps it back to local zero.
 */
using UnityEngine;

public class ParaDMG : MonoBehaviour
{
    bool Damaged;
    AudioSource audioSource;
    public AudioClip sound;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = this.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Damaged)
            transform.localPosition += Time.deltaTime * new Vector3(-1.8f, 0, 0);
        if (transform.localPosition.x < -0.06f)
        {
            Damaged = false;
            transform.localPosition = Vector3.zero;
        }
    }

    public void Damage()
    {
        Damaged = true;
        audioSource.PlayOneShot(sound);
    }
}
