using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelmeMex.Droid;
using Microsoft.Extensions.DependencyInjection;
using Servers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelmeMex.Tests
{
    /// <summary>
    /// Starts the servers stand-in once, points the app's settings and storage at this run, and starts
    /// the app as the host does, through MainActivity. Console output (toasts, pages, navigation) is kept.
    /// </summary>
    static class Harness
    {
        public static readonly Store Store;
        static readonly StringWriter output = new StringWriter();
        static readonly string storageDir = Path.Combine(Path.GetTempPath(), "BelmeMex.Tests." + Environment.ProcessId);

        static Harness()
        {
            var servers = StandInServers.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            servers.StartAsync().GetAwaiter().GetResult();
            foreach (string setting in new[] { "BELMEMEX_API_URL", "BELMEMEX_ORG_URL", "BELMEMEX_LOGIN_URL", "BELMEMEX_DEVICE_URL" })
                Environment.SetEnvironmentVariable(setting, servers.Urls.First());
            Environment.SetEnvironmentVariable("STANDIN_STORAGE_DIR", storageDir);
            Store = servers.Services.GetRequiredService<Store>();
            Console.SetOut(output);
        }

        public static string Output => output.ToString();

        /// <summary>Starts the app; a fresh start has nothing stored.</summary>
        public static Application Start(bool fresh = true)
        {
            if (fresh && Directory.Exists(storageDir))
                Directory.Delete(storageDir, true);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            output.GetStringBuilder().Clear();
            RunAndSettle(() => new MainActivity().PerformCreate(null));
            return Application.Current;
        }

        /// <summary>Runs the action as the UI thread would, and returns once the async void work it began is done.</summary>
        public static void RunAndSettle(Action action)
        {
            var context = new UiContext();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            if (!SpinWait.SpinUntil(() => context.Idle, 10000))
                throw new TimeoutException();
        }

        /// <summary>
        /// Plays the UI thread's context: counts the async void work begun under it (such as reading
        /// storage, then loading the WebView), so RunAndSettle can wait until that work is done.
        /// </summary>
        class UiContext : SynchronizationContext
        {
            int pending;

            public bool Idle => Volatile.Read(ref pending) == 0;

            public override void OperationStarted() => Interlocked.Increment(ref pending);

            public override void OperationCompleted() => Interlocked.Decrement(ref pending);

            public override void Post(SendOrPostCallback callback, object state)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    SetSynchronizationContext(this);
                    try
                    {
                        callback(state);
                    }
                    finally
                    {
                        SetSynchronizationContext(null);
                    }
                });
            }
        }

        public static Page ShownPage => Application.Current.MainPage is NavigationPage navigation
            ? navigation.CurrentPage
            : ((Shell)Application.Current.MainPage).CurrentPage;

        public static async Task WaitUntil(Func<bool> condition)
        {
            for (int i = 0; !condition(); i++)
            {
                if (i == 500)
                    throw new TimeoutException();
                await Task.Delay(20);
            }
        }

        public static void Tap(View view)
        {
            foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                recognizer.SendTapped(view);
        }

        /// <summary>Taps the label with this text, or the nearest parent that takes taps.</summary>
        public static void Tap(Page page, string text)
        {
            Element element = page.Descendants().OfType<Label>().First(label => label.Text == text);
            while (((View)element).GestureRecognizers.Count == 0)
                element = element.Parent;
            Tap((View)element);
        }
    }
}
