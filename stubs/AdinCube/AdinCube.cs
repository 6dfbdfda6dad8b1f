// Stand-in for the AdinCube ad SDK: consent answers accepted, an interstitial is ready once Init ran and is used up by Show.
using System;
using UnityEngine;

public static class AdinCube
{
    public static void SetAndroidAppKey(string appKey) => Console.WriteLine("[adincube] app key " + appKey);

    public static class UserConsent
    {
        public static void Ask() =>
            Engine.UnitySendMessage("AdinCubeUserConsentEventManager", "OnAcceptedCallback", string.Empty);
    }

    public static class Interstitial
    {
        static bool ready;

        static Interstitial() => Engine.Booted += () => ready = false;

        public static void Init() { ready = true; }

        public static bool IsReady() => ready;

        public static void Show()
        {
            if (!ready)
                return;
            ready = false;
            Console.WriteLine("[adincube] interstitial shown");
        }
    }
}
