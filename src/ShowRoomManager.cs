/*
 * Runs the tank showroom. A pedestal turns in 72-degree steps through five tank models, and each
 * tank remembers its chosen upgrade tier in static fields that survive scene reloads. Awake stores
 * the instance in a static field, and the static properties and callbacks go through that field.
 * Start restores the remembered tiers, fills the stat bars and decides whether the lock overlay
 * shows. OnGUI draws several immediate-mode windows, each chosen by a state flag: the gold/screw
 * corner, the unlock dialog, the in-app shop, transaction progress, and error or notice popups.
 * Upgrade buys spend gold or screws and then unlock the weapon, while store purchases go through
 * Google in-app billing and are settled by polling GameManager flags each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ShowRoomManager : MonoBehaviour
{
    /// <summary>
    /// Single live instance, assigned in Awake; every static property dereferences it, so none may
    /// be used before this component has awoken.
    /// </summary>
    private static ShowRoomManager staticScript;

    #region SkinAndMenu

    private GUISkin skin;

    #endregion

    #region CarAndUpgradeInfo

    /// <summary>
    /// Indexed by the zero-based selectedTankNumber, which wraps through 0..4, so it needs at least
    /// five entries, each with a CarShowRoom component carrying its tier models in upgrades.
    /// </summary>
    public Transform[] listCar;
    public Transform pedestal;
    public InputChooseManager inputManager;
    /// <summary>
    /// Zero-based and static, so the choice survives scene reloads; GameManager, the gold/screw
    /// price tables and the texture tables are called with this plus one.
    /// </summary>
    public static int selectedTankNumber = 4;

    /// <summary>
    /// Tier of the shown tank; SetChosenUpgrade overwrites it, so after Start's loop it briefly
    /// holds tank 4's tier until re-read.
    /// </summary>
    public static int selectedTankUpgradeNumber = 0;

    //Toa do pedestal de pedestal ko quay
    public static float zAngleShowing = 280;

    /// <summary>
    /// Its collider is enabled when the pedestal starts turning and disabled when OnNewTankSelected
    /// finishes one second later.
    /// </summary>
    public Transform blockBoxTransform;

    #endregion

    #region WebView

    /// <summary>
    /// While true, OnGUI draws only the unpause button and returns before every other window.
    /// </summary>
    private bool isWebviewOpen = false;
    /// <summary>
    /// BGM volume saved by OpenWebView and restored by OnWebViewClosed.
    /// </summary>
    private float volumeBeforeWebOpen;

    #endregion

    #region ShopCorner

    private bool _enableInteraction = true;
    /// <summary>
    /// Shared gate that other components can flip; when false, arrow keys, upgrade clicks, the
    /// unlock dialog and the shop window are all ignored or hidden.
    /// </summary>
    public static bool EnableInteraction
    {
        get
        {
            return staticScript._enableInteraction;
        }
        set
        {
            staticScript._enableInteraction = value;
        }
    }

    /// <summary>
    /// The screen-space rects below are computed once in InitRects from the screen size at Start;
    /// the label rects are relative to their badge because they are drawn inside GUI.BeginGroup.
    /// </summary>
    private Rect ownedGoldRect;
    private Rect ownedGoldLabelRect;
    private Rect ownedScrewRect;
    private Rect ownedScrewLabelRect;
    private Rect shopOpenButtonRect;
    private Rect loadingStatusRect;

    #region UnlockRect

    /// <summary>
    /// Also reused as the rect for the error and notification windows, and ModalWindow's return
    /// value is written back into it.
    /// </summary>
    private Rect unlockWindow;
    private Rect unlockWindowSmallRect;

    #endregion

    #region ShopWindowRect

    private Rect shopRect;
    /// <summary>
    /// Four slot rects relative to the shop window, matching the product order used in
    /// DrawShopWindows.
    /// </summary>
    private Rect[] shopItemRects;
    private Rect shopItemButtonRect;

    #region BuyByGold

    /// <summary>
    /// Relative to unlockWindow; DrawBuyByScrew reuses the gold rects for its screw price button.
    /// </summary>
    private Rect localBuyByGoldRect;
    private Rect localBuyByScrewRect;
    private Rect localBuyByGoldLabelRect;
    private Rect localBuyByScrewLabelRect;

    #endregion

    /// <summary>
    /// Sits directly left of cancelButtonRect; DrawUnlockQuestion moves cancelButtonRect's x each
    /// frame depending on the dialog view.
    /// </summary>
    private Rect trialButtonRect;
    private Rect cancelButtonRect;

    #endregion

    private Texture shopBGText;
    public Texture goldLabelTex;
    public Texture screwLabelTex;
    public Texture shopButtonTex;

    #endregion

    public Renderer bgLeft, bgRight;
    public Texture unPauseTex;
    public Transform bgTransform;
    public Transform buttonsTransform;
    public Transform showSkillBtnTransform;

    public UILabel nextButtonText;
    public UILabel backButtonText;
    public UILabel lbMoney;
    public UISlider barHealth;
    public UISlider barAttack;
    public UISlider barHanding;
    public UISlider barAccel;
    public Transform avatarIcon;
    public Texture[] avatarTexs;

    /// <summary>
    /// Filled by the upgrade buttons themselves through UpgradeButtons; UpdateUnlockStatus
    /// refreshes every entry after a rotation or unlock.
    /// </summary>
    private List<UnlockUpgradeButton> _upgradeButtons = new List<UnlockUpgradeButton>();

    public static List<UnlockUpgradeButton> UpgradeButtons
    {
        get
        {
            return staticScript._upgradeButtons;
        }
        set
        {
            staticScript._upgradeButtons = value;
        }
    }

    /// <summary>
    /// One-based tank number the unlock dialog offers, or -1 when no dialog is pending; OnGUI shows
    /// the dialog only when it is above zero.
    /// </summary>
    private int unlockingTankNumber = -1;
    /// <summary>
    /// Tier offered by the unlock dialog, or -1; the shop and purchase handlers test it below zero
    /// to decide whether to re-enable the normal buttons.
    /// </summary>
    private int unlockingUpgradeNumber = -1;

    private bool isShowingSkillDes = false;

    public GameObject skillDesBG;
    public UILabel skillDesText;

    #region UpgradeTankImage

    public Material[] listUpgradeTankImage;
    public static Material[] ListUpgradeTankImage
    {
        get
        {
            return staticScript.listUpgradeTankImage;
        }
        set
        {
            staticScript.listUpgradeTankImage = value;
        }
    }

    #endregion

    #region LockingTank

    public GameObject LockTank;
    public GameObject loadingImageObj;
    /// <summary>
    /// Whether the texture of the tier last set by SetChosenUpgrade or SetUnlockingTank is
    /// downloaded; it gates the unlock dialog, the lock overlay and PlayGame.
    /// </summary>
    bool isUnlockingTankLoaded = false;
    /// <summary>
    /// Prices for the tier being offered, looked up from the Common tables; a gold price of zero
    /// makes the dialog offer screws instead.
    /// </summary>
    int unlockPriceByGold = 0, unlockPriceByScrews = 0;

    /// <summary>
    /// Switches DrawBuyByGold into its "not enough gold" view, with missingGold holding the
    /// shortfall.
    /// </summary>
    bool isNotEnoughGold = false;
    private int missingGold = 0;

    /// <summary>
    /// When set, the dialog's left button offers TRIAL; otherwise it offers Free Gold.
    /// </summary>
    private bool isShowingTankUsedTrial = false;

    #endregion

    #region Shopping

    /// <summary>
    /// Switches the unlock dialog to its "not enough screw" view with a BUY button that opens the
    /// shop.
    /// </summary>
    private bool isShowingScrewQuestion = false;
    private bool isShowingSmallFreeGold = false;
    /// <summary>
    /// While true the unlock dialog is hidden and the shop window is drawn; it starts from
    /// GameManager.IsShopping so the scene can open directly into the shop.
    /// </summary>
    private bool isShopping = false;

    // for check response time when retrieve product
    private bool isShowingRequestProductFailue = false;

    /// <summary>
    /// While true the shop window is hidden and DrawLoadingStatus polls GameManager for the
    /// purchase result.
    /// </summary>
    private bool isProcessingTransaction = false;
    /// <summary>
    /// Written from outside through UpdateTransactionPhase.
    /// </summary>
    private int transactionPhase;
    private bool isShowingErrorTransaction = false;
    private string errorString = string.Empty;

    /// <summary>
    /// Generic OK popup, raised by ClickFreeGold when no ad source is available.
    /// </summary>
    private bool isShowingNotification = false;
    private string notificationString = string.Empty;

    #endregion

    #region AutomatedReload WebService

    /// <summary>
    /// Refreshed every pingInterval seconds in Update and read by the product-request error view.
    /// </summary>
    private bool isConnectedToInternet = false;

    /// <summary>
    /// Seconds between connectivity checks in Update.
    /// </summary>
    private float pingInterval = 15;
    private float timeSinceLastPing = 0;

    #endregion

    #region TimeOut Related

    /// <summary>
    /// Scaled seconds accumulated each frame; realTimePassed is wall-clock seconds since
    /// startSceneTime.
    /// </summary>
    private float activeTimePassed = 0;
    private float realTimePassed = 0;
    private DateTime startSceneTime;
    /// <summary>
    /// Set by StartCountingTimeout; while true Update counts timeOutRemain down and raises
    /// isTimedOut at zero.
    /// </summary>
    private bool isCoutingTimeout = false;
    private bool isTimedOut = false;

    /// <summary>
    /// Seconds left before a pending store purchase is treated as timed out; reset to 300 on every
    /// start or retry.
    /// </summary>
    private float timeOutRemain = 300;

    #endregion

    /// <summary>
    /// Set once a scene load has been requested so a second click cannot start another load;
    /// canClickNonMoneyButton is false while the unlock dialog or the shop holds the screen, and
    /// isRotatingPedestal covers the one-second turn.
    /// </summary>
    bool wasClickBackMainMenuBtn;
    bool wasClickPlayGameBtn;
    bool canClickNonMoneyButton = true;
    bool isRotatingPedestal;

    // Use this for initialization
    void Awake()
    {
        // Assigned first so the static properties work for any component that uses them during its
        // own Start.
        staticScript = this;
        isShopping = GameManager.IsShopping;
        // Every tank starts on tier 0 here; Start then applies the remembered tiers from
        // upgradeIndexes.
        selectedTankUpgradeNumber = 0; // default 0 for all tank
        // Turns on each car's tier-0 model so one model is visible even before SetChosenUpgrade
        // hides the rest.
        for (int i = 0; i < listCar.Length; i++)
        {
            listCar[i].GetComponent<CarShowRoom>().upgrades[0].gameObject.SetActive(true);
        }

        skin = GameManager.Skin;
    }

    void Start()
    {
        ScaleScene();
        // Falls back to a component on the same object when none was assigned in the inspector.
        if (!inputManager)
        {
            inputManager = gameObject.GetComponent<InputChooseManager>();
        }

        // Restores the last target angle saved by RotatePedestal, so after a reload the pedestal
        // faces the same tank as before.
        pedestal.eulerAngles = new Vector3(pedestal.eulerAngles.x, zAngleShowing, pedestal.eulerAngles.z);

        //Add the ontank column event
        inputManager._SlideRight += new InputChooseManager.SlideRight(PrevShow);
        // A left slide moves to the next tank and a right slide to the previous one, matching the
        // arrow-key mapping in Update.
        inputManager._SlideLeft += new InputChooseManager.SlideLeft(NextShow);

        UnlockCarShow();
        LockTank.SetActive(false);
        loadingImageObj.SetActive(false);

        // Applies the remembered tier of all five tanks; after ResetUpgradeIndexes every entry is
        // 0.
        for (int i = 0; i < 5; i++)
        {
            SetChosenUpgrade(i, upgradeIndexes[i]);
        }

        // SetChosenUpgrade left selectedTankUpgradeNumber at tank 4's tier, so it is re-read for
        // the selected tank before the info panel is refreshed.
        selectedTankUpgradeNumber = upgradeIndexes[selectedTankNumber];
        UpdateCarInfo(selectedTankNumber, selectedTankUpgradeNumber);

        // Tank numbers are one-based here; a tier with an active trial also counts as usable and
        // hides the lock overlay.
        bool isWeaponUnlocked = GameManager.IsTankUnlocked(selectedTankNumber + 1, selectedTankUpgradeNumber);
        if (!isWeaponUnlocked)
        {
            isWeaponUnlocked = GameManager.IsTankTrial(selectedTankNumber + 1, selectedTankUpgradeNumber);
        }

        if (!isWeaponUnlocked)
        {
            LockTank.SetActive(true);
        }

        // Rects depend on Screen.width and Screen.height, which are read once here.
        InitRects();

        // Reference point for realTimePassed, which Update measures in wall-clock time.
        realTimePassed = 0;
        startSceneTime = DateTime.Now;

        // Debug-mode runs and Windows editor or player runs get 10000 screws.
        if (GameManager.IsDebugMode)
        {
            GameManager.Screws = 10000;
        }

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            GameManager.Screws = 10000;
        }

        isConnectedToInternet = GameManager.CheckInternetConnection();

        GameManager.CheckForAnyReward();

        bgLeft.material.mainTexture = TankTextureManager.GetGUITexByName("khung_select_tank2");
        bgRight.material.mainTexture = TankTextureManager.GetGUITexByName("khung_select_tank1");
        shopBGText = TankTextureManager.GetGUITexByName("khung_muaban");

        // Checked at most once per session: CheckedUseWebView is only set after a request without
        // error.
        if (GameManager.CheckInternetConnection() && !GameManager.CheckedUseWebView)
        {
            StartCoroutine(IECheckShouldUseWebView());
        }

        // The coroutine has only started its request at this point, so this logs the value left by
        // an earlier check, or false.
        Debug.Log("should use web view: " + shouldUseWebView);

        // create admob advert, temporary banner
        if (GameManager.IsAdEnabled)
        {
            // Banner is created only while ads are enabled; buying the ad-removal product in the
            // shop is what changes that.
            GameManager.CreateAdmobBanner(AdMobAndroidAd.phone320x50, AdMobAdPlacement.TopRight);
        }
    }


    /// <summary>
    /// Remembered tier for each zero-based tank, static so the showroom reopens with the same
    /// tiers; OnUpgradeClick and the TRIAL button update it.
    /// </summary>
    private static int[] upgradeIndexes = new int[5];

    private static bool shouldUseWebView = false;
    /// <summary>
    /// Any non-empty response body turns the flag on; on a request error CheckedUseWebView stays
    /// false, so the next Start asks again.
    /// </summary>
    IEnumerator IECheckShouldUseWebView()
    {
        WWW checkWebViewWWW = new WWW(Common.checkShouldUseWebview);
        yield return checkWebViewWWW;

        if (string.IsNullOrEmpty(checkWebViewWWW.error))
        {
            if (!string.IsNullOrEmpty(checkWebViewWWW.text))
            {
                shouldUseWebView = true;
            }

            GameManager.CheckedUseWebView = true;
        }
    }

    /// <summary>
    /// Replaces the array with a fresh five-entry array of zeros, so every tank shows tier 0 the
    /// next time Start runs.
    /// </summary>
    public static void ResetUpgradeIndexes()
    {
        upgradeIndexes = new int[5];
    }

    #region Pedestal Rotate, tank select

    //Rotate the pedestal to change tank
    void RotatePedestal(float _angle)
    {
        // Enabled for the length of the tween and disabled again by OnNewTankSelected.
        blockBoxTransform.collider.enabled = true;
        Hashtable rotateArgs = new Hashtable();

        // Target angle is the current angle plus the step, e.g. 280 + 72 = 352; storing it lets
        // Start restore the view after a reload.
        zAngleShowing = pedestal.eulerAngles.y + _angle;

        rotateArgs.Add("z", pedestal.eulerAngles.y + _angle);
        rotateArgs.Add("time", 1f);
        rotateArgs.Add("islocal", true);
        // iTween adds a component to the pedestal while tweening; Update, NextShow and PrevShow
        // test for it to know a turn is still running.
        iTween.RotateTo(pedestal.gameObject, rotateArgs);

        SoundManager.PlayClipEnum(SoundClipEnum.changeMap, 0);
        // The delay matches the one-second tween, so lock state is updated once the new tank faces
        // the camera.
        StartCoroutine(OnNewTankSelected(1f));
    }

    void Update()
    {
        //Trường hợp cho tank quay khi nó ở vị trí đứng yên mặc định
        if (pedestal.GetComponent<iTween>() == null)
        {
            listCar[selectedTankNumber].RotateAround(Vector3.up, 1 * Time.deltaTime);
        }

        // GetKey fires every frame while held, but NextShow and PrevShow return while the pedestal
        // tween exists, so holding a key steps once per one-second turn.
        if (canClickNonMoneyButton && EnableInteraction)
        {
            //tank column can rotate by slide left or right
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                NextShow();
            }

            if (Input.GetKey(KeyCode.RightArrow))
            {
                PrevShow();
            }
        }

        #region TimeOut

        // Scaled time since load; realTimePassed below is wall-clock time and keeps counting when
        // timeScale is zero.
        activeTimePassed += Time.deltaTime;
        realTimePassed = (float)(DateTime.Now - startSceneTime).TotalSeconds;

        // isTimedOut is read only by DrawLoadingStatus, which then offers Cancel and Retry.
        if (isCoutingTimeout)
        {
            timeOutRemain -= Time.deltaTime;
            if (timeOutRemain <= 0)
            {
                isTimedOut = true;
            }
        }

        #endregion

        // auto reload web service
        if (timeSinceLastPing > pingInterval)
        {
            isConnectedToInternet = GameManager.CheckInternetConnection();
            timeSinceLastPing -= pingInterval;
            if (isConnectedToInternet)
            {
                // Ads are fetched only while none are ready; versions up to 102 use Flurry, later
                // versions Tapjoy, the same split ClickFreeGold uses.
                if (!GameManager.IsRewardAdsAvailable)
                {
                    if (GameManager.CurrentVersion <= 102)
                    {
                        GameManager.FetchFlurryAds();
                    }
                    else
                    {
                        GameManager.FetchTapjoyAds();
                    }
                }
            }
        }
        else
        {
            timeSinceLastPing += Time.deltaTime;
        }
    }

    #endregion

    private void InitRects()
    {
        // Gold badge is 10% of the screen height with a 233:66 image ratio, e.g. 720 px high gives
        // h = 72 and w ≈ 254.2.
        float x = 5;
        float y = 5;
        float h = Screen.height * 0.1f;
        float w = h * 233 / 66f;
        ownedGoldRect = new Rect(x, y, w, h);
        // Label sits inside the badge, starting 100/233 of its width in, so it lines up with the
        // badge art; the same ratios repeat for every price button.
        ownedGoldLabelRect = new Rect(w * 100 / 233f, h * 18 / 66, w * 114 / 233, h * 34 / 66);

        y += h + 5;
        ownedScrewRect = new Rect(x, y, w, h);
        ownedScrewLabelRect = new Rect(w * 100 / 233f, h * 18 / 66, w * 114 / 233, h * 34 / 66);

        w = h * 78 / 66f;
        h = w * 91 / 78f;
        // Shop button goes 5 px below the screw badge; at h = 72 the sizes come out to about 85.1
        // and 99.3.
        shopOpenButtonRect = new Rect(x, ownedScrewRect.y + ownedScrewRect.height + 5, h, w);

        // Square window 60% of the screen height, centred horizontally and a third of the way down
        // the free space, e.g. 1280x720 gives 432 px at (424, 96).
        float unlockWindowSize = Screen.height * 0.6f;
        unlockWindow = new Rect((Screen.width - unlockWindowSize) / 2f, (Screen.height - unlockWindowSize) / 3f, unlockWindowSize, unlockWindowSize);

        float unlockWindowSmallSize = Screen.height * 0.3f;
        unlockWindowSmallRect = new Rect((Screen.width - unlockWindowSize) / 2f, (Screen.height - unlockWindowSmallSize) / 3f, unlockWindowSize, unlockWindowSmallSize);

        loadingStatusRect = new Rect((Screen.width - unlockWindowSize) / 2f, (Screen.height - unlockWindowSize) / 3f, unlockWindowSize, unlockWindowSize);

        // Shop window fills the width less 20 px with the 932:492 background ratio, e.g. 1280 wide
        // gives 1260 x ≈665.2, centred vertically.
        w = (Screen.width - 20);
        h = w * 492 / 932;
        float shopTop = (Screen.height - h) / 2;
        float shopLeft = (Screen.width - w) / 2;

        shopRect = new Rect(shopLeft, shopTop, w, h);

        // Four item slots, each 168/932 of the width, starting 57/932 in and stepping 216/932
        // apart, all at the same top.
        float itemW = w * 168 / 932;
        float itemH = h * 370 / 492;
        float itemTop = h * 55 / 492;

        shopItemRects = new Rect[4];
        shopItemRects[0] = new Rect(w * 57 / 932, itemTop, itemW, itemH);
        shopItemRects[1] = new Rect(w * 57 / 932 + w * 216 / 932, itemTop, itemW, itemH);
        shopItemRects[2] = new Rect(w * 57 / 932 + 2 * w * 216 / 932, itemTop, itemW, itemH);
        shopItemRects[3] = new Rect(w * 57 / 932 + 3 * w * 216 / 932, itemTop, itemW, itemH);

        shopItemButtonRect = new Rect(itemW * 20 / 266, itemH * 195 / 275, itemW * 226 / 266, itemH * 60 / 266);

        // h1 here is the height of a gold-button row and only places the cancel button's y.
        float w1 = unlockWindow.width * 0.8f;
        float h1 = w1 * 66 / 233f;

        // xu ly buy by gold button
        float localButtonwidth = unlockWindow.width * 0.8f;
        float topFix = (unlockWindow.width - localButtonwidth) / 2;
        float localButtonHeight = localButtonwidth * 66 / 233;
        float localTop = localButtonHeight / 2;

        localBuyByGoldRect = new Rect(topFix, localTop + 1 * localButtonHeight, localButtonwidth, localButtonHeight);
        localBuyByGoldLabelRect = new Rect(localButtonwidth * 100 / 233, localButtonHeight * 18 / 66, localButtonwidth * 114 / 233, localButtonHeight * 34 / 66);

        // xu ly by screw button
        float localButtonwidth2 = unlockWindow.width * 0.4f;
        float localButtonHeight2 = localButtonwidth2 * 66 / 233;
        localBuyByScrewRect = new Rect((unlockWindow.width - 2 * localButtonwidth2) / 2, unlockWindowSize * 0.5f, localButtonwidth2, localButtonHeight2);
        localBuyByScrewLabelRect = new Rect(localButtonwidth2 * 100 / 233, localButtonHeight2 * 18 / 66, localButtonwidth2 * 114 / 233, localButtonHeight2 * 34 / 66);


        float cancelWidth = unlockWindow.width * 0.45f;
        float cancelHeight = cancelWidth * 84 / 285f;
        // Cancel starts at the dialog's horizontal centre, with the trial button filling the half
        // to its left.
        cancelButtonRect = new Rect(unlockWindow.width / 2, unlockWindow.height * 0.95f - h1, cancelWidth, cancelHeight);
        trialButtonRect = new Rect(cancelButtonRect.x - cancelWidth, cancelButtonRect.y, cancelWidth, cancelHeight);
    }

    void OnGUI()
    {
        GUI.depth = 0;

        // Drawn before the early return so it is the only control while the web view is open.
        if (isWebviewOpen)
        {
            DrawUnpauseButton();
        }

        if (AchievementHandler.IsShowingAchievement || isWebviewOpen)
        {
            return;
        }

        DrawShopCorner();

        // The dialog only appears once the tier's texture is downloaded and the shop is closed;
        // returning from the shop brings it back if an unlock is still pending.
        if (unlockingTankNumber > 0 && !isShopping && isUnlockingTankLoaded)
        {
            if (EnableInteraction)
            {
                unlockWindow = GUI.ModalWindow(0, unlockWindow, DrawUnlockQuestion, string.Empty, skin.window);
            }
        }

        // Hidden while a transaction is in progress so the progress window replaces it.
        if (isShopping && !isProcessingTransaction && EnableInteraction)
        {
            shopRect = GUI.ModalWindow(0, shopRect, DrawShopWindows, string.Empty, skin.GetStyle("NoBG"));
        }

        if (isProcessingTransaction)
        {
            loadingStatusRect = GUI.ModalWindow(0, loadingStatusRect, DrawLoadingStatus, string.Empty, skin.window);
        }

        if (isShowingErrorTransaction)
        {
            unlockWindow = GUI.ModalWindow(0, unlockWindow, DrawPurchaseError, string.Empty, skin.window);
        }

        if (isShowingNotification)
        {
            unlockWindow = GUI.ModalWindow(0, unlockWindow, DrawNotification, string.Empty, skin.window);
        }
    }

    private void DrawShopCorner()
    {
        GUI.DrawTexture(ownedGoldRect, goldLabelTex);
        GUI.BeginGroup(ownedGoldRect);
        GUI.Label(ownedGoldLabelRect, GameManager.Gold.ToString(), skin.GetStyle("MiddleLabelSmall"));
        GUI.EndGroup();

        GUI.DrawTexture(ownedScrewRect, screwLabelTex);
        GUI.BeginGroup(ownedScrewRect);
        GUI.Label(ownedScrewLabelRect, GameManager.Screws.ToString(), skin.GetStyle("MiddleLabelSmall"));
        GUI.EndGroup();

        // The shop button and both currency badges all open the shop and block the non-money
        // buttons.
        if (GUI.Button(shopOpenButtonRect, string.Empty, skin.GetStyle("NoBG")))
        {
            isShopping = true;
            DisallowClickNonMoneyButton();
        }

        if (GUI.Button(ownedGoldRect, string.Empty, skin.GetStyle("NoBG")))
        {
            isShopping = true;

            DisallowClickNonMoneyButton();
        }

        if (GUI.Button(ownedScrewRect, string.Empty, skin.GetStyle("NoBG")))
        {
            isShopping = true;
            DisallowClickNonMoneyButton();
        }

        // Drawn after its invisible button so the art shows on top of it.
        GUI.DrawTexture(shopOpenButtonRect, shopButtonTex);
    }

    private void DrawPurchaseError(int windowID)
    {
        float w = unlockWindow.width * 0.8f;
        float left = (unlockWindow.width - w) / 2;

        float buttonHeight = w / 5;
        float top = buttonHeight;

        // loadingStatusRect has the same width as unlockWindow, since both are built from the same
        // size in InitRects.
        GUI.Label(new Rect(0, top, loadingStatusRect.width, buttonHeight * 2), errorString, skin.label);

        if (GUI.Button(new Rect(left, top + 2.5f * buttonHeight, w, buttonHeight), "OK", skin.GetStyle("IAPButton")))
        {
            isShowingErrorTransaction = false;
        }
    }

    /// <summary>
    /// Polls GameManager each GUI pass in priority order: success, cancel message, failure message,
    /// timeout, otherwise a waiting animation.
    /// </summary>
    private void DrawLoadingStatus(int windowID)
    {
        if (GameManager.PurchaseDone)
        {
            float localButtonwidth = unlockWindow.width * 0.8f;
            float topFix = (unlockWindow.width - localButtonwidth) / 2;
            float localButtonHeight = localButtonwidth / 5;
            float localTop = localButtonHeight;

            GUI.Label(new Rect(0, localTop, loadingStatusRect.width, localButtonHeight), "Congrat!", skin.GetStyle("MiddleLabel"));

            // Zero is the amount DrawShopWindows sets when the ad-removal item completes without a
            // store call, hence the ads message.
            if (GameManager.LastPurchaseAmount > 0)
            {
                GUI.Label(new Rect(0, localTop + localButtonHeight, loadingStatusRect.width, localButtonHeight * 2), "You have received " + GameManager.LastPurchaseAmount + " Screws", skin.label);
            }
            else
            {
                GUI.Label(new Rect(0, localTop + localButtonHeight, loadingStatusRect.width, localButtonHeight * 2), "You have disabled all Advertisings", skin.label);
            }
            if (GUI.Button(new Rect(topFix, localTop + 2.5f * localButtonHeight, localButtonwidth, localButtonHeight), "GREAT", skin.GetStyle("IAPButton")))
            {
                // Cleared before closing so the next purchase does not open already completed.
                GameManager.PurchaseDone = false;
                OnPurchaseSuccessful();
            }
        }
        else if (GameManager.PurchaseCancelErrorString != string.Empty)
        {
            // Each message is cleared right after handling so the failure popup is raised once
            // rather than every frame.
            OnPurchaseFailed(GameManager.PurchaseCancelErrorString);
            GameManager.PurchaseCancelErrorString = string.Empty;
        }
        else if (GameManager.PurchaseFailErrorString != string.Empty)
        {
            OnPurchaseFailed(GameManager.PurchaseFailErrorString);
            GameManager.PurchaseFailErrorString = string.Empty;
        }
        else if (isTimedOut)
        {
            float w1 = unlockWindow.width * 0.4f;
            float fix = w1 / 4f;
            float left = (unlockWindow.width - fix) / 2 - w1;
            float h = w1 * 84 / 285f;
            float top = 2 * h;

            GUI.Label(new Rect(0, top, loadingStatusRect.width, 2 * h), "Transaction Timeout", skin.GetStyle("MiddleLabel"));

            // Cancel abandons the wait without a message; Retry only restarts the 300 s countdown
            // and does not send a new purchase request.
            if (GUI.Button(new Rect(left, top + 2.5f * h, w1, h), "Cancel", skin.GetStyle("IAPButton")))
            {
                OnPurchaseFailed();
            }

            if (GUI.Button(new Rect(left + w1 + fix, top + 2.5f * h, w1, h), "Retry", skin.GetStyle("IAPButton")))
            {
                StartCountingTimeout();
            }
        }
        else
        {
            // Whole seconds since load modulo 3 gives 0, 1 or 2 trailing dots, e.g. at 7 s one
            // dot.
            int j = ((int)Time.timeSinceLevelLoad) % 3;
            string temp = string.Empty;

            for (int i = 0; i < j; i++)
            {
                temp += ".";
            }
            GUI.Label(new Rect(0, 0, loadingStatusRect.width, loadingStatusRect.height), string.Format("Processing transaction! Please\nWait{0}", temp), skin.label);
        }
    }

    /// <summary>
    /// Two views: the purchase offer, or the "not enough screw" prompt when isShowingScrewQuestion
    /// is set; the CANCEL button is shared and repositioned for each.
    /// </summary>
    private void DrawUnlockQuestion(int windowID)
    {
        float w = unlockWindow.width * 0.8f;
        float h = w * 66 / 233f;
        float Buttonwidth = (unlockWindow.width - w) / 2;
        float top = h / 2;


        if (!isShowingScrewQuestion)
        {
            // Tiers with a gold price are sold for gold; a zero gold price falls back to the screw
            // offer.
            if (unlockPriceByGold > 0)
            {
                DrawBuyByGold(Buttonwidth, top, w, h);
            }
            else
            {
                DrawBuyByScrew(Buttonwidth, top, w, h);
            }

            cancelButtonRect.x = unlockWindow.width / 2;
            if (isShowingTankUsedTrial)
            {
                if (GUI.Button(trialButtonRect, "TRIAL", skin.GetStyle("IAPButton")))
                {
                    // Converts the one-based dialog tank back to the zero-based selection and
                    // remembers the tier, so the trial tier stays chosen after a reload.
                    selectedTankNumber = unlockingTankNumber - 1;
                    selectedTankUpgradeNumber = unlockingUpgradeNumber;
                    GameManager.TrialWeapon(unlockingTankNumber, unlockingUpgradeNumber);
                    LockTank.SetActive(false);
                    loadingImageObj.SetActive(false);

                    upgradeIndexes[selectedTankNumber] = selectedTankUpgradeNumber;

                    SetChosenUpgrade(selectedTankNumber, selectedTankUpgradeNumber);

                    unlockingTankNumber = -1;
                    unlockingUpgradeNumber = -1;
                    AllowClickNonMoneyButton(0);
                }
            }
            else
            {
                if (GUI.Button(trialButtonRect, "Free Gold", skin.GetStyle("IAPButton")))
                {
                    ClickFreeGold();
                }
            }
        }
        else
        {
            GUI.Label(new Rect(unlockWindow.width * 0.05f, unlockWindow.height * 0.1f, unlockWindow.width * 0.9f, unlockWindow.height * 0.2f), "Not enough Screw", skin.GetStyle("MiddleLabel"));
            GUI.Label(new Rect(unlockWindow.width * 0.1f, unlockWindow.height * 0.3f, unlockWindow.width * 0.8f, h), string.Format("Do you want to get more Screw?", missingGold), skin.label);

            // Cancel moves left of centre to make room for BUY on the right.
            cancelButtonRect.x = unlockWindow.width * 0.5f - cancelButtonRect.width;
            Rect freeGoldRect = new Rect(unlockWindow.width * 0.5f, cancelButtonRect.y, cancelButtonRect.width, cancelButtonRect.height);

            // Opening the shop hides this dialog through OnGUI's isShopping check; it returns when
            // the shop closes, because unlockingTankNumber is still set.
            if (GUI.Button(freeGoldRect, "BUY", skin.GetStyle("IAPButton")))
            {
                isShopping = true;
                DisallowClickNonMoneyButton();
            }
        }

        if (GUI.Button(cancelButtonRect, "CANCEL", skin.GetStyle("IAPButton")))
        {
            unlockingTankNumber = -1;
            unlockingUpgradeNumber = -1;
            // While the shop is open the normal buttons stay blocked; the shop's own close path
            // re-enables them.
            if (!isShopping)
            {
                AllowClickNonMoneyButton(0);
            }
        }
    }

    void DrawBuyByGold(float buttonX, float buttonY, float buttonWidth, float buttonHeight)
    {
        #region body buttonGold

        // Offers to cover the shortfall with screws at 10 gold per screw, rounded up: e.g. gold
        // 75, price 100, missing 25 needs 3 screws, adds 30 gold and leaves 5 after paying.
        if (isNotEnoughGold)
        {
            GUI.Label(new Rect(unlockWindow.width * 0.05f, unlockWindow.height * 0.1f, unlockWindow.width * 0.9f, unlockWindow.height * 0.2f), "Not enough Gold", skin.GetStyle("MiddleLabel"));
            GUI.Label(new Rect(unlockWindow.width * 0.1f, unlockWindow.height * 0.3f, unlockWindow.width * 0.8f, buttonHeight), string.Format("Buy the missing {0} Gold?", missingGold), skin.label);

            int missingScrew = Mathf.CeilToInt(missingGold / 10f);
            buttonWidth = unlockWindow.width * 0.45f;

            if (GUI.Button(localBuyByScrewRect, string.Empty, skin.GetStyle("IAPScrewButton")))
            {
                if (GameManager.Screws >= missingScrew)
                {
                    GameManager.Screws -= missingScrew;
                    int addGold = missingScrew * 10;
                    GameManager.Gold += addGold;
                    // Both the converted gold and the price are applied to Gold and mirrored in
                    // ForCheckGold, so the two stay in step.
                    GameManager.Gold -= unlockPriceByGold;

                    GameManager.ForCheckGold += addGold;
                    GameManager.ForCheckGold -= unlockPriceByGold; //Check Gold is correct or not

                    TransactionLog.AddAction(TransactionAction.ConvertScrewToGold, new int[] { missingScrew, addGold });
                    TransactionLog.AddAction(TransactionAction.BuyTank, unlockPriceByGold);
                    TransactionLog.AddScrewAction(TransactionAction.ConvertScrewToGold, missingScrew);

                    // Key packs tank and tier as tank*100 + tier, e.g. tank 3 tier 2 is 302; the
                    // gold part recorded is the price less the shortfall, 75 in the example above.
                    PlayerData.SaveUnCommitedUpgradeBuy(unlockingTankNumber * 100 + unlockingUpgradeNumber, unlockPriceByGold - missingGold, missingScrew);
                    // Called before UnlockTankUpgrade, so the tier being bought is not yet
                    // unlocked; CheckArchiementBUYUPGRAGES skips that tank for this reason.
                    CheckArchiementBUYUPGRAGES(unlockingTankNumber, unlockingUpgradeNumber);
                    UnlockTankUpgrade(unlockingTankNumber, unlockingUpgradeNumber);
                }
                else
                {
                    // Too few screws switches the dialog to the "not enough screw" view on the
                    // next GUI pass.
                    isShowingScrewQuestion = true;
                }
            }
            GUI.BeginGroup(localBuyByScrewRect);
            GUI.Label(localBuyByScrewLabelRect, missingScrew.ToString(), skin.GetStyle("MiddleLabelSmall"));
            GUI.EndGroup();

            // Sits directly right of the screw button, at the same size.
            if (GUI.Button(new Rect(localBuyByScrewRect.x + localBuyByScrewRect.width, localBuyByScrewRect.y, localBuyByScrewRect.width, localBuyByScrewRect.height), "FREE GOLD", skin.GetStyle("IAPButton")))
            {
                isShopping = true;
                DisallowClickNonMoneyButton();
            }
        }
        else
        {
            GUI.Label(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), Common.GetTankName(unlockingTankNumber, unlockingUpgradeNumber), skin.GetStyle("MiddleLabel"));
            if (GUI.Button(localBuyByGoldRect, string.Empty, skin.GetStyle("IAPGoldButton")))
            {
                if (GameManager.Gold >= unlockPriceByGold)
                {
                    GameManager.Gold = GameManager.Gold - unlockPriceByGold;
                    GameManager.ForCheckGold -= unlockPriceByGold;

                    TransactionLog.AddAction(TransactionAction.BuyTank, unlockPriceByGold);
                    PlayerData.SaveUnCommitedUpgradeBuy(unlockingTankNumber * 100 + unlockingUpgradeNumber, unlockPriceByGold, 0);
                    CheckArchiementBUYUPGRAGES(unlockingTankNumber, unlockingUpgradeNumber);
                    UnlockTankUpgrade(unlockingTankNumber, unlockingUpgradeNumber);
                }
                else
                {
                    isNotEnoughGold = true;
                    isShowingScrewQuestion = false;
                    // Records the shortfall and switches to the conversion view, which is drawn
                    // from the next GUI pass on.
                    missingGold = unlockPriceByGold - GameManager.Gold;
                }
            }

            GUI.BeginGroup(localBuyByGoldRect);
            GUI.Label(localBuyByGoldLabelRect, unlockPriceByGold.ToString(), skin.GetStyle("MiddleLabelSmall"));
            GUI.EndGroup();
        }
        #endregion
    }

    /// <summary>
    /// Grants the tier achievement when every other tank that has this tier has it unlocked; tanks
    /// without the tier are ignored, e.g. buying tank 2 tier 3 checks tanks 1, 3, 4 and 5.
    /// </summary>
    void CheckArchiementBUYUPGRAGES(int _tankNumber, int _tankUpdateNumber)
    {
        bool _temp = true;
        for (int i = 0; i < listCar.Length; i++)
        {
            if (_tankNumber != i + 1)
            {
                if (GameManager.HaveTankType(i + 1, _tankUpdateNumber))
                {
                    if (!GameManager.IsTankUnlocked(i + 1, _tankUpdateNumber))
                    {
                        _temp = false;
                    }
                }
            }
        }
        // Checked and granted by the upgrade tier, which the popup and the reward read.
        if (_temp && !AchievementHandler.HasAchievementDone(AchievementIDEnum.BUY_EACH_UPGRADE, _tankUpdateNumber, 0))
        {
            AchievementHandler.AddAchivement(AchievementIDEnum.BUY_EACH_UPGRADE, _tankUpdateNumber, 0);
        }
    }

    void DrawBuyByScrew(float buttonX, float buttonY, float buttonWidth, float buttonHeight)
    {
        GUI.Label(new Rect(buttonX, buttonY, buttonWidth, buttonHeight), Common.GetTankName(unlockingTankNumber, unlockingUpgradeNumber), skin.GetStyle("MiddleLabel"));
        if (GUI.Button(localBuyByGoldRect, string.Empty, skin.GetStyle("IAPScrewButton")))
        {
            Debug.Log(unlockingTankNumber);
            Debug.Log(unlockingUpgradeNumber);
            // Price is re-read from the table at click time; tank numbers here are one-based,
            // hence the minus one.
            unlockPriceByScrews = Common.UnlockPricesScrew[unlockingTankNumber - 1][unlockingUpgradeNumber];

            if (GameManager.Screws >= unlockPriceByScrews)
            {
                GameManager.Screws = GameManager.Screws - unlockPriceByScrews;
                TransactionLog.AddScrewAction(TransactionAction.BuyTank, unlockPriceByScrews);
                // Same uncommitted-buy key as the gold path, with zero gold and the full screw
                // price.
                PlayerData.SaveUnCommitedUpgradeBuy(unlockingTankNumber * 100 + unlockingUpgradeNumber, 0, unlockPriceByScrews);
                CheckArchiementBUYUPGRAGES(unlockingTankNumber, unlockingUpgradeNumber);
                UnlockTankUpgrade(unlockingTankNumber, unlockingUpgradeNumber);
            }
            else
            {
                isShowingScrewQuestion = true;
            }
        }
        GUI.BeginGroup(localBuyByGoldRect);
        GUI.Label(localBuyByGoldLabelRect, unlockPriceByScrews.ToString(), skin.GetStyle("MiddleLabelSmall"));
        GUI.EndGroup();
    }

    /// <summary>
    /// Drawn inside the shop window, so its coordinates are relative to shopRect; the error box is
    /// 1.5 times the dialog width, centred at the top.
    /// </summary>
    void DrawNoProductReceivedWindows()
    {
        float w = unlockWindow.width * 0.8f;
        float left = (unlockWindow.width - w) / 2;
        float buttonHeight = w / 5;
        float top = buttonHeight;

        float cancelBtnX = shopRect.width * 390 / 932;
        float cancelBtnY = shopRect.height * 440 / 492;
        float cancelBtnW = shopRect.width - 2 * cancelBtnX;
        float cancelBtnH = cancelBtnW * 84 / 285;

        // The online layout places Cancel at 300/492 of the shop height, below the message box.
        cancelBtnY = shopRect.height * 300 / 492;

        Rect errorWindow = new Rect((shopRect.width - unlockWindow.width * 1.5f) / 2 , 0, unlockWindow.width * 1.5f, unlockWindow.height);
        
        GUI.BeginGroup(errorWindow, skin.window);

        // Offline: offers a new inventory query and moves Cancel beside Retry.
        if (!isConnectedToInternet)
        {
            GUI.Label(new Rect(0, 0, errorWindow.width, errorWindow.height / 2), "Please connect to the internet then press Retry", skin.label);
            
            if (GUI.Button(new Rect(errorWindow.width / 2 - cancelBtnW, errorWindow.height - 1.5f * buttonHeight, cancelBtnW, buttonHeight), "RETRY", skin.GetStyle("IAPButton")))
            {
                GameManager.IsRequestingProduct = true;
                RequestProductData();
            }

            // Cancel is drawn outside the group, so it is offset by the group's x to land at the
            // box's centre, right of Retry.
            cancelBtnX = errorWindow.x + errorWindow.width / 2;
            cancelBtnY = errorWindow.height - 1.5f * buttonHeight;
            cancelBtnH = buttonHeight;
        }
        else
        {
            GUI.Label(new Rect(0, 0, errorWindow.width, errorWindow.height / 2), "Contacting Server... please wait", skin.label);
        }

        GUI.EndGroup();

        #region Cancel Button

        if (GUI.Button(new Rect(cancelBtnX, cancelBtnY, cancelBtnW, cancelBtnH), "CANCEL", skin.GetStyle("IAPButton")))
        {
            // Clearing the flag lets DrawShopWindows show the product slots again.
            isShowingRequestProductFailue = false;
        }

        #endregion
    }



    /// <summary>
    /// Slot 0 plays a free-gold ad, slots 1 and 2 buy the first two store products, slot 3 buys the
    /// third or completes at once when ads are already off; CANCEL closes the shop.
    /// </summary>
    void DrawShopWindows(int windowID)
    {
        float w1 = unlockWindow.width * 0.8f;
        float left = (unlockWindow.width - w1) / 2;
        float buttonHeight = w1 / 5;
        float top = buttonHeight;

        float backBtnX = shopRect.width * 390 / 932;
        float backBtnY = shopRect.height * 440 / 492;
        float backBtnW = shopRect.width - 2 * backBtnX;
        float backBtnH = backBtnW * 84 / 285;

        // While a product request is pending or failed, the error view replaces the whole shop.
        if (isShowingRequestProductFailue)
        {
            DrawNoProductReceivedWindows();
            return;
        }

        float curItemX = 10;
        float curItemY = 10;

        float itemWidth = (shopRect.width - 8 * curItemX) / 4;
        float itemHeight = shopRect.height - curItemY - Screen.height * 0.15f;
        Rect fullShopRect = new Rect(0, 0, shopRect.width, shopRect.height);
        GUI.DrawTexture(fullShopRect, shopBGText);

        if (GUI.Button(shopItemRects[0], string.Empty, skin.GetStyle("NOBG")))
        {
            ClickFreeGold();
        }

        if (GUI.Button(shopItemRects[1], string.Empty, skin.GetStyle("NOBG")))
        {
            // Purchases are ignored while an AdColony ad is playing.
            if (!GameManager.IsAdColonyPlaying)
            {
                // A product query still in flight shows the error view instead of starting a
                // purchase.
                if (GameManager.IsRequestingProduct)
                {
                    isShowingRequestProductFailue = true;
                }
                else
                {
                    PurchaseProduct(0, 1);
                    // Setting this hides the shop from the next GUI pass and shows the progress
                    // window, which watches for the timeout started here.
                    isProcessingTransaction = true;
                    GameManager.PurchaseDone = false;
                    StartCountingTimeout();
                }
            }
        }

        if (GUI.Button(shopItemRects[2], string.Empty, skin.GetStyle("NOBG")))
        {
            if (!GameManager.IsAdColonyPlaying)
            {
                if (GameManager.IsRequestingProduct)
                {
                    isShowingRequestProductFailue = true;
                }
                else
                {
                    PurchaseProduct(1, 1);
                    isProcessingTransaction = true;
                    GameManager.PurchaseDone = false;
                    StartCountingTimeout();
                }
            }
        }
        if (GUI.Button(shopItemRects[3], string.Empty, skin.GetStyle("NOBG")))
        {
            if (!GameManager.IsAdColonyPlaying)
            {
                if (GameManager.IsRequestingProduct)
                {
                    isShowingRequestProductFailue = true;
                }
                else
                {
                    isProcessingTransaction = true;
                    // With ads already disabled there is nothing to buy, so the purchase is
                    // completed locally with amount 0 and the progress window reports it.
                    if (GameManager.IsAdEnabled)
                    {
                        PurchaseProduct(2, 1);
                        GameManager.PurchaseDone = false;
                        StartCountingTimeout();
                    }
                    else
                    {
                        GameManager.LastPurchaseAmount = 0;
                        GameManager.PurchaseDone = true;
                    }
                }
            }
        }

        if (GUI.Button(new Rect(backBtnX, backBtnY, backBtnW, backBtnH), "CANCEL", skin.GetStyle("IAPButton")))
        {
            isShopping = false;
            // Buttons stay blocked when an unlock is still pending, because the unlock dialog
            // reappears and holds the screen.
            if (unlockingUpgradeNumber < 0)
            {
                AllowClickNonMoneyButton(0);
            }

            // Skipped while a reward check is already running.
            if (!GameManager.IsCheckingReward)
            {
                GameManager.CheckForAnyReward();
            }
        }
    }

    void DrawUnpauseButton()
    {
        // Square button 5% of the screen height at the top-right corner.
        if (GUI.Button(new Rect(Screen.width - Screen.height * 0.05f, 0, Screen.height * 0.05f, Screen.height * 0.05f), unPauseTex))
        {
        }
    }

    void DrawNotification(int windowID)
    {
        float w1 = unlockWindow.width * 0.8f;
        float left = (unlockWindow.width - w1) / 2;
        float buttonHeight = w1 / 5;
        float top = buttonHeight;

        GUI.Label(new Rect(0, top, loadingStatusRect.width, buttonHeight * 2), notificationString, skin.label);

        // Layout matches DrawPurchaseError; OK only clears the flag.
        if (GUI.Button(new Rect(left, top + 2.5f * buttonHeight, w1, buttonHeight), "OK", skin.GetStyle("IAPButton")))
        {
            isShowingNotification = false;
        }
    }

    void ClickFreeGold()
    {
        Debug.Log("Try to display ad");
        Debug.Log(AdColony.IsV4VCAvailable("YOUR_ADCOLONY_ANDROID_ZONE_ID"));
        // && binds tighter than ||, so each platform is paired with its own zone check; the
        // rewarded AdColony video is tried first.
        if (Application.platform == RuntimePlatform.IPhonePlayer && AdColony.IsV4VCAvailable("YOUR_ADCOLONY_IOS_ZONE_ID") || Application.platform == RuntimePlatform.Android && AdColony.IsV4VCAvailable("YOUR_ADCOLONY_ANDROID_ZONE_ID"))
        {
            GameManager.PlayV4VCAd();
        }
        else
        {
            // Next, a ready reward ad from Flurry for versions up to 102 or Tapjoy after; then the
            // Tapjoy offer wall if connected; otherwise a notice.
            if (GameManager.IsRewardAdsAvailable)
            {
                if (GameManager.CurrentVersion <= 102)
                {
                    FlurryAndroid.displayAd("Tank_Android", FlurryAdPlacement.FullScreen, 1000L);
                }
                else
                {
                    TapjoyPlugin.ShowFullScreenAd();
                }

                GameManager.RegisterCatalogClickEvent();
            }
            else
            {
                if (GameManager.IsTapjoyConnected)
                {
                    TapjoyPlugin.ShowOffersWithCurrencyID("YOUR_TAPJOY_CURRENCY_ID", false);
                }
                else
                {
                    Debug.Log("No reward video ads");
                    isShowingNotification = true;
                    notificationString = "Sorry! We can't find any ads at the moment, please wait for a few seconds and try again";
                }
            }
        }

        // The ad source is refreshed after every attempt, whichever path ran.
        if (GameManager.CurrentVersion <= 102)
        {
            GameManager.FetchFlurryAds();
        }
        else
        {
            GameManager.FetchTapjoyAds();
        }
    }

    void RequestProductData()
    {
        // Queries the store for every SKU in Common.skuIdentifiers; results come back through
        // GameManager, outside this class.
        GoogleIAB.queryInventory(Common.skuIdentifiers);
    }

    private void PurchaseProduct(int productIndex, int quantity)
    {
        GameManager.isFakePurchase = false;
        // productIndex picks from Common.skuIdentifiers, so it must be 0..2 for the three shop
        // items; the result arrives later through GameManager's purchase flags.
        GoogleIAB.purchaseProduct(Common.skuIdentifiers[productIndex]);
    }

    private void NextShow()
    {
        if (!canClickNonMoneyButton)
        {
            return;
        }

        // A running pedestal tween blocks the next step, so turns never overlap.
        if (pedestal.GetComponent<iTween>() != null)
        {
            return;
        }

        if (canClickNonMoneyButton)
        {
            // Any pending unlock offer is dropped when the tank changes.
            unlockingTankNumber = -1;
            unlockingUpgradeNumber = -1;
            if (!isShopping)
            {
                AllowClickNonMoneyButton(0);
            }
        }

        isRotatingPedestal = true;
        selectedTankNumber++;
        // Wraps 4 back to 0 across the five tanks.
        if (selectedTankNumber > 4)
        {
            selectedTankNumber = 0;
        }

        // Info panel and model switch now; the lock overlay waits for OnNewTankSelected at the end
        // of the turn.
        selectedTankUpgradeNumber = upgradeIndexes[selectedTankNumber];
        UpdateCarInfo(selectedTankNumber, selectedTankUpgradeNumber);
        SetChosenUpgrade(selectedTankNumber, selectedTankUpgradeNumber);
        // 72 degrees is one fifth of a turn, so five steps bring the pedestal back to its start.
        RotatePedestal(72);
    }

    private void PrevShow()
    {
        if (!canClickNonMoneyButton)
        {
            return;
        }

        if (pedestal.GetComponent<iTween>() != null)
        {
            return;
        }

        if (canClickNonMoneyButton)
        {
            unlockingTankNumber = -1;
            unlockingUpgradeNumber = -1;
            if (!isShopping)
            {
                AllowClickNonMoneyButton(0);
            }
        }

        isRotatingPedestal = true;
        selectedTankNumber--;
        // Wraps 0 back to 4 across the five tanks.
        if (selectedTankNumber < 0)
        {
            selectedTankNumber = 4;
        }

        selectedTankUpgradeNumber = upgradeIndexes[selectedTankNumber];
        UpdateCarInfo(selectedTankNumber, selectedTankUpgradeNumber);
        SetChosenUpgrade(selectedTankNumber, selectedTankUpgradeNumber);
        RotatePedestal(-72);
    }

    /// <summary>
    /// Runs after the turn finishes; isUnlockingTankLoaded still reflects the SetChosenUpgrade call
    /// made before the turn.
    /// </summary>
    IEnumerator OnNewTankSelected(float delay)
    {
        yield return new WaitForSeconds(delay);

        selectedTankUpgradeNumber = upgradeIndexes[selectedTankNumber];
        bool isWeaponUnlocked = GameManager.IsTankUnlocked(selectedTankNumber + 1, selectedTankUpgradeNumber);

        if (isWeaponUnlocked)
        {
            LockTank.SetActive(false);
            loadingImageObj.SetActive(false);
        }
        else
        {
            // A locked tier shows the lock overlay only when its texture is downloaded, otherwise
            // the loading image.
            if (isUnlockingTankLoaded)
            {
                LockTank.SetActive(true);
                loadingImageObj.SetActive(false);
            }
            else
            {
                loadingImageObj.SetActive(true);
            }
        }

        UpdateUnlockStatus();
        blockBoxTransform.collider.enabled = false;
        isRotatingPedestal = false;
    }

    void UpdateUnlockStatus()
    {
        for (int i = 0; i < UpgradeButtons.Count; i++)
        {
            UpgradeButtons[i].UpdateUnlockStatus();
        }
    }

    private void UnlockCarShow()
    {
        for (int i = 0; i < listCar.Length; i++)
        {
            // UnlockedTanks holds one-based tank numbers, hence i + 1.
            if (GameManager.UnlockedTanks.Contains(i + 1))
            {
                listCar[i].GetComponent<CarShowRoom>().wasUnlock = true;
            }
        }
    }

    void BackMainMenu()
    {
        // Ignored once either scene load has been requested, or while an achievement is shown.
        if (wasClickBackMainMenuBtn || wasClickPlayGameBtn || AchievementHandler.IsShowingAchievement)
        {
            return;
        }

        // Blocked by an open dialog or shop, which plays the error sound instead.
        if (canClickNonMoneyButton)
        {
            SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, pedestal);
            GameManager.LoadScene(1);
            nextButtonText.text = string.Empty;
            backButtonText.text = string.Empty;
            wasClickBackMainMenuBtn = true;
        }
        else
        {
            SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, pedestal);
        }
    }

    void PlayGame()
    {
        if (isRotatingPedestal || AchievementHandler.IsShowingAchievement)
        {
            SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, pedestal);
            return;
        }

        if (wasClickPlayGameBtn || wasClickBackMainMenuBtn)
        {
            return;
        }

        if (canClickNonMoneyButton)
        {
            // The tank must be unlocked, its chosen tier not behind the lock overlay, and the
            // tier's texture downloaded.
            if (listCar[selectedTankNumber].GetComponent<CarShowRoom>().wasUnlock && !LockTank.activeSelf && isUnlockingTankLoaded)
            {
                SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, pedestal);
                // Newer versions route to the tutorial when it was never played or is forced by
                // the ShowTutorial preference; otherwise scene 3 loads.
                if (GameManager.CurrentVersion > 102 && (PlayerPrefs.GetInt("hasPlayedNewTutorial") == 0 || PlayerPrefs.GetInt("ShowTutorial") == 1))
                {
                    GameManager.StartInGameTutorial();
                }
                else
                {
                    GameManager.LoadScene(3);
                }
                nextButtonText.text = string.Empty;
                backButtonText.text = string.Empty;
                wasClickPlayGameBtn = true;
            }
            else
            {
                SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, pedestal);
            }
        }
        else
        {
            SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, pedestal);
        }
    }

    private void AllowClickNonMoneyButton(float delay)
    {
        // Runs through a coroutine, so the flag flips after the delay rather than within the
        // calling GUI pass.
        StartCoroutine(IEAllowClickNonMoneyButton(delay));
    }

    IEnumerator IEAllowClickNonMoneyButton(float delay)
    {
        yield return new WaitForSeconds(delay);

        canClickNonMoneyButton = true;
    }

    private void DisallowClickNonMoneyButton()
    {
        canClickNonMoneyButton = false;
    }

    /// <summary>
    /// The sender's name must carry the tier number from character index 11 on, or int.Parse throws
    /// a FormatException.
    /// </summary>
    private void OnUpgradeClick(GameObject senderButtonObj)
    {
        if (AchievementHandler.IsShowingAchievement)
        {
            return;
        }

        if (canClickNonMoneyButton && EnableInteraction)
        {
            SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, pedestal);

            LockTank.SetActive(false);

            int upgradeIndex = int.Parse(senderButtonObj.name.Substring(11));
            if (IsTextureDownloaded(upgradeIndex))
            {
                loadingImageObj.SetActive(false);
            }

            int carNumber = selectedTankNumber + 1;

            // thu gia tri nay vi neu ca no la ca xanh lục ẩn thì GameManager.IsTankUnlocked bao gio cung tra ve false
            bool isWeaponUnlocked = GameManager.IsTankUnlocked(carNumber, upgradeIndex);

            if (!isWeaponUnlocked)
            {
                isWeaponUnlocked = GameManager.IsTankTrial(carNumber, upgradeIndex);
            }

            // Usable tier: remember it and swap the model only when it differs from the current
            // one.
            if (isWeaponUnlocked)
            {
                LockTank.SetActive(false);
                loadingImageObj.SetActive(false);

                upgradeIndexes[selectedTankNumber] = upgradeIndex;

                if (selectedTankUpgradeNumber != upgradeIndex)
                {
                    SetChosenUpgrade(selectedTankNumber, upgradeIndex);
                }
            }
            else
            {
                if (IsTextureDownloaded(upgradeIndex))
                {
                    LockTank.SetActive(true);
                }
                else
                {
                    loadingImageObj.SetActive(true);
                }

                // Clicking the already chosen locked tier again opens the unlock dialog; clicking
                // a different locked tier selects it and opens the dialog at once.
                if (upgradeIndexes[selectedTankNumber] == upgradeIndex)
                {
                    // CanUnlock always returns true, so this branch always opens the dialog.
                    if (CanUnlock(carNumber, upgradeIndex))
                    {
                        SetUnlockingTank(carNumber, upgradeIndex);
                    }
                    else
                    {
                        SetChosenUpgrade(selectedTankNumber, upgradeIndex);
                    }
                }
                else
                {
                    upgradeIndexes[selectedTankNumber] = upgradeIndex;
                    SetUnlockingTank(carNumber, upgradeIndex);
                    // Runs after SetUnlockingTank and sets the same loaded flag and prices again
                    // for the same tier, this time with the zero-based tank index.
                    SetChosenUpgrade(selectedTankNumber, upgradeIndex);
                }
            }
        }
        else
        {
            SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, pedestal);
        }
    }

    /// <summary>
    /// Resets every dialog sub-view before storing the new offer; carNumber is one-based.
    /// </summary>
    void SetUnlockingTank(int carNumber, int upgradeNumber)
    {
        unlockingTankNumber = carNumber;
        isNotEnoughGold = false;
        isShowingScrewQuestion = false;
        isShowingTankUsedTrial = false;

        unlockingUpgradeNumber = upgradeNumber;

        // for checking free weapon trial
        if (GameManager.HaveTankUsedTrial(carNumber, upgradeNumber))
        {
            isShowingTankUsedTrial = true;
        }

        // prepare price
        unlockPriceByGold = Common.UnlockPricesGold[carNumber - 1][upgradeNumber];
        unlockPriceByScrews = Common.UnlockPricesScrew[carNumber - 1][upgradeNumber];

        // download full tank textures
        isUnlockingTankLoaded = IsTextureDownloaded(upgradeNumber);
        // Buttons are blocked only when OnGUI will really show the dialog, which also requires the
        // texture to be loaded.
        if (isUnlockingTankLoaded)
        {
            DisallowClickNonMoneyButton();
        }
    }

    /// <summary>
    /// tankIndex is zero-based; hides every other tier model, shows the chosen one, and refreshes
    /// the info panel and loaded flag.
    /// </summary>
    void SetChosenUpgrade(int tankIndex, int chosenUpgrade)
    {
        CarShowRoom car = listCar[tankIndex].GetComponent<CarShowRoom>();
        Transform[] upgrades = car.upgrades;

        for (int i = 0; i < upgrades.Length; i++)
        {
            if (i != chosenUpgrade)
            {
                upgrades[i].gameObject.SetActive(false);
            }
        }

        selectedTankUpgradeNumber = chosenUpgrade;
        UpdateCarInfo(tankIndex, chosenUpgrade);

        isUnlockingTankLoaded = IsTextureDownloaded(chosenUpgrade);

        car.SetActive(chosenUpgrade, true);

        // Without the texture the model stays untextured and the prices keep their previous values
        // until the download completes.
        if (isUnlockingTankLoaded)
        {
            SetTexture(upgrades[chosenUpgrade], tankIndex + 1, chosenUpgrade);
            unlockPriceByGold = Common.UnlockPricesGold[tankIndex][chosenUpgrade];
            unlockPriceByScrews = Common.UnlockPricesScrew[tankIndex][chosenUpgrade];
        }
    }

    /// <summary>
    /// tankNumber is one-based for TankTextureManager.tankTexture; renderers tagged KeepTex keep
    /// their own texture.
    /// </summary>
    void SetTexture(Transform tankModelTransform, int tankNumber, int tankUpgrade)
    {
        Renderer[] renderers = tankModelTransform.GetComponentsInChildren<Renderer>();
        Texture texture = TankTextureManager.tankTexture[tankNumber][tankUpgrade];

        foreach (Renderer renderer in renderers)
        {
            if (renderer.tag != "KeepTex")
            {
                // Reading renderer.material gives each renderer its own material instance, so the
                // shared material is left unchanged.
                renderer.material.mainTexture = texture;
            }
        }
    }

    bool IsTextureDownloaded(int tankUpgrade)
    {
        // Tiers 0 and 1 always count as available; higher tiers need all textures loaded or that
        // tier loaded.
        if (TankTextureManager.IsAllTexLoaded || tankUpgrade < 2 )
        {
            return true;
        }

        // The check passes 1 as the tank argument, so the answer depends only on the tier.
        if (TankTextureManager.IsTextureLoaded(1, tankUpgrade))
        {
            return true;
        }

        return false;
    }

    bool CanUnlock(int tankNumber, int upgradeIndex)
    {
        return true;
    }

    void UnlockTankUpgrade(int tankNumber, int upgradeNumber)
    {
        LockTank.SetActive(false);

        // Clears the offer and dialog sub-views before unlocking, so OnGUI stops drawing the
        // dialog from the next pass.
        unlockingTankNumber = unlockingUpgradeNumber = -1;
        isNotEnoughGold = false;
        isShowingScrewQuestion = false;

        GameManager.UnlockWeapon(tankNumber, upgradeNumber);

        UpdateUnlockStatus();

        // Re-enables the normal buttons once the purchase is complete.
        AllowClickNonMoneyButton(0);
    }

    private void ScaleScene()
    {
        // Tests the aspect ratio within 5 px: |2w - 3h| < 5 matches 3:2 (e.g. 960x640), then 8:5
        // (e.g. 1280x800), then 4:3 (e.g. 1024x768); other ratios keep the scene's scale.
        if (Mathf.Abs(Screen.width * 2 - Screen.height * 3) < 5)
        {
            bgTransform.localScale = new Vector3(0.85f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(0.85f, bgTransform.localScale.y, bgTransform.localScale.z);
            // The skill button's x scale is about the inverse of the background's, e.g. 1.176 ≈
            // 1/0.85, so it keeps its width.
            showSkillBtnTransform.localScale = new Vector3(1.176f, 1f, 1f);
        }

        else if (Mathf.Abs(Screen.width * 5 - Screen.height * 8) < 5)
        {
            bgTransform.localScale = new Vector3(0.9f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(0.9f, bgTransform.localScale.y, bgTransform.localScale.z);
            showSkillBtnTransform.localScale = new Vector3(1.112f, 1f, 1f);
        }

        else if (Mathf.Abs(Screen.width * 3 - Screen.height * 4) < 5)
        {
            bgTransform.localScale = new Vector3(0.75f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(0.75f, bgTransform.localScale.y, bgTransform.localScale.z);
            showSkillBtnTransform.localScale = new Vector3(1.334f, 1f, 1f);
        }
    }

    private void UpdateCarInfo(int _selectedTankNumber, int _selectedTankUpgradeNumber)
    {
        // Tank numbers are one-based for the name lookup; the stat tables hold 0-100 values, so
        // e.g. 65 fills a bar to 0.65.
        lbMoney.text = Common.GetFlexibleTankName(_selectedTankNumber + 1, _selectedTankUpgradeNumber).ToLower();
        barHealth.sliderValue = Common.HealthCars[selectedTankNumber][selectedTankUpgradeNumber] / 100f;
        barAttack.sliderValue = Common.AttackCars[selectedTankNumber][selectedTankUpgradeNumber] / 100f;
        barHanding.sliderValue = Common.HandlingCars[selectedTankNumber][selectedTankUpgradeNumber] / 100f;
        barAccel.sliderValue = Common.AccelCars[_selectedTankNumber][_selectedTankUpgradeNumber] / 100f;
        skillDesText.text = Common.tankSkillDescriptions[_selectedTankNumber + 1][_selectedTankUpgradeNumber];
        avatarIcon.renderer.material.mainTexture = avatarTexs[_selectedTankNumber];
    }

    private void ShowSkillDescription()
    {
        // Ignored while a dialog or shop blocks the normal buttons, or an achievement is shown.
        if (!canClickNonMoneyButton || AchievementHandler.IsShowingAchievement)
        {
            return;
        }

        if (isShowingSkillDes)
        {
            skillDesBG.SetActive(false);
            isShowingSkillDes = false;
        }
        else
        {
            skillDesBG.SetActive(true);
            isShowingSkillDes = true;
        }

    }

    #region IAP MANAGEMENT

    /// <summary>
    /// Closes the progress window and the shop; the normal buttons come back only when no unlock
    /// offer is pending, so that dialog can reappear.
    /// </summary>
    void OnPurchaseSuccessful()
    {
        isProcessingTransaction = false;
        isShopping = false;
        isShowingScrewQuestion = false;

        if (unlockingUpgradeNumber < 0)
        {
            AllowClickNonMoneyButton(0);
        }
    }

    /// <summary>
    /// Same reset as a success, without a message; used by the timeout Cancel button.
    /// </summary>
    void OnPurchaseFailed()
    {
        isProcessingTransaction = false;
        isShopping = false;
        isShowingScrewQuestion = false;

        if (unlockingUpgradeNumber < 0)
        {
            AllowClickNonMoneyButton(0);
        }
    }

    /// <summary>
    /// Same reset, then raises the error popup with the store's message.
    /// </summary>
    void OnPurchaseFailed(string _errorString)
    {
        isProcessingTransaction = false;
        isShopping = false;
        isShowingScrewQuestion = false;
        isShowingErrorTransaction = true;
        errorString = _errorString;

        if (unlockingUpgradeNumber < 0)
        {
            AllowClickNonMoneyButton(0);
        }
    }

    void StartCountingTimeout()
    {
        // Each start or retry gives a fresh 300 s window and clears any earlier timeout.
        timeOutRemain = 300;
        activeTimePassed = realTimePassed;
        isCoutingTimeout = true;
        isTimedOut = false;
    }

    public static void UpdateTransactionPhase(int _transactionPhase)
    {
        // Calls arriving while no showroom instance exists are ignored.
        if (staticScript != null)
        {
            staticScript.transactionPhase = _transactionPhase;
        }
    }

    #endregion

    #region WebView

    void OpenWebView()
    {
        // OnGUI shows only the unpause button from now until OnWebViewClosed.
        isWebviewOpen = true;
        WebView.ShowTapjoyWebview("http://tapjoy.com");
        // Saves the music volume, then mutes it; OnWebViewClosed restores the saved value.
        volumeBeforeWebOpen = SoundManager.bgmVolume;
        SoundManager.bgmVolume = 0;
        SoundManager.UpdateVolume();

        GameManager.RegisterCatalogClickEvent();
        GameManager.PauseGame();
    }

    /// <summary>
    /// Reloads the scene afterwards; selectedTankNumber, zAngleShowing and upgradeIndexes are
    /// static, so the showroom comes back on the same tank and tiers.
    /// </summary>
    public static void OnWebViewClosed()
    {
        Debug.Log("OnWebViewClosed showroom");
        SoundManager.bgmVolume = staticScript.volumeBeforeWebOpen;
        SoundManager.UpdateVolume();
        GameManager.UnPauseGame();

        if (staticScript.isWebviewOpen)
        {
            staticScript.isWebviewOpen = false;
        }

        GameManager.ReloadScene();
    }
    #endregion
}
