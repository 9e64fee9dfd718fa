/*
 * Turns an object into a destructible barrier. A runtime texture's red channel acts as a mask that
 * refills over time. A player bullet that lands on a pixel at 0.5 or above is destroyed and clears
 * an elliptical hole. Bullets that land on holes or outside the texture pass through.
 */
using UnityEngine;

public class Unti : MonoBehaviour
{
    public float recovery = 1f; // 自然治癒力
    Texture2D tex;
    Color[] pixels;
    public int sqrRadius = 10; // 当たったときの円の半径の二乗
    int width = 96, height = 192;

    void Start()
    {
        tex = new Texture2D(width, height, TextureFormat.RGBA32, false);
        // The sizes are read back from the texture, which are the same 96 by 192.
        width = tex.width;
        height = tex.height;
        // A new Color array is all zero, so the mask starts empty and blocks nothing until red
        // reaches 0.5.
        pixels = new Color[width * height];
        GetComponent<Renderer>().material.SetTexture("_Tex2", tex);
    }

    void Update()
    {
        // Texture recovery
        float deltaAlpha = Time.deltaTime * 0.5f / recovery;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                pixels[y * width + x].r += deltaAlpha;
            }
        }
        tex.SetPixels(pixels);
        tex.Apply(false);
    }

    void OnTriggerEnter2D(Collider2D collision) // playerの弾が当たったら
    {
        // Forwarding to Stay makes the first contact frame count as well.
        OnTriggerStay2D(collision);
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (!collision.CompareTag("PlayerBullet")) return;
        var(x1, y1) = TranslateToPixelPos(collision.transform.position);
        int x = (int)x1;
        int y = (int)y1;
        if (x < 0 || width <= x) return;
        if (y < 0 || height <= y) return;
        // A bullet over a hole is left alone and is checked again while it keeps overlapping.
        if (pixels[y * width + x].r < 0.5f) return;
        Destroy(collision.gameObject);
        float Xscale = transform.lossyScale.x;
        float Yscale = transform.lossyScale.y;
        float Xradius = Mathf.Sqrt(sqrRadius);
        // Yradius is in vertical pixels and scaled so the hole looks round in world space. With
        // sqrRadius 10, Xradius is about 3.16 px; at equal x and y scale, the 192 by 96 texture
        // gives a Yradius of about 6.32 px.
        float Yradius = Xradius * height * Xscale / (width * Yscale);
        for (int j = 0; j < height; j++)
        {
            for (int i = 0; i < width; i++)
            {
                // 透明にする
                float denx = (i - x) / Xradius;
                float deny = (j - y) / Yradius;
                if (denx * denx + deny * deny < 1f)
                {
                    pixels[j * width + i].r = 0f;
                }
            }
        }
    }

    // 弾のPosをTextureの座標に変換
    (float, float) TranslateToPixelPos(Vector3 pos)
    {
        // This treats the object as a unit square centered on its position, so after dividing by
        // scale and adding 0.5, it maps to 0 to 1 and then to pixels. Rotation is ignored.
        Vector3 v = pos - transform.position;
        v.x /= transform.lossyScale.x;
        v.y /= transform.lossyScale.y;
        v += Vector3.one * 0.5f;
        return (width * v.x, height * v.y);
    }
}
