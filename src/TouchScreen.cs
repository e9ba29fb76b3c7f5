/*
 * Runs the title screen: it sizes a background and a progress bar to the screen, shows rotating
 * tips and a download percentage while resources load, and then blinks a touch prompt. Update
 * reads TankTextureManager's total percent, FixedUpdate eases the displayed percent toward it and
 * moves the running tank image, and OnGUI draws the bar until loading is marked finished. A static
 * instance set in Awake lets OnFinishedLoading start the finishing coroutine, which waits for the
 * displayed bar to reach 100 before setting isFinishedLoading. StartGame does nothing until that
 * flag is set.
 */
using UnityEngine;
using System.Collections;

public class TouchScreen : MonoBehaviour
{
    private static TouchScreen staticScript;

    public GameObject touchToStart;
    public Transform bgTransform;

    private bool isFinishedLoading = false;

    private string loadingString;

    private GUIStyle loadingStringStyle;

    private GUIStyle downloadingStyle;
    public Texture downloadingBorderTex;
    public Texture downloadingBarTex;

    private Rect downloadingBorderRect;
    private Rect downloadingBarGroupRect;
    private Rect downloadingBarInnerRect;
    private Rect downloadingBarTankRunRect;
    private Rect loadingStringRect;

    private string[] loadingStrings = {"Please wait while the game downloading resources from the internet, this will only happen once",
                                      "You have only 50% chance to success when swipe to dodge ammo",
                                      "Upgraded tanks have increased combat ability",
                                      "Upgraded tanks have better handling system",
                                      "You can win by eliminating your enemies",
                                      "Some random items are bad, blame it on your bad luck",
                                      "Grizzly Bears are wrestling masters, don't go near them",
                                      "Laser's Satellite attack burns enemy for a few seconds on hit",
                                      "Shortcut may shorten your health bar too"};

    private int randomStringFactor;

    private float downloadPercent=0;
    private float lastestDownloadPercent=0;
    private float TIMERESET = 0.5f;
    /// <summary>
    /// Used both as the percentage points the bar grows per physics step and as the share of the
    /// tank image's width that overlaps the bar's filled end.
    /// </summary>
    private float DistanceBetweenBarTankRun = 0.35f;

    private bool isFirstStartAnimated=true;

    private void Awake()
    {
        staticScript = this;
        // Starting tip offset, used only when this version is downloading.
        randomStringFactor = Random.Range(0, loadingStrings.Length);
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Widens the background for screens near 3:2 (960x640 gives 1920-1920=0), 8:5 or 4:3;
        // differences under 5 count as a match, and other shapes keep their scale.
        if (Mathf.Abs(Screen.width * 2 - Screen.height * 3) < 5)
        {
            bgTransform.localScale = new Vector3(3.64f, bgTransform.localScale.y, bgTransform.localScale.z);
        }
        else if (Mathf.Abs(Screen.width * 5 - Screen.height * 8) < 5)
        {
            bgTransform.localScale = new Vector3(3.89f, bgTransform.localScale.y, bgTransform.localScale.z);
        }
        else if (Mathf.Abs(Screen.width * 3 - Screen.height * 4) < 5)
        {
            bgTransform.localScale = new Vector3(3.25f, bgTransform.localScale.y, bgTransform.localScale.z);
        }

        loadingStringRect = new Rect(Screen.width * 0.2f, Screen.height * 0.8f, Screen.width * 0.6f, Screen.height * 0.15f);
        float downloadingBorderRectWidth = Screen.width * 0.6f;
        // Height follows the border art's 466:30 proportion but is never below 24; at screen width
        // 800 the border is 480 wide and about 30.9 high, giving a frame of about 5.15.
        float downloadingBorderRectHeight = Mathf.Max(24f, downloadingBorderRectWidth * 30f / 466f);
        float downloadingBorderRectX = (Screen.width - downloadingBorderRectWidth) / 2f;
        downloadingBorderRect = new Rect(downloadingBorderRectX, Screen.height * 0.75f, downloadingBorderRectWidth, downloadingBorderRectHeight);
        float borderWidth = downloadingBorderRectHeight * 5f / 30f;
        downloadingBarGroupRect = new Rect(downloadingBorderRect.x + borderWidth, downloadingBorderRect.y, downloadingBorderRect.width - borderWidth * 2f, downloadingBorderRect.height);
        downloadingBarInnerRect = new Rect(downloadingBorderRect.x + borderWidth, downloadingBorderRect.y + borderWidth, downloadingBorderRect.width - borderWidth * 2f, downloadingBorderRect.height - 2f * borderWidth);
        float tankRunHeight = downloadingBarInnerRect.height;
        float tankRunWidth = tankRunHeight * 90 / 43;
        // The tank keeps a 90:43 shape at the bar's inner height and sits with 35% of its width
        // over the filled end.
        downloadingBarTankRunRect = new Rect(downloadingBarInnerRect.x + downloadingBarInnerRect.width - tankRunWidth * DistanceBetweenBarTankRun, downloadingBarInnerRect.y + tankRunHeight * 0.09f, tankRunWidth, tankRunHeight);

        downloadingStyle = new GUIStyle(GameManager.Skin.label);
        downloadingStyle.fontSize = 16;

        loadingStringStyle = new GUIStyle(GameManager.Skin.label);

        if (PlayerPrefs.HasKey("sfxSoundVolume"))
        {
            SoundManager.sfxVolume = PlayerPrefs.GetFloat("sfxSoundVolume");
        }
        if (PlayerPrefs.HasKey("bgmSoundVolume"))
        {
            SoundManager.bgmVolume = PlayerPrefs.GetFloat("bgmSoundVolume");
        }
        SoundManager.UpdateVolume();

        yield return new WaitForSeconds(0.1f);
        SoundManager.PlayClipLoop(SoundClipEnum.theme_menu, 0.0f, "Theme BG");
    }

