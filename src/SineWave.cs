/*
 * Drifts an object at ScrollSpeed while it bobs vertically. x counts frames, not time, so the
 * wave's phase moves Frequency radians every frame, while its distance scales with deltaTime.
 */
using UnityEngine;

public class SineWave : MonoBehaviour
{
    float x;
    public float Amplitude = 0.1f, Frequency = 100f, ScrollSpeed = 1f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += 140f * Time.deltaTime * new Vector3(ScrollSpeed, Amplitude * Mathf.Cos(Frequency * x), 0f);
        x += 1;
    }
}
