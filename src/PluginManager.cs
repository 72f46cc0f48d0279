using System;
using Prime31;

/// <summary>
/// The Android plugins: Play Games sign-in (social) and Google Play billing (iap). A purchase that
/// succeeds sets the user's flag, saves it and refreshes the open screens.
/// </summary>
public static class PluginManager
{
    public static Social social;
    public static IAP iap;

    /// <summary>
    /// Runs once at start: makes both and listens to the billing plugin.
    /// </summary>
    public static void Init()
    {
        social = new Social();
        iap = new IAP();
        Billing.purchaseSucceededEvent += iap.PurchaseSucceeded;
        Billing.purchaseFailedEvent += iap.PurchaseFailed;
    }

    public class Social
    {
        public bool IsLoggedIn()
        {
            return PlayGames.IsSignedIn();
        }

        public void Login()
        {
            PlayGames.SignIn();
        }

        public void Logout()
        {
            PlayGames.SignOut();
        }

        public void ShowAchievements()
        {
            PlayGames.ShowAchievements();
        }
    }

    public class IAP
    {
        public event Action<eIAP> OnPurchaseSuccess;
        public event Action<eIAP, string> OnPurchaseFailed;
        public event Action<eIAP> OnPurchaseCancelled;

        /// <summary>
        /// The store's product id is the product's name in lower case.
        /// </summary>
        public void PurchaseProduct(eIAP product)
        {
            Billing.Purchase(product.ToString().ToLower());
        }

        internal void PurchaseSucceeded(string productId)
        {
            eIAP product = (eIAP)Enum.Parse(typeof(eIAP), productId, true);
            if (product == eIAP.Huey)
                User.HasIAP_Huey = true;
            else
                User.HasIAP_Chinook = true;
            User.Save();

            CGame.menuLayer.StartGameGUI_Refresh();
            CGame.menuLayer.SelectMissionGUI_RefreshBuyButton();
            if (OnPurchaseSuccess != null)
                OnPurchaseSuccess(product);
        }

        internal void PurchaseFailed(string productId, string error)
        {
            if (OnPurchaseFailed != null)
                OnPurchaseFailed((eIAP)Enum.Parse(typeof(eIAP), productId, true), error);
        }
    }
}
