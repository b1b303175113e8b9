// Stand-in for the TextureScale community utility: resizes a Texture2D's pixels in place, bilinear.
using UnityEngine;

public static class TextureScale
{
    /// Each new pixel samples the old image at its centre, mixing the four nearest old pixels.
    public static void Bilinear(Texture2D Tex, int NewWidth, int NewHeight)
    {
        int OldWidth = Tex.width;
        int OldHeight = Tex.height;
        Color[] Old = Tex.GetPixels();
        Color[] New = new Color[NewWidth * NewHeight];
        for(int y = 0; y < NewHeight; y++)
        {
            float Sy = Mathf.Clamp((y + 0.5f) * OldHeight / NewHeight - 0.5f, 0f, OldHeight - 1);
            int Y0 = (int)Sy;
            int Y1 = Mathf.Min(Y0 + 1, OldHeight - 1);
            for(int x = 0; x < NewWidth; x++)
            {
                float Sx = Mathf.Clamp((x + 0.5f) * OldWidth / NewWidth - 0.5f, 0f, OldWidth - 1);
                int X0 = (int)Sx;
                int X1 = Mathf.Min(X0 + 1, OldWidth - 1);
                Color Bottom = Color.Lerp(Old[Y0 * OldWidth + X0], Old[Y0 * OldWidth + X1], Sx - X0);
                Color Top = Color.Lerp(Old[Y1 * OldWidth + X0], Old[Y1 * OldWidth + X1], Sx - X0);
                New[y * NewWidth + x] = Color.Lerp(Bottom, Top, Sy - Y0);
            }
        }
        Tex.Resize(NewWidth, NewHeight);
        Tex.SetPixels(New);
        Tex.Apply();
    }
}
