/*
 * Cycles a texture array as a flipbook drawn through OnGUI at the screen rectangle of this
 * object's GUITexture, whose own drawing is switched off in Start. FixedUpdate steps the frame
 * index every `time` seconds, wrapping to 0, and OnGUI draws the current frame.
 */
using UnityEngine;

public class AnimatedImagesGUITex : MonoBehaviour
{
    private GUITexture guiTex;
    private Texture origionalTex;
    private Rect origionalRect;
    private int depth;
    public Texture[] texShowing;
    private int currentIndex = 0;

    public float time = 1.0f;
    public float changeTextCountdown = 1.0f;

    void Awake()
    {
        depth = (int)transform.position.z;
        guiTex = guiTexture;
        origionalTex = guiTex.texture;
        // Converts pixelInset, which is centre-origin with y up, to GUI top-left coordinates; on
        // an 800x600 screen an inset of (-50,-20,100,40) gives x 350 and y 280.
        origionalRect = new Rect(guiTex.pixelInset.x + Screen.width / 2f, Screen.height / 2f - guiTex.pixelInset.y - guiTex.pixelInset.height, guiTex.pixelInset.width, guiTex.pixelInset.height);
    }

    void Start()
    {
        guiTexture.enabled = false;
    }

    void FixedUpdate()
    {
        if (changeTextCountdown > 0)
        {
            changeTextCountdown -= Time.deltaTime;
            if (changeTextCountdown <= 0)
            {
                currentIndex++;
                if (currentIndex >= texShowing.Length)
                {
                    currentIndex = 0;
                }
                changeTextCountdown = time;
            }
        }
    }

    void OnGUI()
    {
        GUI.depth = 0 - depth;
        GUI.DrawTexture(origionalRect, texShowing[currentIndex]);
    }
}
