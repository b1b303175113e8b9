// Stand-in for the OneSignal push service (and its MiniJSON): in memory, it checks and keeps the notifications it is sent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class OneSignal
{
    /// This device's player id and push token, made the first time they are asked for.
    static string PlayerID;
    static string PushToken;
    public static string AppID;
    public static Action<OSNotificationOpenedResult> NotificationOpenedHandler;
    /// The notifications posted and not cleared, as sent.
    public static readonly List<Dictionary<string, object>> Notifications = new List<Dictionary<string, object>>();
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
    public static bool IsSubscribed = true;
    public static bool IsVibrateEnabled = true;
    public static bool IsSoundEnabled = true;

    public class UnityBuilder
    {
        public UnityBuilder HandleNotificationOpened(Action<OSNotificationOpenedResult> Handler)
        {
            NotificationOpenedHandler = Handler;
            return this;
        }

        public void EndInit() { }
    }

    public static UnityBuilder StartInit(string InAppID, string GoogleProjectNumber)
    {
        AppID = InAppID;
        return new UnityBuilder();
    }

    /// Calls back with this device's player id and push token.
    public static void IdsAvailable(Action<string, string> Callback)
    {
        if(PlayerID == null)
        {
            PlayerID = Guid.NewGuid().ToString();
            PushToken = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        }
        Callback(PlayerID, PushToken);
    }

    public static void SendTag(string Key, string Value) { Tags[Key] = Value; }
    public static void SetSubscription(bool Enable) { IsSubscribed = Enable; }
    public static void EnableVibrate(bool Enable) { IsVibrateEnabled = Enable; }
    public static void EnableSound(bool Enable) { IsSoundEnabled = Enable; }

    /// Keeps the notification and calls OnSuccess, or calls OnFailure with {"errors": [reason]}:
    /// this device must be subscribed, include_player_ids must list only its player id, send_after
    /// (if given) must be a date.
    public static void PostNotification(Dictionary<string, object> Data, Action<Dictionary<string, object>> OnSuccess, Action<Dictionary<string, object>> OnFailure)
    {
        string Error = IsSubscribed ? null : "this device is unsubscribed";
        int Recipients = 0;
        object Value;
        if(!Data.TryGetValue("include_player_ids", out Value) || !(Value is IEnumerable Ids) || Value is string)
            Error = "include_player_ids must be a list of player ids";
        else
            foreach(object Id in Ids)
            {
                if(PlayerID == null || !PlayerID.Equals(Id))
                    Error = "include_player_ids: unknown player id " + Id;
                Recipients++;
            }
        if(Error == null && Recipients == 0)
            Error = "include_player_ids is empty";
        if(Error == null && Data.TryGetValue("send_after", out Value) && !DateTime.TryParse(Value as string, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal, out DateTime SendAfter))
            Error = "send_after is not a date: " + Value;
        if(Error != null)
        {
            OnFailure?.Invoke(new Dictionary<string, object> { { "errors", new List<string> { Error } } });
            return;
        }
        Notifications.Add(Data);
        Debug.Log("[OneSignal] notification posted" + (Data.ContainsKey("send_after") ? ", to send after " + Data["send_after"] : string.Empty));
        OnSuccess?.Invoke(new Dictionary<string, object> { { "id", Guid.NewGuid().ToString() }, { "recipients", Recipients } });
    }

    public static void ClearOneSignalNotifications() { Notifications.Clear(); }
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string title;
}

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object Obj) { return System.Text.Json.JsonSerializer.Serialize(Obj); }
    }
}