    private void Update()
    {
        if (isFinishedLoading)
        {
            if (TIMERESET > 0f)
            {
                TIMERESET -= Time.deltaTime;
                if (TIMERESET <= 0f)
                {
                    touchToStart.SetActive(! touchToStart.activeSelf);
                    TIMERESET = 0.5f;
                }
            }
        }


        //********************LOADING STRING EFFECT
        if (TankTextureManager.IsThisVersionDownload)
        {
            // The tip changes about every 10 seconds; past the end the index is reduced by Length
            // - 1, so with offset 8 at start i is 9 and becomes 1.
            int i = Mathf.RoundToInt(Time.timeSinceLevelLoad / 10) + 1 + randomStringFactor;
            while (i >= loadingStrings.Length)
            {
                i -= loadingStrings.Length - 1;
            }
            loadingString = loadingStrings[i];
        }
        else
        {
            // Without the download, tips start at the first entry and wrap by the full length.
            int i = Mathf.RoundToInt(Time.timeSinceLevelLoad / 10);
            while (i >= loadingStrings.Length)
            {
                i -= loadingStrings.Length;
            }
            loadingString = loadingStrings[i];
        }

        // Appends 0 to 3 dots, one more each second of a 4-second cycle.
        for (int i = (int)(Time.timeSinceLevelLoad % 4f); i > 0; i--)
        {
            loadingString += ".";
        }

        //********************LOADING BAR
        downloadPercent = Mathf.Min(100, TankTextureManager.TotalDownloadedPercent);
    }
    

    private void FixedUpdate()
    {
        // Moves the shown percent 0.35 points per step until it reaches or passes the real one, so
        // the bar fills gradually; the inner rect's width is that share of the group width.
        if (lastestDownloadPercent < downloadPercent)
        {
            lastestDownloadPercent += DistanceBetweenBarTankRun;
            downloadingBarInnerRect.width = downloadingBarGroupRect.width * lastestDownloadPercent / 100f;

            // The tank rect moves only after OnGUI has started its animation, and stops following
            // once the shown value reaches 100.
            if (!isFirstStartAnimated && lastestDownloadPercent < 100)
            {
                downloadingBarTankRunRect.x = downloadingBarInnerRect.x + downloadingBarInnerRect.width - downloadingBarTankRunRect.width * (DistanceBetweenBarTankRun);
                AnimatedImagesManager.CurrentImageRect = downloadingBarTankRunRect;
            }
        }
    }

    private void OnGUI()
    {
        
        if (!isFinishedLoading)
        {
            ShadowAndOutline.DrawOutline(loadingStringRect, loadingString, loadingStringStyle, Color.black, Color.yellow, 1);
            GUI.DrawTexture(downloadingBorderRect, downloadingBorderTex);
            GUI.DrawTexture(downloadingBarInnerRect, downloadingBarTex);
            if (isFirstStartAnimated)
            {
                // The first GUI pass starts the looping tank animation at its initial rect;
                // FixedUpdate then feeds the moving rect through
                // AnimatedImagesManager.CurrentImageRect.
                AnimatedImagesManager.PlayAnimatedImage(downloadingBarTankRunRect, GIFTNAMEENUM.TankRun, 0.1f);
                isFirstStartAnimated = false;
            }

            // Two decimals, capped at 100 because the eased value can step past it.
            ShadowAndOutline.DrawOutline(downloadingBarGroupRect, string.Format("{0:0.00}", ((lastestDownloadPercent < 100) ? lastestDownloadPercent : 100)) + " %", downloadingStyle, Color.black);
        }
        else if (lastestDownloadPercent >= 100)
        {
            AnimatedImagesManager.StopPlaying();
        }
    }

    public static void OnFinishedLoading()
    {
        staticScript.StartCoroutine(staticScript.IEOnFinishedLoading(2.0f));
    }

    private IEnumerator IEOnFinishedLoading(float delay)
    {
        // Waits half the delay, then polls every 0.5 s until the shown bar reaches 100 before
        // marking loading finished, which hides the bar and starts the blink in Update.
        yield return new WaitForSeconds(delay / 2);
        while (lastestDownloadPercent < 100f)
        {
            yield return new WaitForSeconds(0.5f);
        }
        isFinishedLoading = true;
        yield return new WaitForSeconds(delay / 2);
        Debug.Log("Touch to start active");
        // Forces the prompt on after the second half-delay; Update keeps toggling it afterwards.
        touchToStart.SetActive(true);
    }

    private void StartGame()
    {
        if (!isFinishedLoading)
            return;

        // Purchase verification for this device is cleared when the key is absent, which also
        // stores 1, or when the stored value is 1.
        if (!PlayerPrefs.HasKey("FirstStartGame"))
        {
            PlayerPrefs.SetInt("FirstStartGame", 1);
            PHPHandler.ClearVerifyPurchase(SystemInfo.deviceUniqueIdentifier);
        }
        else
        {
            if (PlayerPrefs.GetInt("FirstStartGame") == 1)
            {
                PHPHandler.ClearVerifyPurchase(SystemInfo.deviceUniqueIdentifier);
            }
        }

        SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, bgTransform);
        // If the map model is not loaded, the click only plays its sound and no scene loads.
        if (TankTextureManager.isMapModelLoaded)
        {
            GameManager.LoadScene(1);
        }
        
    }
}
