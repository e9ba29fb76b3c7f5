/*
 * Keeps one scene instance's Facebook state (name, profile, friends, avatar, score list, high
 * score) in static properties backed by the last instance to run Awake, so every static member
 * throws until such an instance exists. Awake starts FB.Init, and then SetInit or LoginCallback
 * calls OnLoggedIn, which sends a profile request and a picture request side by side. The profile
 * reply fills the name and friends and then triggers QueryScores, whose reply builds the
 * descending score list that GetTop5EntryScrore slices. Score posting, per-map objects and invites
 * go out as separate API requests, each ending in its own logging callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook;

public class FacebookManager : MonoBehaviour
{
    #region singleton instance

    /// <summary>
    /// Set in Awake and read by every static property, by LoginFacebook and by GetTop5EntryScrore.
    /// </summary>
    private static FacebookManager staticScript;
    private string _userName;
    private Dictionary<string, string> _profile;
    private List<object> _friends;
    private Texture _avatarFB;
    private List<object> _scores;
    /// <summary>
    /// Local best score. ScoresCallback raises the player's server entry to this value when it is
    /// higher, then stores the larger of the two here.
    /// </summary>
    private int _highScore;
    /// <summary>
    /// True from QueryScores until ScoresCallback finishes a successful reply; an error reply or an
    /// entry that fails to parse leaves it true.
    /// </summary>
    private bool isLoadingScore;
    // Display
    public Texture fbBGBtnTex;
    private Rect fbBGBtnRect;
    private Rect fbPublishScoreRect;
    private Rect fbViewScoreRect;
    private Rect fbInviteRect;
    
    #endregion

    public static string UserName
    {
        get { return staticScript._userName; }
        set { staticScript._userName = value; }
    }

    public static Dictionary<string, string> Profile
    {
        get { return staticScript._profile; }
        set { staticScript._profile = value; }
    }

    public static List<object> Friends
    {
        get { return staticScript._friends; }
        set { staticScript._friends = value; }
    }

    public static Texture AvatarFB
    {
        get { return staticScript._avatarFB; }
        set { staticScript._avatarFB = value; }
    }

    public static List<object> Scores
    {
        get { return staticScript._scores; }
        set { staticScript._scores = value; }
    }

    public static int HighScore
    {
        get { return staticScript._highScore; }
        set { staticScript._highScore = value; }
    }

    public static bool IsLoadingScore
    {
        get { return staticScript.isLoadingScore; }
        set { staticScript.isLoadingScore = value; }
    }
    
    void Awake()
    {
        staticScript = this;
        // SetInit runs when initialization completes, and OnHideUnity runs when the platform hides
        // or shows the game.
        FB.Init(SetInit, OnHideUnity);
    }

    void Start()
    {
        // Buttons are 7.5% of screen height tall with a 100:46 width ratio, stacked down the left
        // edge 5 pixels in. For an 800-pixel screen: yTemp is 60, xTemp about 130.4 and
        // yMarginTemp (80 + 5) * 4 = 340, so the view rect sits at 275, the background rect at
        // 340, publish at 405 and invite at 470.
        float yTemp = Screen.height * 0.075f;
        float xTemp = (yTemp * 100) / 46;
        float xMarginTemp = 5;
        float yMarginTemp = ((Screen.height * 0.1f) + 5f) * 4f;
        fbBGBtnRect = new Rect(xMarginTemp, yMarginTemp, xTemp, yTemp);
        fbPublishScoreRect = new Rect(xMarginTemp, yMarginTemp + yTemp + 5f, xTemp, yTemp);
        fbViewScoreRect = new Rect(xMarginTemp, yMarginTemp - yTemp - 5f, xTemp, yTemp);
        fbInviteRect = new Rect(xMarginTemp, fbPublishScoreRect.y + yTemp + 5f, xTemp, yTemp);
    }

    void OnGUI()
    {
    }
    
    // Log in facebook
    public static void LoginFacebook()
    {
        // Asks for the email and publish_actions permissions. The callback is bound to the
        // instance, so Awake must have run first.
        FB.Login("email,publish_actions", staticScript.LoginCallback);
    }
    
    void Update()
    {
    }
    
    void LoginCallback(FBResult result)
    {
        Debug.Log("LoginCallback");
        // A cancelled or failed login also reaches this callback, so only a confirmed session
        // moves on.
        if (FB.IsLoggedIn)
        {
            OnLoggedIn();
        }
    }

    void OnLoggedIn()
    {
        Debug.Log("Logged in. ID: " + FB.UserId);
        // The two requests run independently, so the avatar can arrive before or after the profile
        // and score list.
        FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, APICallback);
        FB.API(FacebookUtils.GetPictureURL("me", 128, 128), HttpMethod.GET, MyPictureCallback);
    }

    void APICallback(FBResult result)
    {
        Debug.Log("APICallback");
        // On error the same request is sent again with this method as its callback, with no limit
        // on attempts.
        if (result.Error != null)
        {
            FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, APICallback);
            return;
        }
        _profile = FacebookUtils.DeserializeJSONProfile(result.Text);
        // Throws KeyNotFoundException when the reply lacks first_name, because
        // DeserializeJSONProfile copies that key only when it is present.
        _userName = _profile["first_name"];
        _friends = FacebookUtils.DeserializeJSONFriends(result.Text);
        // Scores are fetched only after a successful profile reply, so Scores stays null until
        // then.
        QueryScores();
    }

    void MyPictureCallback(FBResult result)
    {
        Debug.Log("MyPictureCallback");
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            // Sends the picture request again on every error, the same way APICallback does.
            FB.API(FacebookUtils.GetPictureURL("me", 128, 128), HttpMethod.GET, MyPictureCallback);
            return;
        }
        _avatarFB = result.Texture;
    }
    
    void SetInit()
    {
        Debug.Log("SetInit");
        enabled = true; // "enabled" is a property inherited from MonoBehaviour
        // Covers a session that is already open. Otherwise OnLoggedIn waits for LoginFacebook's
        // callback.
        if (FB.IsLoggedIn)
        {
            Debug.Log("Already logged in");
            OnLoggedIn();
        }
    }
    
    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("OnHideUnity");
        if (!isGameShown)
        {
            // pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // start the game back up - we're getting focus again
            Time.timeScale = 1;
        }
    }
    
    void UpdateScoresFB(int curScore)
    {
        Debug.Log("UpdateScoresFB");
        Dictionary<string, string> query = new Dictionary<string, string>();
        query["score"] = curScore.ToString();
        // Posts the score as a decimal string to the current user's scores edge; the reply is only
        // logged.
        FB.API("/" + FB.UserId + "/scores", HttpMethod.POST, UpdateScoresFBCallback, query);
    }
    #region Flip Highscore
    void UpdateScoresFBPerMap(int curScore)
    {
        Debug.Log("UpdateScoresFBPerMap");
        Dictionary<string, string> query = new Dictionary<string, string>();
        query["access_token"] = "[" + FB.AccessToken + "}";
        // The object text names the type, title and description and puts the score under
        // data.pointmap. UpdateScoresFBPerMapCallback then reads the id the server returns for it.
        query["object"] = "\"app_id\":\"" + FB.AppId + "\",\"type\":" + "\"tankhero:highscorepermap\",\"title\":\"Highscore Map City\",\"description\":" +
                            "\"Score of map city\",\"data\":\"{\"pointmap\":\"" + curScore + "\"}\"";
        

        Debug.Log(query["object"]);
        FB.API("/" + FB.UserId + "/" + "objects/" + "tankhero:highscorepermap", HttpMethod.POST, UpdateScoresFBPerMapCallback, query);
    }

    void UpdateScoresFBPerMapCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("ERROR: " + result.Error);
            return;
        }

        Dictionary<string, object> msg = Json.Deserialize(result.Text) as Dictionary<string, object>;
        object objID;

        // With the new object's id, a second POST publishes the tankhero:scoreofmapcity action
        // that refers to it. A reply without an id ends the chain after logging.
        if (msg.TryGetValue("id", out objID))
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            query["access_token"] = FB.AccessToken;
            query["highscorepermap"] = (string)objID;
            FB.API("/" + FB.UserId + "/" + "tankhero:scoreofmapcity", HttpMethod.POST, PusblishingScoreCallback, query);
        }

        Debug.Log("Result: " + result.Text);
    }

    void PusblishingScoreCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("ERROR: " + result.Error);
            return;
        }

        Debug.Log("Result: " + result.Text);
    }

    void QueryScoresPerMap(int mapID)
    {
        // Reads the app's tankhero:scoreofmapcity entries, which ScoresPerMapCallback only logs.
        FB.API("/" + FB.AppId + "/" + "tankhero:scoreofmapcity", HttpMethod.GET, ScoresPerMapCallback);
    }

    private void ScoresPerMapCallback(FBResult results)
    {
        Debug.Log("ScoresCallback");
        if (results.Error != null)
        {
            Debug.LogError(results.Error);
            return;
        }
        
        Debug.Log(results.Text);
    }
    #endregion
    void TestCallBack(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("ERROR: " + result.Error);
            return;
        }

        Debug.Log("Result: " + result.Text);
    }

    void UpdateScoresFBCallback(FBResult result)
    {
        Debug.Log("Result: " + result.Text);
    }
    
    void QueryScores()
    {
        Debug.Log("QueryScore");
        isLoadingScore = true;
        // Asks for up to 20 app-wide entries, each with score and user fields.
        FB.API("/" + FB.AppId + "/scores?fields=score,user.limit(20)", HttpMethod.GET, ScoresCallback);
    }

    private int GetScoreFromEntry(object obj)
    {
        return System.Convert.ToInt32(FacebookUtils.GetObjectFromEntry(obj, "score"));
    }

    void ScoresCallback(FBResult results)
    {
        Debug.Log("ScoresCallback");
        if (results.Error != null)
        {
            Debug.LogError(results.Error);
            return;
        }

        _scores = new List<object>();
        var listOfScores = FacebookUtils.DeserializeJSONScores(results.Text);

        foreach (object score in listOfScores)
        {
            // Each entry must hold a user dictionary with an id. A missing key or another shape
            // throws here and leaves IsLoadingScore true.
            var entry = (Dictionary<string, object>)score;
            var user = (Dictionary<string, object>)entry["user"];
            string userId = (string)user["id"];
            
            if (userId == FB.UserId)
            {
                int scoreFbServer = GetScoreFromEntry(entry);
                
                Debug.Log("Current Score of player on server is: " + scoreFbServer);
                // Keeps the higher score. A server score of 120 with a local 150 writes "150" into
                // the entry and keeps _highScore at 150; a server 200 with a local 150 sets
                // _highScore to 200.
                if (scoreFbServer < _highScore)
                {
                    Debug.Log("Locally score greater than serverly score: " + _highScore);
                    scoreFbServer = _highScore;
                }
                
                entry["score"] = scoreFbServer.ToString();
                _highScore = scoreFbServer;
            }
            
            _scores.Add(entry);
            // Negating CompareTo puts the highest score first, and sorting after each add keeps
            // the list ordered at every step.
            _scores.Sort((obj1, obj2) => { return -GetScoreFromEntry(obj1).CompareTo(GetScoreFromEntry(obj2)); });
        }

        isLoadingScore = false;
    }

    /// <summary>
    /// Reads the static Scores list, so ScoresCallback must have filled it first; iterating a null
    /// list throws.
    /// </summary>
    public static List<object> GetTop5EntryScrore()
    {
        bool isContainCurPlayer = false;
        int playerCount = 0;
        List<object> Scores5 = new List<object>();
        
        foreach (object score in Scores)
        {
            // Stops at five entries. Scores is already in descending order, so these are its first
            // five, and the sort below keeps that order.
            if (playerCount >= 5)
            {
                return Scores5; //List has enough player
            }
            else
            {
                var entry = (Dictionary<string, object>)score;
                var user = (Dictionary<string, object>)entry["user"];
                string userId = (string)user["id"];
                
                if (userId == FB.UserId)
                {
                    isContainCurPlayer = true;
                }
                
                if (playerCount > 3 && isContainCurPlayer)
                {
                    playerCount++;
                    Scores5.Add(entry);
                }
                else
                {
                    playerCount++;
                    Scores5.Add(entry);
                }
                
                //Sorting
                Scores5.Sort((obj1, obj2) => { return -staticScript.GetScoreFromEntry(obj1).CompareTo(staticScript.GetScoreFromEntry(obj2)); });
            }
        }

        return Scores5;
    }

    void OnInviteClicked()
    {
        FacebookDelegate inviteClicked = InviteClickedCallback;
        // Sends an app request carrying a message and a title; every other argument is passed as
        // null or empty.
        FB.AppRequest(
                "Tank Hero! Check it out.",
                null,
                "",
                null,
                null,
                "",
                "Play Tank Hero with me!",
                inviteClicked);
    }
    
    void InviteClickedCallback(FBResult result)
    {
        Debug.Log("InviteClickedCallback");
        if (result != null)
        {
            // A reply holding "cancelled" is logged as cancelled before "request" is checked, and
            // a reply with neither key logs nothing more.
            var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
            object obj = 0;
            if (responseObject.TryGetValue("cancelled", out obj))
            {
                Debug.Log("Request cancelled");
            }
            else if (responseObject.TryGetValue("request", out obj))
            {
                Debug.Log(result.Text);
                Debug.Log("Request sent");
            }
        }
    }
}
