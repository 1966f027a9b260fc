// Stand-ins for the outside services that the game calls: the ad network (AdManager), the app
// store's billing (IAPController), the leaderboard service (GameServicesManager), the device-id
// library (DeviceUtils) and the phone's rotation-lock setting (AndroidRotationLockUtil).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>Stand-in for the ad network: an ad "shows" at once (it is recorded) and reports it finished.</summary>
    public class AdManager : MonoBehaviour
    {
        public enum AdType { Banner, Interstitial, Video }

        public static event Action<AdType> OnAdFinished;

        /// <summary>The ads shown, newest last.</summary>
        public readonly List<AdType> Shown = new List<AdType>();

        public void OpenAdWindow(AdType type)
        {
            Shown.Add(type);
            if (OnAdFinished != null) OnAdFinished(type);
        }
    }
}

/// <summary>Stand-in for the app store's billing: nothing is ever bought here.</summary>
public static class IAPController
{
    public static event Action OnFinishPurchasedRemoveAd;

    /// <summary>Only a test calls this, as the store would after a remove-ads purchase.</summary>
    public static void FinishPurchaseRemoveAdForTest()
    {
        if (OnFinishPurchasedRemoveAd != null) OnFinishPurchasedRemoveAd();
    }
}

/// <summary>Stand-in for the leaderboard service: reported values are kept in memory.</summary>
public static class GameServicesManager
{
    public static readonly Dictionary<string, int> ReportedValues = new Dictionary<string, int>();

    public static string HIGHEST_SCORE_BOARD(int mode, int subMode) { return string.Format("highest_score_{0}_{1}", mode, subMode); }
    public static string LOWEST_MOVE_BOARD(int mode, int subMode) { return string.Format("lowest_moves_{0}_{1}", mode, subMode); }
    public static string SHORTEST_TIME_BOARD(int mode, int subMode) { return string.Format("shortest_time_{0}_{1}", mode, subMode); }

    public static void SetLeaderBoardValue(string board, int value) { ReportedValues[board] = value; }
}

/// <summary>Stand-in for the phone's rotation-lock setting.</summary>
public static class AndroidRotationLockUtil
{
    /// <summary>Set by play/ and the tests as the phone's setting; unlocked by default.</summary>
    public static bool RotationAllowed = true;

    public static bool AllowAutorotation() { return RotationAllowed; }
}

namespace Belsavel.Core
{
    /// <summary>Stand-in for the device-id library: the MAC address of this machine; the phone ids are empty here.</summary>
    public class DeviceUtils
    {
        public static DeviceUtils Instance { get; } = new DeviceUtils();

        public string MacAddress
        {
            get
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                return nic == null ? string.Empty : string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            }
        }

        public string Idfa { get { return string.Empty; } }
        public string Idfv { get { return string.Empty; } }
        public string Asid { get { return string.Empty; } }
        public string Adid { get { return string.Empty; } }
        public string AdvertisingId { get { return string.Empty; } }
    }
}
