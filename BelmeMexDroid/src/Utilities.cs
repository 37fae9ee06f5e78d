/*
 * Android implementation of IUtilities that reports whether the current Wi-Fi connection is to the
 * named network.
 */
using Android.App;
using Android.Net;
using Android.Net.Wifi;
using BelmeMex.Services;
using Android.OS;
using System;

namespace BelmeMex.Droid
{
    public class Utilities : IUtilities
    {
        [Obsolete]
        public bool IsConnectedToSSID(string ssid)
        {
            var wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.WifiService);
            var wifiInfo = wifiManager.ConnectionInfo;
            // The argument is wrapped in double quotes to match the quoted SSID Android reports; a
            // null ConnectionInfo yields false.
            return wifiInfo?.SSID == $"\"{ssid}\"";
        }
    }
}
