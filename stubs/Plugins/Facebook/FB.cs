// Stand-in for the Facebook SDK for Unity: a sign-in service where Init completes, nobody is ever signed in, and log-in and pay answer cancelled.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IPayResult : IResult { }

    /// <summary>The answer of a dialog the user closed without going on.</summary>
    internal sealed class CancelledResult : ILoginResult, IPayResult
    {
        public string Error { get { return null; } }
        public bool Cancelled { get { return true; } }
        public string RawResult { get { return "{\"cancelled\":true}"; } }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object> { { "cancelled", true } };
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Nobody signs in here.</summary>
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("FB: app activation recorded");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // No log-in dialog shows here: the callback always gets a cancelled result at once,
            // where the SDK asks the user.
            if (callback != null) callback(new CancelledResult());
        }

        public static void LogOut() { }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                // Likewise no pay dialog: the callback always gets a cancelled result.
                if (callback != null) callback(new CancelledResult());
            }
        }
    }
}
