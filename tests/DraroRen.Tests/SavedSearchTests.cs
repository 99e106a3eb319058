/*
 * Covers saving, listing, opening and removing saved searches, and the EDW record the server
 * receives for each search. Seed writes a saved search straight into the fixture's store, so the
 * filter page lists it after login. SaveAs types a name into the results page's favourite form and
 * clicks SAVE. LastEdwRecord waits until the user's record count passes a count taken earlier,
 * then parses the newest body as JSON, so each test must take that count before it acts. Values
 * pulls one string member from each item of a named array in that record.
 */
using System.Linq;
using System.Text.Json;
using Android.App;
using InventoryServer;
using Xamarin.Forms;
using Xunit;

namespace DraroRen.Tests
{
    public class SavedSearchTests : SearchTest
    {
        public SavedSearchTests(ServerFixture fixture) : base(fixture)
        {
        }

        void Seed(string userId, string name)
        {
            // The seeded search holds a model year, a carline and three trim codes joined by '!';
            // the blank and flag arguments are passed as they stand.
            Fixture.Store.SaveSearch(userId, new SavedSearch(name, new InventoryServer.Search("", "2025", "AVN", "AVB!AVL!AVS", "", "", "", "YNNNN")));
        }

        static void SaveAs(ResultListPage page, string name)
        {
            Run(() =>
            {
                Field<Entry>(page, "searchName").Text = name;
                Click(page, "SAVE");
            });
        }

        static JsonElement LastEdwRecord(Store store, string userId, int before)
        {
            // Records are counted per user so tests can share the store, and the count is waited
            // on because the record arrives after the search.
            WaitUntil(() => store.EdwRecords.Count(record => record.UserId == userId) > before);
            return JsonDocument.Parse(store.EdwRecords.Last(record => record.UserId == userId).Body).RootElement;
        }

        static string[] Values(JsonElement record, string list, string member)
        {
            return record.GetProperty(list).EnumerateArray().Select(item => item.GetProperty(member).GetString()).ToArray();
        }

        [Fact]
        public void SavingKeepsTheNameRulesAndTheNameThenShowsInTheSavedSearches()
        {
            Seed("dlrstaff1", "Saved Before");
            ResultListPage page = Search(LogInWithDealer(), "2025", new[] { "Avenna" });
            Run(() => Menu(page, "Favorite"));
            // The suggested name joins the year, the carline and the dot-joined trims with dashes.
            Assert.Equal("2025-AVN-AVB.AVL.AVS", Run(() => Field<Entry>(page, "searchName").Text));

            // Bad names are tried in turn on the same form: 2 characters is too short, 25 is over
            // the 24-character limit, '/' is refused, and a name this user already saved counts as
            // a duplicate.
            SaveAs(page, "ab");
            WaitForAlert("Please provide filter name of atleast 3 characters.");
            SaveAs(page, new string('a', 25));
            WaitForAlert("Please provide filter name with maxiumum 24 characters.");
            SaveAs(page, "Avenna/2025");
            WaitForAlert("Please don't include any special character such as '/'.");
            SaveAs(page, "Saved Before");
            WaitForAlert("Filter Name already available. Please provide new filter name.");

            // A valid name is saved on the server, after which the favourite menu reports the
            // search as already saved.
            SaveAs(page, "Avenna 2025");
            WaitForAlert("Search saved successfully.");
            Assert.NotNull(Fixture.Store.FindSearch("dlrstaff1", "Avenna 2025"));
            Run(() => Menu(page, "Favorite"));
            WaitForAlert("This search is already saved.");

            Run(() => Click(page, "REFINE FILTER"));
            FilterPage filter = Screen<FilterPage>();
            Assert.Contains("Avenna 2025", Run(() => RowTexts(Field<ListView>(filter, "saveSearchListView")).Select(text => text.Split('\uE0D0')[0].Trim())));
        }

