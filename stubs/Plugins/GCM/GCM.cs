// Stand-in for the unity-gcm Google Cloud Messaging plug-in: there is no push service here, so Initialize and Register complete and no message, registration or deletion is ever delivered; the callbacks are kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GCM
{
    static Action<string> onError, onRegistered, onUnregistered;
    static Action<Dictionary<string, object>> onMessage;
    static Action<int> onDeleteMessages;

    public static void Initialize()
    {
        Debug.Log("GCM: initialized (no push service)");
    }

    public static void Register(params string[] senderIds)
    {
        Debug.Log("GCM: register for " + string.Join(",", senderIds) + " sent; no push service answers");
    }

    public static void ShowToast(string message)
    {
        Debug.Log("GCM toast: " + message);
    }

    public static void SetErrorCallback(Action<string> callback) { onError = callback; }
    public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { onMessage = callback; }
    public static void SetRegisteredCallback(Action<string> callback) { onRegistered = callback; }
    public static void SetUnregisteredCallback(Action<string> callback) { onUnregistered = callback; }
    public static void SetDeleteMessagesCallback(Action<int> callback) { onDeleteMessages = callback; }
}
