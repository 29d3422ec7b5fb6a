/*
 * Registers the app's user with a remote service, either from an email address or from a Facebook
 * profile. Both entry points store the caller's success and fail delegates in shared fields, build
 * an info payload and start the registerUser coroutine. That coroutine posts a form to url and
 * routes the reply to complete or error. Those two clear both delegate fields before invoking one,
 * so each callback fires at most once per request. An ok status sets the NetAuth flag in
 * PlayerPrefs, which lets later login calls skip the network. One instance survives scene loads
 * through the check in Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Facebook.Unity;
using MiniJSON;

public class AppUsers : MonoBehaviour
{
    public delegate void Delegate();
    /// <summary>
    /// Pending callbacks for the request in flight; a second login call before the reply arrives
    /// replaces them, so only the latest caller is notified.
    /// </summary>
    Delegate _success;
    Delegate _fail;
    public APPTYPE AppType = APPTYPE.UNSORTED;
    // The registration backend's address that registerUser posts to.
    public string url = "https://service.example/appusers/?method=user.register";
    private static System.Action<bool> ag;
    public enum APPTYPE { UNSORTED, ALL, KID, GIRL, BOY, ADULT, UTILITY, CREATIVE };
    public static AppUsers Instance { get; set; }

    public static bool IsRegistered
    {
        // Stored in PlayerPrefs under NetAuth as 1 or 0; a missing key reads as 0, so a fresh
        // install counts as unregistered.
        get { return PlayerPrefs.GetInt("NetAuth", 0) == 1; }
        set { PlayerPrefs.SetInt("NetAuth", value ? 1 : 0); }
    }

    public static string UserInfo
    {
        // Holds the info payload from the last request whose reply had no network error; reads as
        // an empty string when never set.
        get { return PlayerPrefs.GetString("UserInfo"); }
        set { PlayerPrefs.SetString("UserInfo", value); }
    }

    private void Start()
    {
        // The authentication result is ignored; FB.Init prepares the Facebook SDK that
        // LoginFBAndRegisterUser later calls.
        Social.localUser.Authenticate((bool success) =>{});
        //Facebook
        FB.Init();
    }

    /// <summary>
    /// Maps the device language to a two-letter code for the locale field; all three Chinese
    /// variants give zh, and Unknown or any unlisted language falls back to en.
    /// </summary>
    string toLocale(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Afrikaans: return "af";
            case SystemLanguage.Arabic: return "ar";
            case SystemLanguage.Basque: return "eu";
            case SystemLanguage.Belarusian: return "be";
            case SystemLanguage.Bulgarian: return "bg";
            case SystemLanguage.Catalan: return "ca";
            case SystemLanguage.Chinese: return "zh";
            case SystemLanguage.ChineseSimplified: return "zh";
            case SystemLanguage.ChineseTraditional: return "zh";
            case SystemLanguage.Czech: return "cs";
            case SystemLanguage.Danish: return "da";
            case SystemLanguage.Dutch: return "nl";
            case SystemLanguage.English: return "en";
            case SystemLanguage.Estonian: return "et";
            case SystemLanguage.French: return "fr";
            case SystemLanguage.German: return "de";
            case SystemLanguage.Greek: return "el";
            case SystemLanguage.Hebrew: return "he";
            case SystemLanguage.Hungarian: return "hu";
            case SystemLanguage.Icelandic: return "is";
            case SystemLanguage.Indonesian: return "id";
            case SystemLanguage.Italian: return "it";
            case SystemLanguage.Japanese: return "ja";
            case SystemLanguage.Korean: return "ko";
            case SystemLanguage.Latvian: return "lv";
            case SystemLanguage.Lithuanian: return "lt";
            case SystemLanguage.Norwegian: return "nb";
            case SystemLanguage.Polish: return "pl";
            case SystemLanguage.Portuguese: return "pt";
            case SystemLanguage.Romanian: return "ro";
            case SystemLanguage.Russian: return "ru";
            case SystemLanguage.SerboCroatian: return "sr";
            case SystemLanguage.Slovak: return "sk";
            case SystemLanguage.Slovenian: return "sl";
            case SystemLanguage.Spanish: return "es";
            case SystemLanguage.Swedish: return "sv";
            case SystemLanguage.Thai: return "th";
            case SystemLanguage.Turkish: return "tr";
            case SystemLanguage.Ukrainian: return "uk";
            case SystemLanguage.Unknown: return "en";
            case SystemLanguage.Vietnamese: return "vi";
            default: return "en";
        }
    }


    private void Awake()
    {
        // The first instance claims Instance and persists across scenes; any later one destroys
        // only this component and leaves its GameObject in place.
        if (Instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void LoginEmailAndRegisterUser(string email, Delegate success, Delegate fail = null)
    {
        // Short-circuits only when a success delegate is supplied; with a null success the request
        // is sent again even if already registered.
        if (IsRegistered && success != null)
        {
            success();
            return;
        }

        _success = success;
        _fail = fail;

        DateTime localDate = DateTime.Now;
        // Offset from UTC in whole hours through TimeSpan.Hours, for example UTC+5:30 gives 5 and
        // UTC-3 gives -3.
        int localTimeZone = (localDate - localDate.ToUniversalTime()).Hours;
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add("locale", toLocale(Application.systemLanguage));
        info.Add("timezone", localTimeZone);
        info.Add("name", string.Empty);
        info.Add("email", email);

        // The JSON holds locale, timezone, an empty name and the email, and is sent as the form's
        // info field.
        StartCoroutine(registerUser(email, Json.Serialize(info)));
    }

    public void LoginFBAndRegisterUser(Delegate success, Delegate fail=null)
    {
        if (IsRegistered && success != null)
        {
            success();
            return;
        }
            
        _success = success;
        _fail = fail;

        // The requested read permissions include email, which OnFBGetInfoComplete reads from the
        // profile reply.
        List<string> perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, OnFBLoginComplete);
    }

    void OnFBLoginComplete(IResult result)
    {
        // Queries the profile whatever the login outcome; the IResult passed in is not inspected.
        FB.API("/me?fields=id,birthday,devices,education,locale,religion,timezone,gender,name,email", HttpMethod.GET, OnFBGetInfoComplete);
    }

    void OnFBGetInfoComplete(IResult result)
    {
        Debug.Log("get info: " + result.RawResult);
        Dictionary<string, object> json = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        // The raw Graph response string, not a rebuilt dictionary, becomes the info payload, so
        // its fields differ from the email path.
        string email = json["email"].ToString();
        StartCoroutine(registerUser(email, result.RawResult));
    }
    

    IEnumerator registerUser(string email, string info)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        form.AddField("type", AppType.ToString());
        form.AddField("platform", Application.platform.ToString());
        form.AddField("info", info);
        form.AddField("appname", Application.productName);
        form.AddField("appid", Application.bundleIdentifier);

        var www = new WWW(url, form);
        // Suspends the coroutine until the request finishes, so error and text are ready for the
        // check below.
        yield return www;

        // On a network error the callbacks are cleared and fail runs.
        if (!string.IsNullOrEmpty(www.error))
        {
            error("Error: " + www.error);
        }
        else
        {
            complete(www.text);
            // Runs after complete, so UserInfo is stored for any reply without a network error,
            // whatever its status.
            UserInfo = info;
            
        }
    }

    void complete(string data)
    {
        Debug.Log(data);
        Dictionary<string, object> json = Json.Deserialize(data) as Dictionary<string, object>;
        string status = json["status"].ToString();

        // Any status other than ok takes the fail path, just as a network error does.
        if (status == "ok")
        {
            // Copying the delegate and clearing both fields before the call means a callback that
            // starts a new login keeps the new delegates it sets.
            var temp = _success;
            _success = null;
            _fail = null;
            if (temp != null)
                temp();

            // Set after the callback runs, so IsRegistered still reads false inside the success
            // delegate.
            IsRegistered = true;
        }
        else
        {
            var temp = _fail;
            _success = null;
            _fail = null;
            if (temp != null)
                temp();
        }
    }

    void error(string data)
    {
        // Network failures use the same clear-then-call order as complete; the message is only
        // logged.
        var temp = _fail;
        _success = null;
        _fail = null;

        Debug.Log(data);
        if (temp != null)
            temp();
    }
}
