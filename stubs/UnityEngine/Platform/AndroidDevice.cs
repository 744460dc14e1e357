// Stand-in for the Unity engine: the device side of AndroidJavaClass - the payment SDKs' Java classes, which answer as when the player cancels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// The Java classes of the device that answer here: the payment SDKs a game starts a payment with. Each
    /// answers the object the game named as the SDK's UnityPlayer.UnitySendMessage does, in a later frame, and
    /// never with a payment: the MyCard SDK (StartPayment(object, auth code)) calls PayCompleted with a cancelled
    /// result (ReturnCode 2, PayResult cancel), the Alipay plug-in (Pay(object, order)) calls AlipayResult with
    /// the user's cancel (resultStatus 6001). Other classes do nothing.
    internal static class AndroidDevice
    {
        const string MyCardSDK = "tw.com.mycard.paymentsdk.unity.MyCardSDK";
        const string AlipayPlugin = "com.alipay.unity.AlipayPlugin";

        static readonly List<(string Target, string Method, string Text)> s_Messages = new List<(string, string, string)>();

        internal static void CallStatic(string className, string methodName, object[] args)
        {
            if (className == MyCardSDK && methodName == "StartPayment")
                UnitySendMessage(args[0] as string, "PayCompleted", "{\"ReturnCode\":\"2\",\"ReturnMsg\":\"cancel\",\"PayResult\":\"cancel\"}");
            else if (className == AlipayPlugin && methodName == "Pay")
                UnitySendMessage(args[0] as string, "AlipayResult", "resultStatus={6001};memo={cancel};result={}");
        }

        static void UnitySendMessage(string target, string method, string text)
        {
            lock (s_Messages) s_Messages.Add((target, method, text));
        }

        /// The messages sent since the last frame, each to the scripts of the active object of that name
        /// that have the method (one string parameter).
        internal static void Deliver()
        {
            (string Target, string Method, string Text)[] messages;
            lock (s_Messages)
            {
                messages = s_Messages.ToArray();
                s_Messages.Clear();
            }
            foreach (var m in messages)
            {
                GameObject go = GameObject.Find(m.Target);
                bool received = false;
                if (go != null)
                {
                    foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                    {
                        var method = Messages.Find(b.GetType(), m.Method, 1);
                        if (method == null) continue;
                        received = true;
                        try { method.Invoke(b, new object[] { m.Text }); }
                        catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, b); }
                    }
                }
                if (!received)
                    Debug.LogWarning(string.Format("SendMessage: object {0} does not have receiver for function {1}!", m.Target, m.Method));
            }
        }

        internal static void Clear()
        {
            lock (s_Messages) s_Messages.Clear();
        }
    }
}
