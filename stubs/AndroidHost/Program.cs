// Stand-in for Android's part in starting the app: it creates the launcher activity of the Android
// head, runs its OnCreate, and keeps the app alive until Enter or the end of input.
using System;
using System.Linq;
using System.Reflection;
using Android.App;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            Type launcher = typeof(BelmeMex.Droid.MainActivity).Assembly.GetTypes()
                .Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(launcher);
            activity.PerformCreate(null);
            Console.ReadLine();
        }
    }
}
