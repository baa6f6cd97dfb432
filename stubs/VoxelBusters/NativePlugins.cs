// Stand-in for the native device plugin (VoxelBusters.NativePlugins, VoxelBusters.UICoreKit). Alerts print their title,
// text and buttons and answer with StandIn.Device.NextAnswer (the Player's `answer BUTTON`; default the first button);
// notifications print what they schedule; mail and saving to the gallery are not available; image picking answers with
// StandIn.Device.ImageFile (--image FILE) or as cancelled. Answers run on the main thread in the next frame.
using System;
using System.Collections;
using System.IO;
using StandIn;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace StandIn
{
    /// <summary>The Player's device settings.</summary>
    public static class Device
    {
        /// <summary>The button the next alert answers with (matched ignoring case; else its first). Reset after one answer.</summary>
        public static string NextAnswer;
        /// <summary>The image file that picking an image answers with; null: picking is cancelled.</summary>
        public static string ImageFile;
    }

    public class NativeUI
    {
        public void SetPopoverPointAtLastTouchPosition() { }

        public void ShowAlertDialogWithSingleButton(string title, string message, string button, Action<string> onCompletion) =>
            ShowAlertDialogWithMultipleButtons(title, message, new[] { button }, onCompletion);

        /// <summary>
        /// No native dialog appears here; the alert is only written to the log. The answer comes
        /// from Device.NextAnswer rather than from a user, and when no button matches it the first
        /// button is chosen.
        /// </summary>
        public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, Action<string> onCompletion)
        {
            Debug.Log($"[alert] {title}: {message} [{string.Join("] [", buttons)}]");
            string answer = Array.Find(buttons, b => string.Equals(b, Device.NextAnswer, StringComparison.OrdinalIgnoreCase)) ?? buttons[0];
            Device.NextAnswer = null;
            MainThread.Post(() => { Debug.Log("[alert] answered " + answer); onCompletion?.Invoke(answer); });
        }
    }

    public class NativeSharing
    {
        /// <summary>
        /// Always false in this stub, so mail is never offered, whatever the device can do.
        /// </summary>
        public bool IsMailServiceAvailable() => false;

        public void ShowView(MailShareComposer composer, Action<eShareResult> onCompletion)
        {
            Debug.Log("[mail] not available: " + composer.Subject);
            MainThread.Post(() => onCompletion?.Invoke(eShareResult.CLOSED));
        }
    }

    public class NativeMediaLibrary
    {
        public void PickImage(eImageSource source, float scaleFactor, Action<ePickImageFinishReason, Texture2D> onCompletion)
        {
            string file = Device.ImageFile;
            MainThread.Post(() =>
            {
                var image = new Texture2D(2, 2);
                bool picked = file != null && File.Exists(file) && image.LoadImage(File.ReadAllBytes(file));
                Debug.Log(picked ? $"[image] picked {file} ({image.width}x{image.height})" : "[image] picking cancelled");
                onCompletion?.Invoke(picked ? ePickImageFinishReason.SELECTED : ePickImageFinishReason.CANCELLED, picked ? image : null);
            });
        }

        /// <summary>
        /// Nothing is ever saved to the gallery: the callback gets false in the next frame.
        /// </summary>
        public void SaveImageToGallery(Texture2D image, Action<bool> onCompletion)
        {
            Debug.Log("[image] gallery not available");
            MainThread.Post(() => onCompletion?.Invoke(false));
        }
    }

    public class RateMyAppSettings
    {
        public IRateMyAppDelegate Delegate;
        public string Message;
    }

    public class NativeUtility
    {
        public readonly RateMyAppSettings RateMyApp = new RateMyAppSettings();
        public void SetApplicationIconBadgeNumber(int number) => Debug.Log("[device] icon badge " + number);
    }
}

namespace VoxelBusters.NativePlugins
{
    [Flags] public enum NotificationType { Alert = 1, Badge = 2, Sound = 4 }
    public enum eNotificationRepeatInterval { NONE }
    public enum eShareResult { CLOSED }
    public enum eImageSource { ALBUM, CAMERA }
    public enum ePickImageFinishReason { SELECTED, CANCELLED }

    public interface IRateMyAppDelegate
    {
        bool CanShowRateMyAppDialog();
        void OnBeforeShowingRateMyAppDialog();
    }

    public static class NPBinding
    {
        public static readonly NativeUI UI = new NativeUI();
        public static readonly NativeSharing Sharing = new NativeSharing();
        public static readonly NotificationService NotificationService = new NotificationService();
        public static readonly NativeMediaLibrary MediaLibrary = new NativeMediaLibrary();
        public static readonly NativeUtility Utility = new NativeUtility();
    }

    public static class NPSettings
    {
        public static readonly NativeUtility Utility = new NativeUtility();
    }

    public class MailShareComposer
    {
        public string Subject, Body;
        public bool IsHTMLBody;
        public string[] ToRecipients;
    }

    public class CrossPlatformNotification
    {
        public string AlertBody, SoundName;
        public DateTime FireDate;
        public eNotificationRepeatInterval RepeatInterval;
        public IDictionary UserInfo;
        public iOSSpecificProperties iOSProperties;
        public AndroidSpecificProperties AndroidProperties;
        internal string id;
        public string GetNotificationID() => id;

        public class iOSSpecificProperties { public bool HasAction; public string AlertAction; public int BadgeCount; }
        public class AndroidSpecificProperties { public string ContentTitle, TickerText, LargeIcon; public int BadgeCount; }
    }

    public class NotificationService
    {
        public static event Action<CrossPlatformNotification> DidLaunchWithLocalNotificationEvent, DidReceiveLocalNotificationEvent;
        int count;

        /// <summary>
        /// Only logs here; unlike the plugin on a device, no permission is asked of the system.
        /// </summary>
        public void RegisterNotificationTypes(NotificationType types) => Debug.Log("[notifications] registered " + types);
        public void ClearNotifications() => Debug.Log("[notifications] cleared");
        /// <summary>
        /// Only logs; nothing was scheduled with the system, so there is nothing to remove.
        /// </summary>
        public void CancelLocalNotification(string id) => Debug.Log("[notifications] cancelled " + id);
        public string ScheduleLocalNotification(CrossPlatformNotification notification) => Schedule(notification, "local-" + ++count);
        public string ScheduleLocalNotification(CrossPlatformNotification notification, string id, int number) => Schedule(notification, id + number);

        static string Schedule(CrossPlatformNotification n, string id)
        {
            n.id = id;
            Debug.Log($"[notifications] scheduled {id} at {n.FireDate:yyyy-MM-dd HH:mm:ss}: {n.AlertBody}" +
                      (n.SoundName != null ? " (sound " + n.SoundName + ")" : ""));
            return id;
        }
    }
}

// src/ names this namespace in a using directive and uses nothing from it; a namespace exists for another assembly only
// when a type is in it.
namespace VoxelBusters.UICoreKit { internal static class Placeholder { } }
