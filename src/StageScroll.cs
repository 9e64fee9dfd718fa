/*
 * Scrolls the stage left at ScrollSpeed units per second from its initial x until it passes
 * ScrollLimit; Player reads VerticalScroll to switch to vertical movement.
 */
using UnityEngine;

public class StageScroll : MonoBehaviour
{
    public static StageScroll instance;
    public float ScrollSpeed = 1f;
    public float ScrollLimit = -100f;
    public float initial = 0f;
    public bool VerticalScroll = false;

    Rigidbody2D rb;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        transform.position = new Vector3(initial, 0, 0);
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (transform.position.x < ScrollLimit)
        { return; }
        transform.position += Time.deltaTime * Vector3.left * ScrollSpeed;
    }
}
