// Stand-in for the Prime31 Android plugins, which can't be had here: system alerts answered by the
// host's user, Play Games sign-in (signing in always succeeds) and Google Play billing (every
// purchase answers unpaid unless a test's own call set that product paid).
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        /// <summary>Buttons of the alert on screen; null when none is open.</summary>
        internal static string[] openButtons;

        public static void showAlert(string title, string message, string positiveButton)
        {
            Show(title, message, positiveButton);
        }

        public static void showAlert(string title, string message, string positiveButton, string negativeButton)
        {
            Show(title, message, positiveButton, negativeButton);
        }

        static void Show(string title, string message, params string[] buttons)
        {
            openButtons = buttons;
            Console.WriteLine("ALERT " + title + ": " + message.Replace("\n", " ") + " [" + string.Join("] [", buttons) + "]");
        }
    }

    public static class EtceteraAndroidManager
    {
        public static event Action<string> alertButtonClickedEvent;
        public static event Action alertCancelledEvent;

        /// <summary>Host: the user answers the open alert with a button's label, or null to cancel
        /// it. False when no alert is open or it has no such button.</summary>
        public static bool Answer(string label)
        {
            string[] buttons = EtceteraAndroid.openButtons;
            if (buttons == null || (label != null && Array.IndexOf(buttons, label) < 0)) return false;
            EtceteraAndroid.openButtons = null;
            if (label == null) alertCancelledEvent?.Invoke();
            else alertButtonClickedEvent?.Invoke(label);
            return true;
        }

        internal static void Reset()
        {
            alertButtonClickedEvent = null;
            alertCancelledEvent = null;
            EtceteraAndroid.openButtons = null;
        }
    }

    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action userSignedOutEvent;

        internal static void SignedIn(string player) { authenticationSucceededEvent?.Invoke(player); }
        internal static void SignedOut() { userSignedOutEvent?.Invoke(); }

        internal static void Reset()
        {
            authenticationSucceededEvent = null;
            authenticationFailedEvent = null;
            userSignedOutEvent = null;
        }
    }

    /// <summary>Play Games sign-in service.</summary>
    public static class PlayGames
    {
        static bool signedIn;

        public static bool IsSignedIn() { return signedIn; }

        public static void SignIn()
        {
            signedIn = true;
            Console.WriteLine("PLAY GAMES signed in");
            GPGManager.SignedIn("player");
        }

        public static void SignOut()
        {
            signedIn = false;
            Console.WriteLine("PLAY GAMES signed out");
            GPGManager.SignedOut();
        }

        public static void ShowAchievements() { Console.WriteLine("PLAY GAMES would show the achievements"); }

        /// <summary>Host: a new start of the app, signed out and with no listeners.</summary>
        public static void Reset()
        {
            signedIn = false;
            GPGManager.Reset();
            EtceteraAndroidManager.Reset();
            Billing.Reset();
        }
    }

    /// <summary>Google Play billing.</summary>
    public static class Billing
    {
        static readonly HashSet<string> paid = new HashSet<string>();
        public static event Action<string> purchaseSucceededEvent;
        public static event Action<string, string> purchaseFailedEvent;

        public static void Purchase(string productId)
        {
            Console.WriteLine("BILLING purchase " + productId);
            if (paid.Contains(productId)) purchaseSucceededEvent?.Invoke(productId);
            else purchaseFailedEvent?.Invoke(productId, "unpaid");
        }

        /// <summary>For a test's own call only: the store answers this product as paid.</summary>
        public static void SetPaidForTest(string productId) { paid.Add(productId); }

        internal static void Reset()
        {
            paid.Clear();
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
        }
    }
}
