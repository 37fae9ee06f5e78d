// Stand-in for the parts of the Android API (Mono.Android) that the Android head calls. There is no
// Android here: the WiFi the phone is on is named by STANDIN_WIFI_SSID, and a toast is printed.
using System;

namespace Android.Content
{
    public class Context
    {
        public const string WifiService = "wifi";

        public object GetSystemService(string name)
        {
            return name == WifiService ? new Android.Net.Wifi.WifiManager() : null;
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; } = new Application();
    }

    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        /// <summary>What Android does when it starts the activity: the host calls it.</summary>
        public void PerformCreate(Android.OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo
    {
        /// <summary>The network's name in double quotes, or Android's "&lt;unknown ssid&gt;".</summary>
        public string SSID { get; internal set; }
    }

    public class WifiManager
    {
        public WifiInfo ConnectionInfo
        {
            get
            {
                string ssid = Environment.GetEnvironmentVariable("STANDIN_WIFI_SSID");
                return new WifiInfo { SSID = string.IsNullOrEmpty(ssid) ? "<unknown ssid>" : "\"" + ssid + "\"" };
            }
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Console.WriteLine("Toast: " + text);
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>On Android this fixes up the ids of library resources; the head has none.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
