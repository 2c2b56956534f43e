/*
 * Reads a depth from the red channel of a texture, mapping world x and y between borderMin and
 * borderMax onto pixel coordinates.
 */
using UnityEngine;

public class DepthWrapper : MonoBehaviour {
    public Texture2D texture;

    private float offset;
    private float scale;

    public float borderMin = -250.0f;
    public float borderMax = 250.0f;


    public void Awake()
    {
        // Touching Instance creates the game singleton if it does not exist yet.
        _ = GameInformation.Instance;
        // World units per pixel: with the default borders and a 500-pixel-wide texture, 500 / 500
        // = 1.
        scale = (borderMax - borderMin) / texture.width;
    }

    public float GetCurrentDepth(float x, float y)
    {
        // Counted from borderMax, so at scale 1, x = 250 gives pixel 0 and x = -250 gives pixel
        // 500.
        int pixelX = (int)((borderMax - x)/scale);
        int pixelY = (int)((borderMax - y) / scale);
        Color col = texture.GetPixel(pixelX, pixelY);
        return col.r;
    }
}
