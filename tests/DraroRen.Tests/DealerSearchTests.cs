/*
 * Drives the dealer search page: finding dealers by zip, by name and by region and district, a
 * search with no result, marking and removing a favourite, and carrying the checked dealers into
 * the filter's request. Expected names come from the server's Store through Name, so the tests
 * follow the seeded dealers rather than fixed text. Each step that changes the page ends in
 * Screen, which waits until the page is no longer busy before the next read.
 */
using System.Collections.Generic;
using System.Linq;
using DraroRen.Model;
using DraroRen.SQLLite;
using Xamarin.Forms;
using Xunit;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace DraroRen.Tests
{
    public class DealerSearchTests : AppTest
    {
        public DealerSearchTests(ServerFixture fixture) : base(fixture)
        {
        }

        static DealerSearchPage OpenDealerSearch()
        {
            FilterPage filter = LogIn("regional1", "Region#1");
            Run(() => Click(filter, "REFINE DEALER SEARCH"));
            return Screen<DealerSearchPage>();
        }

        /// <summary>
        /// Types the text into the entry and taps the SEARCH button beside it.
        /// </summary>
        static DealerSearchPage Search(DealerSearchPage page, string entryName, string text)
        {
            Run(() =>
            {
                Entry entry = page.FindByName<Entry>(entryName);
                entry.Text = text;
                // The SEARCH button is looked up among the entry's siblings, so each entry reaches
                // its own button and not one of the page's other SEARCH buttons.
                Click(Find<Button>(entry.Parent, button => button.Text == "SEARCH"));
            });
            return Screen<DealerSearchPage>();
        }

        static DealerSearchPage TapStar(DealerSearchPage page)
        {
            // The star of the first row marks or unmarks that dealer; tapping FAVORITES then lists
            // the favourites the server returns.
            Run(() => Tap(Find<Label>(Rows(page.FindByName<ListView>("dealerListView"))[0], label => label.Text == "★")));
            page = Screen<DealerSearchPage>();
            Run(() => Tap(Find<Label>(page, label => label.Text == "FAVORITES")));
            return Screen<DealerSearchPage>();
        }

        string Name(string code) => Fixture.Store.FindDealer(code).Name;

        static List<string> Dealers(DealerSearchPage page)
        {
            // A dealer row's name is read from the Text of its check box.
            return Run(() => Rows(page.FindByName<ListView>("dealerListView")).SelectMany(row => Descendants(row).OfType<CheckBox>()).Select(box => box.Text).ToList());
        }

        [Fact]
        public void DealersAreFoundByZipByNameAndByRegionAndDistrict()
        {
            DealerSearchPage page = OpenDealerSearch();

            page = Search(page, "zipEntry", "07199");
            Assert.Equal(new[] { Name("20345"), Name("20346") }, Dealers(page));

            page = Search(page, "nameEntry", "motors");
            Assert.Equal(Fixture.Store.Dealers.Where(dealer => dealer.Name.ToLower().Contains("motors")).Select(dealer => dealer.Name), Dealers(page));

            Run(() => page.FindByName<Picker>("regionPicker").SelectedIndex = 0);
            // Choosing a region loads its districts, so the wait lasts until they arrive and the
            // page is not busy.
            WaitUntil(() => page.FindByName<Picker>("districtPicker").ItemsSource != null && !page.IsBusy);
            Run(() =>
            {
                Picker districts = page.FindByName<Picker>("districtPicker");
                districts.SelectedItem = districts.ItemsSource.Cast<DistrictDO>().First(district => district.code == "D12");
                // The region and district search uses the last SEARCH button on the page.
                Click(Descendants(page).OfType<Button>().Last(button => button.Text == "SEARCH"));
            });
            page = Screen<DealerSearchPage>();
            Assert.Equal(new[] { Name("20351"), Name("20352") }, Dealers(page));
        }

        [Fact]
        public void ASearchThatFindsNoDealerSaysSo()
        {
            DealerSearchPage page = Search(OpenDealerSearch(), "zipEntry", "99999");

            WaitForAlert("No dealers found.");
            Assert.Empty(Dealers(page));
        }

        [Fact]
        public void MarkingAndRemovingAFavouriteChangesTheFavouritesTheServerReturns()
        {
            DealerSearchPage page = Search(OpenDealerSearch(), "zipEntry", "07102");

            page = TapStar(page);
            Assert.Equal(new[] { Name("20345") }, Dealers(page));

            // In the favourites list the first row is now 20345, so the second star tap removes it
            // and the list ends up empty.
            page = TapStar(page);
            Assert.Empty(Dealers(page));
        }

        [Fact]
        public void CheckedDealersAreSavedAndFollowTheUsersOwnCodeInTheSearch()
        {
            FilterPage filter = LogInWithDealer();

            Assert.Equal("20345|" + Name("20345"), SQLiteManager.SharedInstance().GetSelectedDealers());
            Assert.Equal("SEARCHING 1 DEALER", Run(() => Field<Label>(filter, "dealerCount").Text));
            // The expected value is the user's own dealer code followed by each checked one,
            // joined by !, so 20345 appears twice.
            Assert.Equal("20345!20345", Run(() => Field<GetResultRequest>(filter, "req").dlrCodes));
        }
    }
}
