/*
 * Tests of the data store obtained from DependencyService, run against the servers Harness starts.
 * Each added organisation must come back from GetItemsAsync with identical serialized fields, and
 * a broken organisation URL must make AddItemAsync return false. Login through MockDataStore needs
 * both a matching stored account and a trial grant recorded in the server Store.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BelmeMex.Model;
using BelmeMex.Services;
using Xamarin.Forms;
using Xunit;
using static BelmeMex.Tests.Harness;

namespace BelmeMex.Tests
{
    public class DataStoreTests
    {
        [Fact]
        public async Task AddedOrganisationsOfTheAccountAreListedOnceWithAllFieldsAndAnErrorIsNoSuccess()
        {
            Start();
            var store = DependencyService.Get<IDataStore<NewItemPage>>();
            var added = new[]
            {
                new NewItemPage { OrgName = "Hall", email = "user@mail.example", pwd = "<password>", issueFlag = "1", reuseFlag = "0", key_desc = "front" },
                new NewItemPage { OrgName = "Depot", email = "user@mail.example", pwd = "<password>", issueFlag = "0", reuseFlag = "1", key_desc = "back" },
            };
            foreach (var organisation in added)
                Assert.True(await store.AddItemAsync(organisation));

            // Comparing JSON text checks every serialized field at once, so a field dropped or
            // altered on the round trip makes Contains fail.
            var listed = (await store.GetItemsAsync()).Select(item => JsonSerializer.Serialize(item)).ToList();
            foreach (var organisation in added)
                Assert.Contains(JsonSerializer.Serialize(organisation), listed);
            // A second listing must return the same count, so reading items does not add
            // duplicates.
            Assert.Equal(listed.Count, (await store.GetItemsAsync()).Count());

            string orgUrl = Utilities.OrgUrl;
            // Appending "/missing" to the organisation URL makes the request miss; the finally
            // block restores the URL so later tests reach the working endpoint.
            Environment.SetEnvironmentVariable("BELMEMEX_ORG_URL", orgUrl + "/missing");
            try
            {
                Assert.False(await store.AddItemAsync(added[0]));
            }
            finally
            {
                Environment.SetEnvironmentVariable("BELMEMEX_ORG_URL", orgUrl);
            }
        }

        [Fact]
        public async Task LoginNeedsAStoredAccountAndAGrantedTrial()
        {
            Start();
            var store = (MockDataStore)DependencyService.Get<IDataStore<NewItemPage>>();
            await store.AddItemAsync(new NewItemPage { OrgName = "Trial", email = "trial@mail.example", pwd = "t1", issueFlag = "1", reuseFlag = "1", key_desc = "" });

            Assert.False(await store.AddLoginItemAsync(new NewLoginPage { email = "trial@mail.example", pwd = "wrong" }));
            // Correct credentials still fail here because Store.TrialGranted has no entry yet for
            // this email; the next line grants it.
            Assert.False(await store.AddLoginItemAsync(new NewLoginPage { email = "trial@mail.example", pwd = "t1" }));
            Store.TrialGranted["trial@mail.example"] = true;
            Assert.True(await store.AddLoginItemAsync(new NewLoginPage { email = "trial@mail.example", pwd = "t1" }));
        }
    }
}
