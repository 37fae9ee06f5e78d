/*
 * Tests of signing in, through LoginPage and directly through ApiService. A correct account must
 * open AppShell and keep the key, user name and password in SecureStorage so a restart skips
 * sign-in; a wrong password or an unreachable API must toast an error and stay on LoginPage.
 * ApiService.Login is also fed fixed replies to check how each status and body maps to a key or an
 * error text.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BelmeMex.CustomRenderer;
using BelmeMex.Services;
using BelmeMex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static BelmeMex.Tests.Harness;

namespace BelmeMex.Tests
{
    public class LoginTests
    {
        static void EnterAndTapLogin(string username, string password)
        {
            ShownPage.FindByName<MyEntry>("username").Text = username;
            ShownPage.FindByName<MyEntry>("password").Text = password;
            // Tap walks up from the "LOGIN" label to the nearest element with a gesture
            // recognizer, so the label itself need not take taps.
            Tap(ShownPage, "LOGIN");
        }

        [Fact]
        public async Task SignInWithAccountOfDataFileShowsDashboardAndIsRemembered()
        {
            Start();
            EnterAndTapLogin("demo.user", "GiDemo-2026");
            // A value under "lastURL" in storage is taken as the sign that sign-in has finished.
            await WaitUntil(() => SecureStorage.GetAsync("lastURL").Result != null);
            Assert.IsType<AppShell>(Application.Current.MainPage);

            string key = await SecureStorage.GetAsync("apikey");
            Assert.False(string.IsNullOrEmpty(key));
            // The key held in SessionDetails must match the one written to storage.
            Assert.Equal(key, SessionDetails.GetInstance().apikey);
            Assert.Equal("demo.user", await SecureStorage.GetAsync("Username"));
            Assert.Equal("GiDemo-2026", await SecureStorage.GetAsync("Password"));
            Assert.IsType<AppShell>(Start(fresh: false).MainPage);
        }

        [Fact]
        public async Task WrongPasswordOrServerDownToastsAndStaysOnSignIn()
        {
            Start();
            EnterAndTapLogin("demo.user", "wrong");
            await WaitUntil(() => Output.Contains("Toast: Error: Wrong Username Or Password"));
            Assert.IsType<LoginPage>(ShownPage);

            string apiUrl = Environment.GetEnvironmentVariable("BELMEMEX_API_URL");
            // Port 1 on the loopback address normally has no listener, so only the "Error: "
            // prefix is awaited; the finally block restores the URL for later tests.
            Environment.SetEnvironmentVariable("BELMEMEX_API_URL", "http://127.0.0.1:1/");
            try
            {
                Start();
                EnterAndTapLogin("demo.user", "GiDemo-2026");
                await WaitUntil(() => Output.Contains("Toast: Error: "));
                Assert.IsType<LoginPage>(ShownPage);
            }
            finally
            {
                Environment.SetEnvironmentVariable("BELMEMEX_API_URL", apiUrl);
            }
        }

        /// <summary>
        /// Answers every request with the same status and body without touching the network, so
        /// ApiService can be handed exact replies.
        /// </summary>
        class ReplyHandler : HttpMessageHandler
        {
            readonly HttpStatusCode status;
            readonly string body;

            public ReplyHandler(HttpStatusCode status, string body)
            {
                this.status = status;
                this.body = body;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body) });
            }
        }

        [Fact]
        public async Task ApiServiceReadsTheGatewayReply()
        {
            // Each tuple is status, body and the exact text Login must return: an empty 204 or 200
            // counts as wrong credentials, 401 gives "Error: Unauthorized", a 500 with body "busy"
            // gives just "Error: ", and a 200 carrying the JSON string "key-42" gives the key
            // without quotes.
            var replies = new[]
            {
                (HttpStatusCode.NoContent, "", "Error: Wrong Username Or Password"),
                (HttpStatusCode.OK, "", "Error: Wrong Username Or Password"),
                (HttpStatusCode.Unauthorized, "", "Error: Unauthorized"),
                (HttpStatusCode.InternalServerError, "busy", "Error: "),
                (HttpStatusCode.OK, "\"key-42\"", "key-42"),
            };
            foreach (var (status, body, expected) in replies)
            {
                var client = new HttpClient(new ReplyHandler(status, body)) { BaseAddress = new Uri("http://127.0.0.1/") };
                Assert.Equal(expected, await new ApiService(client).Login("demo.user", "GiDemo-2026"));
            }
        }
    }
}
