/*
 * Runs searches through the filter page with the SearchTest helpers and checks the result list. It
 * covers the vehicle count, prices, status colours and ETA flags, the no-result view, rows dropped
 * for a missing field, both refine buttons, the filter page's alerts for incomplete choices, and
 * the four sort orders. The theory's staff and manager rows show that invoice visibility depends
 * on the logged-in user type. Most checks read the bound Result items from the list's ItemsSource.
 * The status colour is the exception: it is read from a rendered row label.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using DraroRen.Commons;
using DraroRen.SQLLite;
using Xamarin.Forms;
using Xunit;
using RadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace DraroRen.Tests
{
    public class ResultTests : SearchTest
    {
        public ResultTests(ServerFixture fixture) : base(fixture)
        {
        }

        [Theory]
        [InlineData("dlrstaff1", "Staff#345", false)]
        [InlineData("dlrmgr1", "Manager#345", true)]
        public void SubmitListsTheMatchingVehiclesWithPriceStatusAndInvoiceByUserType(string userName, string password, bool invoiceShown)
        {
            ResultListPage page = Search(LogInWithDealer(userName, password), "2025", new[] { "Avenna" });

            Assert.Equal("2 VEHICLES FOUND", Run(() => Field<Label>(page, "vehicleCount").Text));
            // The vehicle is found by VIN, so the check does not depend on row order.
            Model.Result first = Results(page).First(result => result.vin == "5LRAVB41XSA100101");
            // msrp carries a "$ " prefix while invoice stays a bare number.
            Assert.Equal(new[] { "$ 26190", "LORVITRA Avenna", "24685" }, new[] { first.msrp, first.carlineName, first.invoice });
            Assert.Equal(invoiceShown, first.showInv);
            Cell row = Run(() => Rows(Field<ListView>(page, "listView"))[0]);
            // The label whose text is the status must use Color.FromHex of the same Defines
            // constant that the model's color holds.
            Assert.Equal(Color.FromHex(Defines.GreenColor), Run(() => Find<Label>(row, label => label.Text == "Dealer Inventory").TextColor));
        }

        [Fact]
        public void StatusColoursAndEtaFollowTheStatus()
        {
            // SearchAllStatuses picks three models and toggles four status rows, so the list below
            // holds each of the statuses looked up.
            Model.Result[] results = Results(SearchAllStatuses(LogInWithDealer()));

            // First throws when a status is absent, which fails the test at that lookup.
            Model.Result Status(string status) => results.First(result => result.status == status);
            Assert.Equal(Defines.GreenColor, Status("Port - Released").color);
            Assert.Equal(Defines.RedColor, Status("En Route").color);
            Assert.Equal(Defines.YellowColor, Status("At Port").color);
            // Of these three statuses, only Port - Released shows an ETA.
            Assert.Equal(new[] { true, false, false }, new[] { Status("Port - Released").showETA, Status("Dealer - Arrived").showETA, Status("Dealer Inventory").showETA });
        }

        [Fact]
        public void NoVehicleFoundShowsTheNoResultViewAndItsRefineButtons()
        {
            // The earlier model year combined with the extra status toggles finds nothing, which
            // brings up the no-result view.
            ResultListPage page = Search(LogInWithDealer(), "2024", new[] { "Avenna" }, "DEALER INVENTORY", "PORT");

            // The result layout is hidden and the no-result layout is shown.
            Assert.Equal(new[] { false, true }, Run(() => new[] { Field<StackLayout>(page, "resultSL").IsVisible, Field<StackLayout>(page, "NoResultSL").IsVisible }));
            Run(() => Click(Field<Button>(page, "refineFilterButton")));
            Screen<FilterPage>();
            // After refining, no ResultListPage may remain in the filter page's navigation stack.
            Assert.Empty(Run(() => Screen<FilterPage>().Navigation.NavigationStack.OfType<ResultListPage>()));
        }

        [Fact]
        public void AVehicleThatLacksAFieldIsLeftOutOfTheList()
        {
            // The search starts out empty, so the list afterwards holds only what the injected
            // reply gives.
            ResultListPage page = Search(LogInWithDealer(), "2024", new[] { "Avenna" }, "DEALER INVENTORY", "PORT");
            // The {1} slot carries the status element; the second vehicle gets an empty string
            // there and so has no status.
            const string Row = "<vehicles><vin>{0}</vin><dlrcode>20345</dlrcode>{1}<eta>0001-01-01</eta><msrp>26190</msrp><dayinstock>3</dayinstock></vehicles>";
            string xml = "<response>" + string.Format(Row, "5LRAVB41XSA100101", "<status>Dealer Inventory</status>") + string.Format(Row, "5LRAVB41XSA100102", "") + "</response>";

            // Calls the page's server callback directly with the XML under the result-list key, so
            // no request is made.
            Run(() => page.ConnectionWasSuccessfulWithResult(new Dictionary<string, object> { [Defines.GetResultListRequestServerHit] = xml }, Defines.GetResultListRequestServerHit));

            // Only the complete vehicle is listed. A missing element drops just that row, whereas
            // a blank dayinstock in ResultParsingTests fails the whole list.
            Assert.Equal(new[] { "5LRAVB41XSA100101" }, Results(page).Select(result => result.vin));
        }

        [Fact]
        public void RefineDealerSearchFromTheResultsOpensTheDealerSearch()
        {
            ResultListPage page = Search(LogInWithDealer(), "2024", new[] { "Avenna" }, "DEALER INVENTORY", "PORT");

            Run(() => Click(Field<Button>(page, "refineButton")));

            Screen<DealerSearchPage>();
        }

        [Fact]
        public void TooLittleChosenGetsTheFiltersAlerts()
        {
            // With the saved dealers cleared, the regional user has no dealer chosen, which brings
            // the dealer-search alert.
            SQLiteManager.SharedInstance().SaveSelectedDealers("");
            FilterPage page = Loaded(LogIn("regional1", "Region#1"));
            Run(() => Click(page, "SUBMIT"));
            WaitForAlert("Please refine dealer search.");

            // Restarts the activity so the second case can log in as the dealer user.
            ActivityHost.Start<DraroRen.Droid.MainActivity>();
            page = Loaded(LogInWithDealer());
            // Only a year is chosen, with no model or trim, so SUBMIT asks for models and trims.
            Choose(page, "mdlYearsListView", "2025");
            Run(() => Click(page, "SUBMIT"));
            WaitForAlert("Please select model(s) and trim(s).");
            Assert.IsType<FilterPage>(ActivityHost.CurrentPage);
        }

        [Fact]
        public void TheFourSortsOrderTheResults()
        {
            // Beside the five-digit prices, one of six digits.
            InventoryServer.Vehicle costly = Fixture.Store.Catalog.Vehicles.First(vehicle => vehicle.Vin == "5LRCRX41XSA100397") with { Vin = "5LRCRX41XSA100999", Base = 98700 };
            // The copy gets its own VIN and a base of 98700. It is removed in finally as soon as
            // the search returns, so the shared catalog is restored even if the search throws, and
            // the results already on the page keep it.
            Fixture.Store.Catalog.Vehicles.Add(costly);
            ResultListPage page;
            try
            {
                page = SearchAllStatuses(LogInWithDealer());
            }
            finally
            {
                Fixture.Store.Catalog.Vehicles.Remove(costly);
            }

            // Each index is the position of a sort radio button: as the switch asserts, 0 is price
            // ascending, 1 price descending, 2 days in stock descending and 3 days ascending.
            foreach (int order in new[] { 0, 1, 2, 3 })
            {
                Run(() =>
                {
                    Menu(page, "Sort");
                    Tap(Descendants(Field<View>(page, "sortRadio")).OfType<RadioButton>().ElementAt(order));
                    Click(page, "SORT");
                });
                Model.Result[] results = Results(page);
                // Substring(2) removes the "$ " prefix so prices compare as numbers; for example
                // "$ 26190" becomes 26190.
                int[] prices = results.Select(result => int.Parse(result.msrp.Substring(2))).ToArray();
                int[] days = results.Select(result => result.dayinstock).ToArray();
                switch (order)
                {
                    case 0: Assert.Equal(prices.OrderBy(price => price), prices); break;
                    case 1: Assert.Equal(prices.OrderByDescending(price => price), prices); break;
                    case 2: Assert.Equal(days.OrderByDescending(day => day), days); break;
                    case 3: Assert.Equal(days.OrderBy(day => day), days); break;
                }
            }
        }
    }
}
