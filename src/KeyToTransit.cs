/*
 * Loads targetScene as soon as the observed key is pressed.
 */
using UnityEngine;

public class KeyToTransit : MonoBehaviour
{
    public KeyCode observed;
    public string targetScene;

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(observed))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(targetScene);
        }
    }
}
