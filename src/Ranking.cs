/*
 * Talks to a PHP ranking server over HTTP GET. GenerateJsonData builds a score record as JSON
 * text. PostRanking percent-encodes that text into a post_ranking.php query and hands it to
 * SendPhpRequest, which sends it without waiting and logs through Response when it completes.
 * AsyncGetJson fetches read_json.php for an id inside a coroutine. A separate helper reads Google
 * account names from the Android AccountManager through JNI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class Ranking : MonoBehaviour
{
    private const string database = "https://your-project-id.firebaseio.com/";
    private const string host = "http://game-server.example/";
    /// <summary>
    /// Static, so every Ranking instance shares it; PostRanking and PostNormalRanking put it in the
    /// id query parameter.
    /// </summary>
    public static string uniqueId;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Builds the JSON by concatenation, one key per line; scores become quoted strings, so a
    /// normal score of 10 gives "normal": "10".
    /// </summary>
    private string GenerateJsonData (string uniqueId, string userName, int normalScore, int hardScore, int expertScore)
    {
        string json;
        string id;
        string user;
        string scores;
        string newLine = Environment.NewLine;

        id = "\"id\": \"" + uniqueId + "\"," + newLine;
        user = "\"user\": \"" + userName + "\"," + newLine;
        scores = "\"normal\": \"" + normalScore.ToString() + "\"," + newLine +
            "\"hard\": \"" + hardScore.ToString() + "\"," + newLine +
            "\"expert\": \"" + expertScore.ToString() + "\"";

        json = "{" + newLine + id + user + scores + newLine + "}";

        return json;
    }

    private void SendPhpRequest (string url, string phpQuery)
    {
        
        UnityWebRequest request = new UnityWebRequest();
        request.url = url + phpQuery;
        request.method = "GET";
        
        UnityWebRequestAsyncOperation task = request.SendWebRequest();
        // Handlers run in subscription order, so Response logs before the request is disposed.
        task.completed += Response;
        task.completed += operation => request.Dispose ();
    }


    void GetJson (string uniqueId)
    {
        StartCoroutine (AsyncGetJson (uniqueId));
    }

    IEnumerator AsyncGetJson (string uniqueId)
    {
        UnityWebRequest webRequest = new UnityWebRequest();
        
        webRequest.url = host + "read_json.php?id=" + uniqueId;
        webRequest.method = "GET";
        // Needed so the response bytes can be read once the request completes.
        webRequest.downloadHandler = new DownloadHandlerBuffer();
        UnityWebRequestAsyncOperation task = webRequest.SendWebRequest();

            yield return task;

            byte[] buffer = webRequest.downloadHandler.data;
            string result = Encoding.Default.GetString (buffer);
            webRequest.Dispose ();
    }

    void Response (AsyncOperation asyncOperation)
    {
        Debug.Log ("Response");
    }

    string PostRanking ()
    {
        string php;

        // EscapeDataString percent-encodes the braces, quotes and newlines so the whole JSON fits
        // in the string parameter.
        php = "post_ranking.php?id=" + uniqueId + "&filename=data.json&string=" + Uri.EscapeDataString (GenerateJsonData ("222", "TestUser", 10, 20, 30));
        Debug.Log (php);
        SendPhpRequest (host, php);

        return string.Empty;
    }

    string PostNormalRanking (int score)
    {
        string php;

        // Only builds and returns the URL, with an empty string parameter; nothing is sent.
        php = host + "?post_ranking.php?id=" + uniqueId + "&filename=data.json&string=";

        return php;
    }

    void PostHardRanking (int score)
    {

    }

    void PostExpertRanking (int score)
    {

    }

    // Read from local android and return string [] 
    string[] getAndroidEmailAccounts() {
        // Runs only on an Android player: takes Unity's current activity, passes it to
        // AccountManager.get and asks for accounts of type com.google.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass accountManager = new AndroidJavaClass("android.accounts.AccountManager");
        AndroidJavaObject accountManagerInstance = accountManager.CallStatic<AndroidJavaObject>("get", new object[]{currentActivity});
        AndroidJavaObject accounts = accountManagerInstance.Call<AndroidJavaObject>("getAccountsByType", new object[]{"com.google"});
        AndroidJavaObject[] accountList = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(accounts.GetRawObject());
        string[] emailAccounts = new string[accountList.Length];
        for (int i = 0; i < emailAccounts.Length; i++) {
            // Each Account's name field is copied into the result array.
            emailAccounts[i] = accountList[i].Get<string>("name");
        }
        return emailAccounts;
    }
}
