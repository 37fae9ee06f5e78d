/*
 * Calls remote HTTP endpoints to add an organization, log in, and list organizations. Every input
 * travels as request headers over one shared HttpClient. Adding and logging in report success as a
 * bool and leave the in-memory list untouched. Fetching replaces that list's contents and returns
 * the list.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using BelmeMex.Model;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Diagnostics;

namespace BelmeMex.Services
{
    public class MockDataStore : IDataStore<NewItemPage>
    {
        readonly List<NewItemPage> items;
        /// <summary>
        /// One client is reused for every request this instance makes.
        /// </summary>
        readonly HttpClient httpClient = new HttpClient();

        public MockDataStore()
        {
            items = new List<NewItemPage>();
        }

        public async Task<bool> AddItemAsync(NewItemPage item)
        {
            string url = Utilities.OrgUrl + "/add_organization";

            var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Add("OrgName", item.OrgName);

            request.Headers.Add("email", item.email);
            request.Headers.Add("pwd", item.pwd);
            request.Headers.Add("source", "WEB");
            request.Headers.Add("issueFlag", item.issueFlag);
            request.Headers.Add("reuseFlag", item.reuseFlag);
            request.Headers.Add("key_desc", item.key_desc);

            // The body is an empty JSON-typed string; all data travels in the headers above.
            request.Content = new StringContent("", Encoding.UTF8, "application/json");
            var response = await httpClient.SendAsync(request);

            using (var content = response.Content)
            {
                string message = await response.Content.ReadAsStringAsync();
                Debug.WriteLine("isActivateKeyResponce>>" + message);
                // The body is read and logged whatever the status, but only a success status
                // yields true.
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
            }

            return false;
        }

        public async Task<bool> AddLoginItemAsync(NewLoginPage newLoginPageitem)
        {
            string url = Utilities.LoginUrl + "/login";

            var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Add("EMAIL", newLoginPageitem.email);

            request.Headers.Add("PWD", newLoginPageitem.pwd);

            request.Content = new StringContent("", Encoding.UTF8, "application/json");
            var response = await httpClient.SendAsync(request);

            using (var content = response.Content)
            {
                string message = await response.Content.ReadAsStringAsync();
                Debug.WriteLine("add"+message);

                    dynamic data = JsonSerializer.Deserialize<dynamic>(message);
                    // A body of literal null deserializes to null and falls through to false.
                    if ((object)data != null)
                    {
                        // Returns true only when Data.login and Data.isTrial are both true, so a
                        // successful non-trial login yields false; a missing property or
                        // non-boolean value throws from GetProperty or GetBoolean.
                        if (true == Convert.ToBoolean(data.GetProperty("Data").GetProperty("login").GetBoolean()) && true == Convert.ToBoolean(data.GetProperty("Data").GetProperty("isTrial").GetBoolean()))
                        {
                            return true;
                        }
                    }

                return false;

            }
        }

        /// <summary>
        /// forceRefresh is never read; every call fetches from the server.
        /// </summary>
        public async Task<IEnumerable<NewItemPage>> GetItemsAsync(bool forceRefresh = false)
        {
            await Task.Delay(100);

            var request = new HttpRequestMessage(HttpMethod.Get, Utilities.OrgUrl + "/get_organization");
            request.Headers.Add("email", "user@mail.example");
            request.Headers.Add("pwd", "<password>");
            var response = await httpClient.SendAsync(request);
            using (var content = response.Content)
            {
                string str = await response.Content.ReadAsStringAsync();

                var organizations = JsonSerializer.Deserialize<List<NewItemPage>>(str);

                // Clearing first makes each call replace earlier results; an empty array leaves
                // the list empty.
                items.Clear();
                if (organizations.Count > 0)
                {
                    foreach (NewItemPage organization in organizations)
                    {
                        items.Add(organization);
                    }
                }

            }

            // The same list instance is returned on every call, so a caller holding it sees later
            // fetches change it.
            return items;


        }
    }
}
