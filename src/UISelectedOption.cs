/*
 * Marks selection by setting the renderer's texture to texs[1], or texs[0] to clear it.
 */
using UnityEngine;

public class UISelectedOption : MonoBehaviour {
    public Texture[] texs;
    public Renderer bg;

    public void ShowBorder()
    {
        bg.material.mainTexture = texs[1];
    }
    public void HideBorder()
    {
        bg.material.mainTexture = texs[0];
    }
}
