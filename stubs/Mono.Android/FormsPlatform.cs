// Stand-in for Xamarin.Forms' Android platform (Forms.Init and FormsAppCompatActivity). It renders
// nothing: it shows the application's MainPage as a renderer would, printing the page shown, sending
// Appearing and Disappearing, creating a Shell's current content, and raising a WebView's Navigating
// and Navigated for each address it is given (printed, never fetched).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new HostPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
        }

        class HostSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        class HostPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            /// <summary>
            /// Always Light here, where Android reports Dark when the system is in night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Runs the action at once on the calling thread, where Xamarin.Forms on Android posts
            /// it to the main looper.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public IIsolatedStorageFile GetUserStoreForApplication() => new TempFolderStore();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            /// <summary>
            /// These throw NotSupportedException here, where the Android platform implements them,
            /// so timers, named colours and native sizes are unavailable.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Color GetNamedColor(string name) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        }

        /// <summary>The image cache's store, in a folder under the temporary path.</summary>
        class TempFolderStore : IIsolatedStorageFile
        {
            static readonly string Root = Path.Combine(Path.GetTempPath(), "BelmeMex.store");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(Root, path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(Root, path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(Root, path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Path.Combine(Root, path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Path.Combine(Root, path), mode, access, share));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        readonly HashSet<WebView> followedWebViews = new HashSet<WebView>();
        Page shownPage;

        protected void LoadApplication(Application application)
        {
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show(application.MainPage);
            };
            Show(application.MainPage);
        }

        void Show(Page mainPage)
        {
            Page page = mainPage;
            if (mainPage is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) => ShowPage(e.Page);
                navigation.Popped += (sender, e) => ShowPage(navigation.CurrentPage);
                page = navigation.CurrentPage;
            }
            else if (mainPage is Shell shell)
            {
                // Only the Shell's content at this moment is shown; later Shell navigation is not
                // followed, unlike the Android renderer.
                page = ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
            }
            ShowPage(page);
        }

        void ShowPage(Page page)
        {
            shownPage?.SendDisappearing();
            shownPage = page;
            Console.WriteLine("Page: " + page.GetType().FullName);
            page.SendAppearing();
            foreach (var webView in page.Descendants().OfType<WebView>().Where(followedWebViews.Add))
            {
                webView.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == WebView.SourceProperty.PropertyName)
                        Navigate(webView);
                };
                Navigate(webView);
            }
        }

        static void Navigate(WebView webView)
        {
            if (!(webView.Source is UrlWebViewSource source))
                return;
            Console.WriteLine("Navigating: " + source.Url);
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url);
            ((IWebViewController)webView).SendNavigating(navigating);
            // Navigated always reports Success and nothing is loaded, where a WebView on Android
            // reports it after the page loads.
            if (!navigating.Cancel)
                ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, WebNavigationResult.Success));
        }
    }
}
