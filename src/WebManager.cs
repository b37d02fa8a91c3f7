/*
 * Sends the game's HTTP requests to one base address and hands the results to callers. GetURL
 * turns a request kind into a path. GET requests go out plain and return the body text. POST
 * requests append the current timestamp, AES-encrypt the body, and add a bearer token for kinds
 * after authorize; the reply is then decrypted, parsed and checked for code 200 before the
 * callback runs. Requests run as coroutines on a lazily created singleton component that survives
 * scene loads. The higher-level helpers chain requests and copy results into AppGameData and
 * UserData, sharing a static parameter builder and a cached pair of completion and error handlers.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Text;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Collections.Generic;

public sealed class WebManager : MonoBehaviour {
    #region Web URL

    /// <summary>
    /// Base address placed before every path from GetURL. It is read from the GAME_ENDPOINT
    /// environment variable when the instance is created, with a fixed test address used when the
    /// variable is unset.
    /// </summary>
    private readonly string ENDPOINT = Environment.GetEnvironmentVariable("GAME_ENDPOINT") ?? "https://api-test.example";

    /// <summary>
    /// Member order matters. Post treats every value up to and including authorize as a secure call
    /// sent without headers, and every later value as a REST call carrying the bearer token.
    /// Inserting or moving members therefore changes which requests send the token.
    /// </summary>
    public enum eTYPE {
        coupon, notice, share, agreement, privacy,
        configuration, timestamp, update_check, authorize, get_user,
        set_user, gcm, apns, resume, logout,
        goodbye, game_friends, invited_friends, invite, upgrade_fruits,
        purchase_slot, play, request_best_one, get_play_with_friends, record,
        rank, stage_rank, global_rank, last_rank, gift,
        inbox, receive_gift, receive_gift_all, gacha_premium_weapon, gacha_normal_weapon,
        get_achievement_reward, get_daily_mission_reward, send_daily_mission_reward, get_bonus, poke,
        brag, purchase_coin, purchase_life, purchase_boost, get_point_item,
        purchase_parts, equip, reset,

        iap_apple, iap_google, iap_tstore, carrier_iap
    }

    /// <summary>
    /// Maps a request kind to its server path, some with a suffix; coupon, for example, yields
    /// "/coupon/" plus AppGameData.USER_ID. The GET/POST notes beside the branches are labels only:
    /// the actual method depends on whether the caller uses GET or POST.
    /// </summary>
    public static string GetURL(eTYPE _type) {
        if(_type == eTYPE.coupon)                   // GET "coupon"
            return "/coupon/" + AppGameData.USER_ID;
        else if(_type == eTYPE.notice)              // GET "notice"
            return "/notice/android_googleplay/" + 1;
        else if(_type == eTYPE.share)               // GET "share"
            return "/share/" + AppGameData.USER_ID;
        else if(_type == eTYPE.agreement)           // GET "agreement"
            return "/agreement";
        else if(_type == eTYPE.privacy)             // GET "privacy"
            return "/privacy";

        // REST API - Secure API
        else if(_type == eTYPE.configuration)       // GET
            return "/api/configuration";
        else if(_type == eTYPE.timestamp)           // GET
            return "/api/timestamp";
        else if(_type == eTYPE.update_check)        // GET
            return "/api/update_check";
        else if(_type == eTYPE.authorize) {         // POST
            Util.Log("======== 인증");
            return "/api/authorize";
        }
        else if(_type == eTYPE.get_user)            // POST
            return "/api/get_user";
        else if(_type == eTYPE.set_user)            // POST
            return "/api/set_user";
        else if(_type == eTYPE.gcm)                 // POST
            return "/api/gcm";
        else if(_type == eTYPE.apns)                // POST
            return "/api/apns";
        else if(_type == eTYPE.resume)              // POST
            return "/api/resume";
        else if(_type == eTYPE.logout)              // POST
            return "/api/logout";
        else if(_type == eTYPE.goodbye)             // POST
            return "/api/goodbye";

        else if(_type == eTYPE.game_friends)        // POST
            return "/api/game_friends";
        else if(_type == eTYPE.invited_friends)     // POST
            return "/api/invited_friends";
        else if(_type == eTYPE.invite)              // POST
            return "/api/invite";

        else if(_type == eTYPE.upgrade_fruits)      // POST
            return "/api/upgrade_fruits";
        else if(_type == eTYPE.purchase_slot)       // POST
            return "/api/purchase_slot";

        else if(_type == eTYPE.play)                // POST
            return "/api/play";
        else if(_type == eTYPE.request_best_one)    // POST
            return "/api/request_best_one"; 
        else if(_type == eTYPE.get_play_with_friends)// POST
            return "/api/get_play_with_friends";
        else if(_type == eTYPE.record)              // POST
            return "/api/record";

        else if(_type == eTYPE.rank)                // POST
            return "/api/rank";
        else if(_type == eTYPE.stage_rank)          // POST
            return "/api/stage_rank";
        else if(_type == eTYPE.global_rank)         // POST
            return "/api/global_rank";
        else if(_type == eTYPE.last_rank)           // POST
            return "/api/last_rank";
        else if(_type == eTYPE.gift)                // POST
            return "/api/gift";

        else if(_type == eTYPE.inbox)               // POST
            return "/api/inbox";
        else if(_type == eTYPE.receive_gift)        // POST
            return "/api/receive_gift";
        else if(_type == eTYPE.receive_gift_all)    // POST
            return "/api/receive_gift_all";

        else if(_type == eTYPE.gacha_premium_weapon)// POST
            return "/api/gacha_premium_weapon";
        else if(_type == eTYPE.gacha_normal_weapon) // POST
            return "/api/gacha_normal_weapon";

        else if(_type == eTYPE.get_achievement_reward) // POST
            return "/api/get_achievement_reward";
        else if(_type == eTYPE.get_daily_mission_reward) // POST
            return "/api/get_daily_mission_reward";
        else if(_type == eTYPE.send_daily_mission_reward) // POST
            return "/api/send_daily_mission_reward";

        else if(_type == eTYPE.get_bonus)           // POST
            return "/api/get_bonus";

        else if(_type == eTYPE.poke)                // POST
            return "/api/poke";
        else if(_type == eTYPE.brag)                // POST
            return "/api/brag";

        else if(_type == eTYPE.purchase_coin)       // POST
            return "/api/purchase_coin";
        else if(_type == eTYPE.purchase_life)       // POST
            return "/api/purchase_life";
        else if(_type == eTYPE.purchase_boost)      // POST
            return "/api/purchase_boost";

        else if(_type == eTYPE.get_point_item)      // POST
            return "/api/get_point_item";
        else if(_type == eTYPE.purchase_parts)      // POST
            return "/api/purchase_parts";
        else if(_type == eTYPE.equip)               // POST
            return "/api/equip";
        else if(_type == eTYPE.reset)               // POST
            return "/api/reset";

        else if(_type == eTYPE.iap_apple)           // POST
            return "/api/iap_apple";
        else if(_type == eTYPE.iap_google)          // POST
            return "/api/iap_google";
        else if(_type == eTYPE.iap_tstore)          // POST
            return "/api/iap_tstore";
        else if(_type == eTYPE.carrier_iap)         // POST
            return "/api/carrier_iap";
        // Reached only for a value that matches no branch, such as an integer cast to eTYPE. The
        // request then goes to the bare endpoint.
        return string.Empty;
    }

    #endregion // Web URL

    #region REQUEST

    private static WebManager _instance = null;

    /// <summary>
    /// Creates the single WebManager on first use, on its own GameObject marked to survive scene
    /// loads. Its request coroutines therefore keep running across scene changes.
    /// </summary>
    public static WebManager GetInstance() {
        if(_instance == null) {
            GameObject obj = new GameObject("[WebManager]");
            _instance = obj.AddComponent<WebManager>();
            DontDestroyOnLoad(obj);

            return _instance;
        }

        return _instance;
    }

    #region GET Method

    /// <summary>
    /// Returns at once. Later it calls either _callback with the body, or shows the network-error
    /// popup with _error.
    /// </summary>
    public static void GET(eTYPE _type, Action<string> _callback, Action _error) {
        GetInstance().Get(_type, _callback, _error);
    }

    private void Get(eTYPE _type, Action<string> _callback, Action _error) {
        StartCoroutine(REQUEST(_type, _callback, _error));
    }

    /// <summary>
    /// Plain GET with no body, headers, encryption or loading popup.
    /// </summary>
    private IEnumerator REQUEST(eTYPE _type, Action<string> _callback, Action _error) {
        string url = ENDPOINT + GetURL(_type);

        Util.Log("===================== Send TYPE : " + _type);
        Util.Log("===================== Send URL : " + url);

        WWW www = new WWW(url);
        yield return www;
        // On a transport error the callback is skipped and only the popup carrying _error is
        // shown. The WWW is disposed on every exit path.
        if(CheckERR(www, _error)) {
            www.Dispose();
            www = null;
            yield break;
        }

        Util.Log("===================== Response data : " + www.text);

        _callback(WWW.EscapeURL(www.text));

        www.Dispose();
        www = null;
    }

    #endregion // GET Method

    #region POST Method

    /// <summary>
    /// Callers usually build _data with ClearParam and AddParam and pass PARAM_TO_STR. The callback
    /// runs only when the reply's code is 200.
    /// </summary>
    public static void POST(eTYPE _type, string _data, REQUEST_CALLBACK _callback, Action _error) {
        GetInstance().Post(_type, _data, _callback, _error);
    }

    private void Post(eTYPE _type, string _data, REQUEST_CALLBACK _callback, Action _error) {
        // The loading popup shown here is hidden by the REQUEST coroutine as soon as the response
        // arrives, before any error check.
        Popup.GetInstance().ShowLoading();

        string url = ENDPOINT + GetURL(_type);

        Util.Log("===================== Send TYPE : " + _type);
        Util.Log("===================== Send URL : " + url);

        if(_data == null)
            _data = string.Empty;

        // GetURL.타임스탬프는 예외
        if(_type != eTYPE.timestamp) {
            // AES 페이로드에 타임스탬프 추가
            if(string.IsNullOrEmpty(_data)) {
                // The last server timestamp is added to every payload except the timestamp request
                // itself. Empty data becomes "timestamp=123", and "level=3" becomes
                // "level=3&timestamp=123".
                _data = "timestamp=" + AppGameData.TIMESTAMP;
            }
            else {
                _data = _data + "&timestamp=" + AppGameData.TIMESTAMP;
            }
        }

        Util.Log("===================== Send data : " + _data);

        // Security API
        if(_type <= eTYPE.authorize) {
            // Secure calls, coupon through authorize, are encrypted with the shared AES key and
            // sent without headers.
            StartCoroutine(REQUEST(url, AES256Cipher.AES_encrypt(_data, AppGameData.AES_KEY), null, _callback, _error));
        }
        // REST API
        else {
            // REST calls also carry the access token in an Authorization bearer header.
            var headers = new Dictionary<string, string>();
            headers.Add("Authorization", "Bearer " + AppGameData.ACCESS_TOKEN);

            string fin_str = AES256Cipher.AES_encrypt(_data, AppGameData.AES_KEY);

            StartCoroutine(REQUEST(url, fin_str, headers, _callback, _error));
            // StartCoroutine runs REQUEST up to its first yield before returning. The WWW has
            // therefore already been constructed with these headers by the time the dictionary is
            // cleared.
            headers.Clear();
            headers = null;
        }
    }

    /// <summary>
    /// Sends the already encrypted string as an ASCII-encoded POST body, adding headers only when a
    /// dictionary is given.
    /// </summary>
    private IEnumerator REQUEST(string _url, string _data, Dictionary<string, string> _header, REQUEST_CALLBACK _callback, Action _error) {
        WWW www = null;

        if(_header == null) {
            www = new WWW(_url, Encoding.ASCII.GetBytes(_data));
        }
        else {
            www = new WWW(_url, Encoding.ASCII.GetBytes(_data), _header);
        }

        yield return www;
        Popup.GetInstance().HideLoading();
        
        if(CheckERR(www, _error)) {
            www.Dispose();
            www = null;
            yield break;
        }

        // The reply body is AES-encrypted with the same key. After decryption it is parsed as
        // JSON, and a result that is not a JSON object becomes null through the as cast and is
        // rejected by the dictionary check.
        string str_respon = AES256Cipher.AES_decrypt(www.text, AppGameData.AES_KEY);
        Util.Log("===================== Response data : " + str_respon);

        Dictionary<string, object> respon = Json.Deserialize(str_respon) as Dictionary<string, object>;
        if(CheckERR(respon, _error)) {
            www.Dispose();
            www = null;
            yield break;
        }
        
        // The server's timestamp replaces the stored one, so the next Post appends the newest
        // value.
        if(respon.ContainsKey("timestamp")) {
            AppGameData.TIMESTAMP = int.Parse(respon["timestamp"].ToString());
        }

        // The dictionary is cleared as soon as the callback returns. Callbacks must copy what they
        // need from _data rather than keep the reference; _json stays usable.
        _callback(str_respon, respon);

        str_respon = null;
        respon.Clear();
        respon = null;

        www.Dispose();
        www = null;
    }

    #endregion // POST Method

    #region DATA Check

    /// <summary>
    /// Returns true when the request must stop. The popup receives _error as both of its actions.
    /// </summary>
    private bool CheckERR(WWW _www, Action _error) {
        if(_www == null) {
            Popup.Show(Popup.MSG.NETWORK_ERROR, _error, _error);
            return true;
        }

        if(!string.IsNullOrEmpty(_www.error)) {
            // Web 에러(웹 화면 에러가 아니라 네트워크 에러, 리소스를 찾을 수 없는 에러 등등을 말함)
            Util.Log(_www.error);
            Popup.Show(Popup.MSG.NETWORK_ERROR, _error, _error);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks the parsed reply, and only code 200 returns false. A null reply or a missing code
    /// shows the generic network error, and 500 shows the maintenance message. Other codes show the
    /// server's error_message when it is present, or the generic error when it is not.
    /// </summary>
    private bool CheckERR(Dictionary<string, object> _respon, Action _error) {
        if(_respon == null) {
            Popup.Show(Popup.MSG.NETWORK_ERROR, _error, _error);
            return true;
        }

        if(!_respon.ContainsKey("code")) {
            Popup.Show(Popup.MSG.NETWORK_ERROR, _error, _error);
            return true;
        }

        // A non-numeric code makes int.Parse throw here instead of showing a popup.
        int code = int.Parse(_respon["code"].ToString());
        if(code == 200) {
            return false;
        }

        if(code == 500) {
            Popup.Show(Popup.MSG.SERVER_MAINTENCE, _error, _error);
            return true;
        }

        if(_respon.ContainsKey("error_message")) {
            switch(code) {
                // 토근값 갱신시점을 놓쳤을 때.
                case 401:
                case 403:
                    // For 401 and 403 the player is sent back to the Load scene with no popup, and
                    // _error is not invoked.
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Load");
                    break;

                default: {
                        string msg = _respon["error_message"].ToString();
                        Util.Log("NETWORK ERROR : " + msg);
                        Popup.Show(msg, _error, _error);
                    }
                    break;
            }
        }
        else {
            Popup.Show(Popup.MSG.NETWORK_ERROR, _error, _error);
        }

        return true;
    }

    #endregion // DATA Check

    #endregion // REQUEST

    #region NET LIST

    // json -> response json data
    // _data -> response data as Dictionary
    public delegate void REQUEST_CALLBACK(string _json, Dictionary<string, object> _data);

    /// <summary>
    /// One shared builder used by AddParam, ClearParam, PARAM_TO_STR and NetGetInvitedFriends.
    /// Parameters must be read out before any other code clears or reuses it.
    /// </summary>
    private static StringBuilder mStrBuild = new StringBuilder();

    public static string PARAM_TO_STR {
        get { return mStrBuild.ToString(); }
    }

    public static void ClearParam() {
        mStrBuild.Remove(0, mStrBuild.Length);
    }

    /// <summary>
    /// Joins pairs with "&amp;" and applies no URL encoding. After ClearParam, AddParam("level", 3)
    /// then AddParam("fruits", 2) gives "level=3&amp;fruits=2". _desc is appended through its
    /// ToString, and null appends nothing.
    /// </summary>
    public static void AddParam(string _param, object _desc) {
        if(mStrBuild.Length > 0)
            mStrBuild.Append("&");

        mStrBuild.Append(_param);
        mStrBuild.Append("=");
        mStrBuild.Append(_desc);
    }

    /// <summary>
    /// Replaces AppGameData.mInfoUser with the user parsed from the reply. The current access
    /// token, attendance-gift flag and signup value are carried over from the old record,
    /// overriding whatever the reply held.
    /// </summary>
    public static void GetUser(Action _callback, Action _error) {
        POST(eTYPE.get_user, string.Empty, (string _json, Dictionary<string, object> _data) => {
            InfoUser user = JsonMapper.ToObject<InfoUser>(_json);
            user.access_token = AppGameData.ACCESS_TOKEN;
            user.is_receive_attendace_gift = AppGameData.mInfoUser.is_receive_attendace_gift;
            user.signup = AppGameData.mInfoUser.signup;
            AppGameData.mInfoUser = user;

            if(_callback != null)
                _callback();
        }, _error);
    }

    // cache
    private static Action mCompleteCall = null;
    private static Action mErrorCall = null;

    public static void GetFriend(Action _callback, Action _error) {
        Popup.GetInstance().ShowLoading();
        
        // These handlers are stored statically so the later steps of the friend flows can reach
        // them. Starting another flow before one finishes overwrites them.
        mCompleteCall = _callback;
        mErrorCall = _error;

        POST(eTYPE.invited_friends, string.Empty, GetInstance().NetGetInvitedFriends, _error);
    }

    /// <summary>
    /// Second step of GetFriend. It collects the user ids stored in PlayerPrefs under each invited
    /// friend's id, and asks the Facebook Graph API for invitable friends excluding those ids. It
    /// then rebuilds AppGameData.mFriends from the result.
    /// </summary>
    private void NetGetInvitedFriends(string _json, Dictionary<string, object> _data) {
        Popup.GetInstance().ShowLoading();

        string type_id_str = string.Empty;
        string user_id_str = string.Empty;
        List<string> id_list = new List<string>();
        InvitedResponse response = JsonMapper.ToObject<InvitedResponse>(_json);
        InvitedFriend[] friends = response.invited_friends;
        for(int j = 0; j<friends.Length; j++) {
            type_id_str = friends[j].id;
            user_id_str = PlayerPrefs.GetString(type_id_str, string.Empty);
            // Invited friends with no stored entry are left out of the exclusion list.
            if(!string.IsNullOrEmpty(user_id_str)) {
                id_list.Add(user_id_str);
            }
        }

        mStrBuild.Remove(0, mStrBuild.Length);
        // Quotes and comma-joins the ids, so ids a and b give "'a','b'" and the query
        // "?excluded_ids=['a','b']". With no ids the query is left off.
        for(int j = 0; j < id_list.Count; j++) {
            mStrBuild.Append("'");
            mStrBuild.Append(id_list[j]);
            mStrBuild.Append("'");

            if(j < id_list.Count-1) {
                mStrBuild.Append(",");
            }
        }

        string str_ids = mStrBuild.ToString();
        Util.Log("str_ids ============= " + str_ids);

        string url = "/me/invitable_friends";
        if(!string.IsNullOrEmpty(str_ids))url += ("?excluded_ids=["+str_ids+"]");
        Util.Log("NetGetInvitedFriends : "+url);
        Facebook.Unity.FB.API(url, Facebook.Unity.HttpMethod.GET, (Facebook.Unity.IGraphResult result) => {
            if(!string.IsNullOrEmpty(result.Error)) {
                Util.Log("GetFriend Error : " + result.Error);
                Popup.Show(result.Error, mErrorCall, mErrorCall);
                return;
            }
            Util.Log("GetFriend result : " + result.RawResult);

            string rr = result.RawResult;
            JsonData json = JsonMapper.ToObject(rr);
            JsonData data = json["data"];

            // The list is cleared only after a successful Graph reply, so on error the previous
            // friends remain.
            AppGameData.mFriends.Clear();

            PictureManager pic_mgr = PictureManager.GetInstance();
            for(int i = 0; i < data.Count; i++) {
                JsonData item = data[i];

                InfoFriend friend;
                friend = new InfoFriend();
                friend.user_id = item["id"].ToString();
                friend.name = item["name"].ToString();
                // Each entry supplies id, name and the nested picture.data.url.
                friend.picture = item["picture"]["data"]["url"].ToString();

                AppGameData.mFriends.Add(friend);
            }

            if(mCompleteCall != null)
                mCompleteCall();

            Popup.GetInstance().HideLoading();
        }, null);
    }

    /// <summary>
    /// Logs a Facebook result. Only an error message reaches the player, shown with the cached
    /// error handler as both popup actions.
    /// </summary>
    private void HandleResult(IResult result) {
        if(result == null) {
            Util.Log("Null Response");
            return;
        }

        // Some platforms return the empty string instead of null.
        if(!string.IsNullOrEmpty(result.Error)) {
            Util.Log("GetFriend Error : " + result.Error);
            Popup.Show(result.Error, mErrorCall, mErrorCall);
            return;
        }

        if(result.Cancelled) {
            Util.Log(result.Cancelled.ToString());
        }
        else if(!string.IsNullOrEmpty(result.RawResult)) {
            Util.Log("invitable_friends ========= " + result.RawResult);
        }
        else {
            Util.Log("Empty Response");
        }
    }

    /// <summary>
    /// Starts a three-stage chain: game_friends, then rank, then the cached completion handler.
    /// </summary>
    public static void GetGameFriend(Action _callback, Action _error) {
        mCompleteCall = _callback;
        mErrorCall = _error;
        Popup.GetInstance().ShowLoading();

        POST(eTYPE.game_friends, string.Empty, GetInstance().GetGameFriendCall, _error);
    }

    /// <summary>
    /// Replaces UserData.GAME_FRIENDS with the friends in the reply. It also deletes any
    /// PlayerPrefs entry keyed by each friend's user id.
    /// </summary>
    private void GetGameFriendCall(string _json, Dictionary<string, object> _data) {
        InfoGameFriend respon = JsonMapper.ToObject<InfoGameFriend>(_json);
        List<InfoFriend> friends = UserData.GAME_FRIENDS;

        friends.Clear();
        foreach(InfoFriend friend in respon.friends) {
            friends.Add(friend);

            if(!string.IsNullOrEmpty(PlayerPrefs.GetString(friend.user_id, string.Empty))) {
                PlayerPrefs.DeleteKey(friend.user_id);
            }
        }

        // The rank request is posted from a coroutine that first waits for the end of the frame.
        StartCoroutine(GetGameFriendStage());
    }

    private IEnumerator GetGameFriendStage() {
        yield return new WaitForEndOfFrame();
        POST(eTYPE.rank, string.Empty, GetGameFriendStageCall, mErrorCall);
    }

    /// <summary>
    /// Copies each friend's stage from the first rank entry with the same user_id. Friends missing
    /// from the ranks keep their current stage.
    /// </summary>
    private void GetGameFriendStageCall(string _json, Dictionary<string, object> _data) {
        StageResponse respon = JsonMapper.ToObject<StageResponse>(_json);

        int count = UserData.GAME_FRIENDS.Count;
        InfoFriend f;
        for(int i = 0; i < count; ++i) {
            f = UserData.GAME_FRIENDS[i];
            foreach(InfoFriend s_f in respon.ranks) {
                if(f.user_id == s_f.user_id) {
                    f.stage = s_f.stage;
                    // Writing the element back keeps the update whether InfoFriend is a class or a
                    // struct.
                    UserData.GAME_FRIENDS[i] = f;
                    break;
                }
            }
        }

        if(mCompleteCall != null)
            mCompleteCall();
    }

    /// <summary>
    /// _callback is called without a null check, so callers must pass one.
    /// </summary>
    public static void GetMessageBox(Action _callback, Action _error) {
        POST(eTYPE.inbox, string.Empty, (string _json, Dictionary<string, object> _data) => {
            AppGameData.mInboxList = JsonMapper.ToObject<InboxList>(_json);
            _callback();
        }, _error);
    }

    /// <summary>
    /// Runs GetUser, then GetGameFriend once the user has been stored. _error is forwarded to both
    /// steps.
    /// </summary>
    public static void GetMainData(Action _callback, Action _error) {
        GetUser(() => {
            GetGameFriend(_callback, _error);
        }, _error);
    }

    /// <summary>
    /// Sends the chosen boosters as "1"/"0" flags, plus level, fruit level and equipped weapons,
    /// e.g. "use_final_attack=1&amp;use_time_boost=0&amp;...&amp;level=5". The shared builder is
    /// cleared first, so any parameters pending there are discarded.
    /// </summary>
    public static void GameStart(Action _error) {
        Booster booster = UserData.GetData("BOOSTER") as Booster;

        ClearParam();
        AddParam("use_final_attack", booster.GetOption(Booster.eTYPE.FINAL_ATTACK) ? "1" : "0");
        AddParam("use_time_boost", booster.GetOption(Booster.eTYPE.TIME_BOOST) ? "1" : "0");
        AddParam("use_double_bombs", booster.GetOption(Booster.eTYPE.DOUBLE_BOMBS) ? "1" : "0");
        AddParam("use_start_fever", booster.GetOption(Booster.eTYPE.START_FEVER) ? "1" : "0");
        AddParam("use_multiple_boost", booster.GetOption(Booster.eTYPE.MULTIPLE_BOOST) ? "1" : "0");
        AddParam("use_easy_combo", booster.GetOption(Booster.eTYPE.EASY_COMBO) ? "1" : "0");
        AddParam("use_with_a_friend", booster.GetOption(Booster.eTYPE.WITH_A_FRIEND) ? "1" : "0");
        AddParam("use_all", booster.GetOption(Booster.eTYPE.ALL) ? "1" : "0");
        AddParam("level", UserData.level);
        AddParam("fruits", UserData.FruitLevel);
        AddParam("weapons", UserData.GetEquipWeaponStr());
        POST(eTYPE.play, PARAM_TO_STR, GetInstance().GameStartCallback, _error);
    }

    /// <summary>
    /// Applies the play reply before leaving the menu. Coin and life become UserData.meat and axe,
    /// the booster counts and life timer go into the user record, and the selected friend is
    /// stored. Only after that are scene data cleared, the equipped special-weapon data saved, the
    /// axe timer stopped and the Game scene loaded.
    /// </summary>
    private void GameStartCallback(string _json, Dictionary<string, object> _data) {
        NetResponse respon = JsonMapper.ToObject<NetResponse>(_json);

        UserData.meat = respon.coin;
        UserData.axe = respon.life;

        // The edited record is assigned back to AppGameData.mInfoUser, so the changes hold even if
        // InfoUser is a value type.
        InfoUser user = AppGameData.mInfoUser;
        user.life_update_at = respon.life_update_at;
        user.final_attack = respon.final_attack;
        user.time_boost = respon.time_boost;
        user.double_bombs = respon.double_bombs;
        user.start_fever = respon.start_fever;
        user.multiple_boost = respon.multiple_boost;
        user.easy_combo = respon.easy_combo;
        user.with_a_friend = respon.with_a_friend;

        AppGameData.mInfoUser = user;
        AppGameData.mInfoWeaponFriend = respon.selected_friend;
        
        SceneMgr.Clear();
        GameData.EquipSpWeaponData equipSPWeaponData = new GameData.EquipSpWeaponData(UserData.EQUIP_WEAPONS);
        UserData.SetData("EquipSpWeaponData", equipSPWeaponData);
        AxeTimer.Stop();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Reply shapes filled by JsonMapper, which matches fields by name, so field names must equal
    /// the reply's keys.
    /// </summary>
    private struct InvitedResponse {
        public InvitedFriend[] invited_friends;
    }

    private struct InvitedFriend {
        public string type;
        public string id;
    }

    private struct NetResponse {
        public int coin;
        public int life;
        public int life_update_at;
        public int final_attack;
        public int time_boost;
        public int double_bombs;
        public int start_fever;
        public int multiple_boost;
        public int easy_combo;
        public int with_a_friend;
        /// <summary>
        /// Stored as-is in AppGameData.mInfoWeaponFriend.
        /// </summary>
        public InfoWeaponFriend selected_friend;
    }

    private struct StageResponse {
        public InfoFriend[] ranks;
    }

    #endregion // NET LIST
}
