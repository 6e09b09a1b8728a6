// Stand-in for Facebook's SDK (sign-in and Graph API), so the game runs without the network: a
// session flag, and each request kept in FB.requests. Answers come on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook {

public enum HttpMethod { POST }

}

public class FBResult {

    public string Error { get; }
    public string Text { get; }

    public FBResult(string error, string text) {
        Error = error;
        Text = text;
    }
}

public static class FB {

    public static bool IsLoggedIn { get; private set; }

    /// <summary>
    /// Every Graph API request: its path, method and fields (strings, or bytes for a file).
    /// </summary>
    public static List<(string path, Facebook.HttpMethod method, Dictionary<string, object> fields)> requests = new List<(string, Facebook.HttpMethod, Dictionary<string, object>)>();

    internal static void reset() {
        IsLoggedIn = false;
        requests.Clear();
    }

    public static void Init(Action onInitComplete, Action<bool> onHideUnity) {
        UnityHost.later(onInitComplete);
    }

    /// <summary>
    /// The session starts when the answer comes, on the next frame.
    /// </summary>
    public static void Login(string scope, Action<FBResult> callback) {
        UnityHost.later(() => {
            IsLoggedIn = true;
            Console.WriteLine("FB: logged in (" + scope + ")");
            callback(new FBResult(null, "{\"access_token\":\"session" + UnityHost.frameCount + "\"}"));
        });
    }

    public static void Logout() {
        IsLoggedIn = false;
        Console.WriteLine("FB: logged out");
    }

    public static void API(string path, Facebook.HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData) {
        post(path, method, callback, formData.ToDictionary(f => f.Key, f => (object)f.Value));
    }

    public static void API(string path, Facebook.HttpMethod method, Action<FBResult> callback, WWWForm formData) {
        post(path, method, callback, formData.fields);
    }

    private static void post(string path, Facebook.HttpMethod method, Action<FBResult> callback, Dictionary<string, object> fields) {
        requests.Add((path, method, fields));
        Console.WriteLine("FB: " + method + " " + path + " " + string.Join(", ", fields.Select(f => f.Key + "=" + (f.Value is byte[] b ? b.Length + " bytes" : f.Value))));
        FBResult result = IsLoggedIn ? new FBResult(null, "{\"id\":\"" + requests.Count + "\"}") : new FBResult("not logged in", null);
        UnityHost.later(() => callback(result));
    }
}
