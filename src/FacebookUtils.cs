/*
 * Static helpers that build Graph picture paths and pull profile, friend and score data out of
 * MiniJSON replies for FacebookManager. The deserializers return an empty collection when the
 * expected key is absent. The entry getters cast and index directly, so they throw on a missing
 * key or the wrong shape.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

public class FacebookUtils {
    public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
        string url = string.Format("/{0}/picture", facebookID);
        // Each supplied argument adds a "&name=value" pair. With none, the path stays
        // "/{id}/picture" with no query, while ("me", 128, 128) adds width and height.
        string query = width != null ? "&width=" + width.ToString() : "";
        query += height != null ? "&height=" + height.ToString() : "";
        query += type != null ? "&type=" + type : "";
        if (query != "")
            url += ("?g" + query);
        return url;
    }
    
    public static Dictionary<string, string> DeserializeJSONProfile(string response)
    {
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        object nameH;
        var profile = new Dictionary<string, string>();
        // Only first_name is copied, and every other field in the reply is dropped.
        if (responseObject.TryGetValue("first_name", out nameH))
        {
            profile["first_name"] = (string)(nameH);
        }
        
        return profile;
    }
    
    public static List<object> DeserializeJSONFriends(string response)
    {
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        object h;
        var friends = new List<object>();
        if (responseObject.TryGetValue("friends", out h))
        {
            // The friends field is read as a dictionary whose data entry holds the list.
            friends = (List <object>)(((Dictionary<string, object>) h)["data"]);
        }
        
        return friends;
    }
    
    public static List<object> DeserializeJSONScores(string response)
    {
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        object h;
        var scores = new List<object>();
        // A reply with no data key yields an empty list rather than null.
        if (responseObject.TryGetValue("data", out h))
        {
            scores = (List<object>)h;
        }
        return scores;
    }
    
    public static object GetObjectFromEntry(object obj, string key)
    {
        var entry = (Dictionary<string, object>)obj;
        return entry[key];
    }
    
    public static string GetUsernameFromEntry(object obj)
    {
        var entry = (Dictionary<string, object>)obj;
        var user = (Dictionary<string, object>)entry["user"];
        return (string)user["name"];
    }
    
    public static string GetIDFromEntry(object obj)
    {
        var entry = (Dictionary<string, object>)obj;
        var user = (Dictionary<string, object>)entry["user"];
        return (string)user["id"];
    }
}
