/*
 * Draws a row of power-up icons, showing the selected slot with the second sprite set and showing
 * the empty sprites for slots flagged in isEmpty.
 */
using UnityEngine;

public class AnimateState : MonoBehaviour
{

    public Sprite[] sprite1;
    public Sprite[] sprite2;
    public Sprite empty1;
    public Sprite empty2;
    public SpriteRenderer[] spriteRenderers;
    public bool[] isEmpty;

    private void Awake()
    {

        // Sized to the renderers and all false, so every slot starts non-empty; Redraw(-1) matches
        // no index and draws every icon unselected.
        isEmpty = new bool[spriteRenderers.Length];

        Redraw(-1);
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void Redraw(int selectedPowerUp)
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            if (i == selectedPowerUp)
            {
                spriteRenderers[i].sprite = isEmpty[i] ? empty2 : sprite2[i];
            }
            else
            {
                spriteRenderers[i].sprite = isEmpty[i] ? empty1 : sprite1[i];
            }
        }
    }
}
