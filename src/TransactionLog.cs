/*
 * Keeps two append-only text logs, one for gold and one for screws, each saved to PlayerData after
 * every append. Start reloads both from PlayerData and asks PHPHandler to commit activities when
 * the gold log exceeds 20 characters. All members are static and go through the instance set in
 * Awake.
 */
using UnityEngine;

public class TransactionLog : MonoBehaviour
{
    private static TransactionLog staticScript;
    private string allTransactionLog = string.Empty;
    private string allScrewTransactionLog = string.Empty;

    public static string AllGoldTransactionLog { get { return staticScript.allTransactionLog; } }
    public static string AllScrewTransactionLog { get { return staticScript.allScrewTransactionLog; } }

    private void Awake()
    {
        staticScript = this;
    }

    private void Start()
    {
        StartLogging();
    }

    public static void StartLogging()
    {
        
        staticScript.allTransactionLog = PlayerData.GetTransactionLog();
        staticScript.allScrewTransactionLog = PlayerData.GetScrewTransactionLog();
        if (staticScript.allTransactionLog.Length > 20)//only secure when comes to log for better performance
        {
            PHPHandler.CommitTransactionActivities();
        }
    }

    public static void AddAction(TransactionAction newAction, int parameter)
    {
        // Each entry is a pipe, the action's ToString name, a comma and the parameter, so action X
        // with 5 appends "|X,5".
        staticScript.allTransactionLog += "|" + newAction.ToString() + "," + parameter;
        PlayerData.SaveTransactionLog(staticScript.allTransactionLog);
    }

    public static void AddAction(TransactionAction newAction, int[] paremeters)
    {
        // Parameters follow the name comma separated: {1,2} appends "|X,1,2", and an empty array
        // leaves just "|X".
        staticScript.allTransactionLog += "|" + newAction.ToString();
        for (int i = 0; i < paremeters.Length; i++)
        {
            staticScript.allTransactionLog += "," + paremeters[i];
        }
        PlayerData.SaveTransactionLog(staticScript.allTransactionLog);
    }

    public static void AddScrewAction(TransactionAction newAction, int parameter)
    {
        // Same format as the gold log, kept in its own string and saved separately.
        staticScript.allScrewTransactionLog += "|" + newAction.ToString() + "," + parameter;
        PlayerData.SaveScrewTransactionLog(staticScript.allScrewTransactionLog);
    }

    public static void AddScrewAction(TransactionAction newAction, int[] paremeters)
    {
        staticScript.allScrewTransactionLog += "|" + newAction.ToString();
        for (int i = 0; i < paremeters.Length; i++)
        {
            staticScript.allScrewTransactionLog += "," + paremeters[i];
        }
        PlayerData.SaveScrewTransactionLog(staticScript.allScrewTransactionLog);
    }
}
