/*
 * Holds a group of child enemies inactive until the root's position reaches Xpos of the view
 * width. It then releases them all and removes itself.
 */
using UnityEngine;

public class PlactoRoot : MonoBehaviour
{
    public float Xpos = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        int childCount = this.gameObject.transform.childCount;
        for (int i = 0; i < childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Camera.main.WorldToViewportPoint(transform.position).x <= Xpos)
        {
            // Each child is activated and unparented, which takes it out of the list, so
            // GetChild(0) always names the next one. This also keeps the children alive when the
            // root is destroyed.
            while (0 < this.gameObject.transform.childCount)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(0).SetParent(null);
            }
            Destroy(this.gameObject);
        }
    }
}