        [Fact]
        public void OpeningASavedSearchShowsItsResultsAndRecordsItsValues()
        {
            Seed("regional1", "Regional AV");
            FilterPage filter = Loaded(LogInWithDealer("regional1", "Region#1"));
            // The count is taken before the tap so LastEdwRecord waits only for the record this
            // opening produces.
            int before = Fixture.Store.EdwRecords.Count(record => record.UserId == "regional1");

            // Taps the label, among all rows' descendants, whose text is the seeded name.
            Run(() => Tap(Rows(Field<ListView>(filter, "saveSearchListView")).SelectMany(Descendants).OfType<Label>().First(label => label.Text == "Regional AV")));

            ResultListPage page = Screen<ResultListPage>();
            // The VINs are sorted before comparing, so row order does not matter.
            Assert.Equal(new[] { "5LRAVB41XSA100101", "5LRAVS41XSA100138" }, Results(page).Select(result => result.vin).OrderBy(vin => vin));
            JsonElement record = LastEdwRecord(Fixture.Store, "regional1", before);
            Assert.Equal(new[] { "20345" }, Values(record, "dealerCodes", "dealerCode"));
            Assert.Equal(new[] { "AVB", "AVL", "AVS" }, Values(record, "trims", "trim"));
            // A regional user's record carries its user type and region code.
            Assert.Equal(new[] { "regional", "R1" }, new[] { record.GetProperty("userInfo").GetProperty("userType").GetString(), record.GetProperty("userInfo").GetProperty("regionCode").GetString() });
        }

        [Fact]
        public void RemovingASavedSearchTakesItOffTheListAndTheServer()
        {
            Seed("dlrstaff2", "Gone Soon");
            FilterPage filter = Loaded(LogInWithDealer("dlrstaff2", "Staff#410"));

            // Finds the row whose first label is the name, then the label with StyleId
            // removeSavedSearch inside that row.
            Run(() => Tap(Find<Label>(Rows(Field<ListView>(filter, "saveSearchListView")).First(row => Find<Label>(row, label => true).Text == "Gone Soon"), label => label.StyleId == "removeSavedSearch")));

            // Every split piece of every row is checked, not only the first.
            Assert.DoesNotContain("Gone Soon", Run(() => RowTexts(Field<ListView>(filter, "saveSearchListView"))).SelectMany(text => text.Split('\uE0D0')).Select(text => text.Trim()));
            // Removal on the server is waited for rather than asserted at once.
            WaitUntil(() => Fixture.Store.FindSearch("dlrstaff2", "Gone Soon") == null);
        }

        [Theory]
        [InlineData("dlrstaff1", "Staff#345", "dealerCode", "20345")]
        [InlineData("district11", "District#11", "districtCode", "D11")]
        public void ANewSearchSendsItsRecordToEdwAndLogsTheSearchEvents(string userName, string password, string userInfoMember, string userInfoValue)
        {
            int before = Fixture.Store.EdwRecords.Count(record => record.UserId == userName);

            Search(LogInWithDealer(userName, password), "2025", new[] { "Avenna" });

            JsonElement record = LastEdwRecord(Fixture.Store, userName, before);
            Assert.Equal(new[] { "20345" }, Values(record, "dealerCodes", "dealerCode"));
            Assert.Equal(new[] { "2025" }, Values(record, "mdlYears", "mdlYear"));
            Assert.Equal(new[] { "AVN" }, Values(record, "carlines", "carline"));
            Assert.Equal(new[] { "DEALER INVENTORY" }, Values(record, "statuses", "status"));
            // The userInfo member that holds the code depends on the user type: dealerCode for the
            // staff user and districtCode for the district user.
            Assert.Equal(userInfoValue, record.GetProperty("userInfo").GetProperty(userInfoMember).GetString());
            // The total-searches event is waited for first; the inventory_search line is then
            // matched by its prefix up to user_type.
            WaitUntil(() => ActivityHost.Log.Contains("ANALYTICS: total_inventory_searches {}"));
            Assert.Contains(ActivityHost.Log, line => line.StartsWith("ANALYTICS: inventory_search {user_id=" + userName + ", user_type="));
        }
    }
}
