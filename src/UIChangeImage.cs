/*
 * Swaps a UITexture's main texture among default, hover and press textures as each public handler
 * is called.
 */
using UnityEngine;

public class UIChangeImage : MonoBehaviour {

    public UITexture myTexture;
    public Texture textDefault;
    public Texture textHover;
    public Texture textPress;
	
    private void ChangeImage(Texture _texture)
    {
        myTexture.mainTexture = _texture;
    }

    public void _OnHover()
    {
        ChangeImage(textHover);
    }
    public void _OnPress()
    {
        ChangeImage(textPress);
    }
    public void _OnDefault()
    {
        ChangeImage(textDefault);
    }
}
