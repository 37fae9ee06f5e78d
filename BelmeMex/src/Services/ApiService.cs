/*
 * Logs a user in over HTTP: the username and password are joined with a comma, passed through
 * aes.Encrypt, and posted as the single form field "key" to a gateway path on the injected
 * HttpClient. The response status becomes either the server's JSON string body or a message
 * beginning "Error: ", so callers tell failure from success by that prefix.
 */
using BelmeMex.Model;
using BelmeMex.Repositories;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text.Json;

namespace BelmeMex.Services
{
    public class ApiService : IApiService
    {
        /// <summary>
        /// The post uses a relative path, so this client needs a BaseAddress set by whoever
        /// supplies it.
        /// </summary>
        private readonly HttpClient _httpClient;

        public ApiService(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<string> Login(string username, string password)
        {
            AES aes = new AES();
            string encrpUsr = aes.Encrypt($"{username},{password}");

            var FormData = new FormUrlEncodedContent(new[]
                    {
            new KeyValuePair<string, string>("key", encrpUsr)
                    });

            var response = await _httpClient.PostAsync("/APIC/gateWay", FormData);

            string result = "";

            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = await response.Content.ReadAsStringAsync();

                // A 200 response with an empty body is treated the same as a 204, as a failed
                // login.
                if (result == "")
                {
                    result = "Error: Wrong Username Or Password";
                }

            }
            else if (response.StatusCode == HttpStatusCode.NoContent)
            {
                result = "Error: Wrong Username Or Password";
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                // These statuses return only the bare prefix with no detail, while an unlisted
                // status appends its enum name, so a 401 gives "Error: Unauthorized".
                result = "Error: ";
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                result = "Error: ";
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                result = "Error: ";
            }
            else if (response.StatusCode == HttpStatusCode.GatewayTimeout)
            {
                result = "Error: ";
            }
            else if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                result = "Error: ";
            }
            else if (response.StatusCode == HttpStatusCode.RequestTimeout)
            {
                result = "Error: ";
            }
            else
            {
                result = "Error: " + response.StatusCode.ToString();
            }

            // Error messages are returned unchanged, so only a non-empty 200 body reaches the JSON
            // parse.
            if (result.StartsWith("Error: "))
            {
                return result;
            }

            // The body is read as a JSON string literal, so the surrounding quotes and escapes are
            // removed and "\"abc\"" yields abc; a body that is not a JSON string makes Deserialize
            // throw.
            return JsonSerializer.Deserialize<string>(result);
        }
 
    }
}
