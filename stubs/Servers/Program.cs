// Stand-in for the servers the app talks to, in one program: the portal's sign-in gateway, the
// organisation and login servers, and the GI device on its own WiFi. Accounts and the device's serial
// come from servers.json; everything else is kept in memory while it runs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using BelmeMex.Repositories;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Servers
{
    public record Organisation(string OrgName, string email, string pwd, [property: JsonIgnore] string source,
        string issueFlag, string reuseFlag, string key_desc);

    public class Store
    {
        public Dictionary<string, string> Accounts { get; set; }
        public string DeviceSerial { get; set; }
        public string RouterSsid { get; set; } = "";
        public string RouterPassword { get; set; } = "";
        public ConcurrentQueue<Organisation> Organisations { get; } = new ConcurrentQueue<Organisation>();

        /// <summary>Emails whose trial is granted. No request grants one: only a test's own call does.</summary>
        public ConcurrentDictionary<string, bool> TrialGranted { get; } = new ConcurrentDictionary<string, bool>();
    }

    public static class StandInServers
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null)
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "servers.json")));
            builder.Services.AddSingleton(store);
            var app = builder.Build();

            app.MapPost("/APIC/gateWay", async (HttpRequest request) =>
            {
                string[] credentials;
                try
                {
                    byte[] key = Convert.FromBase64String((await request.ReadFormAsync())["key"].ToString());
                    using var aes = Aes.Create();
                    using var decryptor = aes.CreateDecryptor(AES.Key, AES.IV);
                    credentials = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(key, 0, key.Length)).Split(',', 2);
                }
                catch (Exception ex) when (ex is FormatException || ex is CryptographicException || ex is InvalidOperationException)
                {
                    return Results.BadRequest();
                }
                if (credentials.Length < 2 || !store.Accounts.TryGetValue(credentials[0], out string password) || password != credentials[1])
                    return Results.NoContent();
                return Results.Text(JsonSerializer.Serialize(Guid.NewGuid().ToString("N")), "application/json");
            });

            app.MapPost("/add_organization", (HttpRequest request) =>
            {
                var h = request.Headers;
                store.Organisations.Enqueue(new Organisation(h["OrgName"], h["email"], h["pwd"], h["source"], h["issueFlag"], h["reuseFlag"], h["key_desc"]));
                return "Organisation " + h["OrgName"] + " added";
            });
            app.MapGet("/get_organization", (HttpRequest request) => Results.Text(JsonSerializer.Serialize(
                OrganisationsOf(store, request.Headers["email"], request.Headers["pwd"])), "application/json"));
            app.MapPost("/login", (HttpRequest request) =>
            {
                string email = request.Headers["EMAIL"];
                bool login = OrganisationsOf(store, email, request.Headers["PWD"]).Any();
                var answer = new { Data = new { login, isTrial = store.TrialGranted.ContainsKey(email) } };
                return Results.Text(JsonSerializer.Serialize(answer), "application/json");
            });

            app.MapGet("/sno", () => store.DeviceSerial);
            app.MapGet("/ssid", () => store.RouterSsid);
            app.MapGet("/pwd", () => store.RouterPassword);
            app.MapGet("/configure", (string sno, string ssid, string pwd) =>
            {
                if (sno != store.DeviceSerial)
                    return Results.Text("Wrong serial number", statusCode: 400);
                store.RouterSsid = ssid;
                store.RouterPassword = pwd;
                return Results.Text("Configured");
            });
            app.MapGet("/reboot", () => "Rebooting");
            app.MapGet("/reset", () =>
            {
                store.RouterSsid = store.RouterPassword = "";
                return "Reset";
            });
            return app;
        }

        static IEnumerable<Organisation> OrganisationsOf(Store store, string email, string pwd)
        {
            return store.Organisations.Where(o => o.email == email && o.pwd == pwd).ToList();
        }
    }
}
