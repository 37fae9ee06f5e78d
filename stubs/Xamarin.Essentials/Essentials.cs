// Stand-in for the device services of Xamarin.Essentials that the app calls; the served package only
// throws off a device. SecureStorage keeps its values in a JSON file (STANDIN_STORAGE_DIR names the
// folder), Connectivity reads the machine's network interfaces, Launcher prints the address it opens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object fileLock = new object();

        static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("STANDIN_STORAGE_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BelmeMex"), "securestorage.json");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        /// <summary>Answers on another thread, as the device's keystore read does.</summary>
        public static Task<string> GetAsync(string key)
        {
            return Task.Run(() =>
            {
                string value;
                lock (fileLock)
                    Load().TryGetValue(key, out value);
                return value;
            });
        }

        public static Task SetAsync(string key, string value)
        {
            lock (fileLock)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        static NetworkAccess? access;

        /// <summary>Internet while an interface other than loopback is up, unless a test has set it.</summary>
        public static NetworkAccess NetworkAccess
        {
            get => access ?? (NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.None);
            set => access = value;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("Open: " + uri);
            return Task.CompletedTask;
        }
    }
}
