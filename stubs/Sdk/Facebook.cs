// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): init and login succeed locally;
// graph calls and app events are printed, kept (UnityStandIn.SdkHost.FacebookGraphCalls,
// .FacebookAppEvents) and answered without error.
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace Facebook.Unity
{
    /// <summary>
    /// Unlike the Facebook SDK, which throws when a call comes before FB.Init, only login checks
    /// for it here, and it answers with an error result instead of throwing; API and LogAppEvent
    /// run uninitialized. The result interfaces carry only Error, while the real ones also carry
    /// the raw result, the cancelled flag and, for login, the access token, so callers here must
    /// read AccessToken.CurrentAccessToken instead.
    /// </summary>
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string Description = "fb_description";
        public const string Success = "fb_success";
    }

    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public class AccessToken
    {
        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
    }

    internal sealed class LocalResult : ILoginResult, IGraphResult, IShareResult
    {
        public LocalResult(string error) { Error = error; }
        public string Error { get; }
    }

    public sealed class FB
    {
        const string LocalUserId = "local-user";
        static readonly List<string> s_Permissions = new List<string>();

        FB() { }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            SdkHost.FacebookActivations++;
            Debug.Log("[Facebook] ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            LogIn(permissions, callback);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            LogIn(permissions, callback);

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!IsInitialized)
            {
                Debug.LogError("[Facebook] login before FB.Init");
                callback?.Invoke(new LocalResult("FB.Init has not been called"));
                return;
            }
            if (permissions != null)
                foreach (string p in permissions)
                    if (!s_Permissions.Contains(p)) s_Permissions.Add(p);
            AccessToken.CurrentAccessToken = new AccessToken(LocalUserId, s_Permissions.ToArray());
            Debug.Log("[Facebook] logged in with " + string.Join(", ", s_Permissions));
            callback?.Invoke(new LocalResult(null));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
        {
            SdkHost.FacebookGraphCalls.Add(new FacebookGraphCall(query, method, formData));
            Debug.Log($"[Facebook] API {method} {query}");
            callback?.Invoke(new LocalResult(IsLoggedIn ? null : "An active access token must be used"));
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var copy = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            SdkHost.FacebookAppEvents.Add(new FacebookAppEvent(logEvent, valueToSum, copy));
            Debug.Log($"[Facebook] app event {logEvent}");
        }

        internal static void ResetState()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            s_Permissions.Clear();
        }
    }
}
