/*
 * Restores the dealer selection saved in SQLite as "code|name" pairs joined by "~", then requests
 * the regions and the user's favourites at once. Every search, region change and favourite toggle
 * sends a request whose answer returns through ConnectionWasSuccessfulWithResult. That method
 * branches on the request id. Three pieces of state carry across requests: selectedDealers (code
 * to name) outlives each new result list, favoriteCodes decides each row's star colour, and
 * favoriteDealer remembers which row a pending favourite toggle belongs to. OnDoneClicked writes
 * the selection back in the same format and replaces the app's root page with FilterPage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using DraroRen.Commons;
using DraroRen.ConnectionManager;
using DraroRen.Model;
using DraroRen.SQLLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DraroRen
{
    /// <summary>
    /// Finds dealers by zip, name or region and district, lists them with a check box and a favourite mark, and saves the
    /// checked ones for FilterPage's search.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DealerSearchPage : ContentPage, IConnectionCallbacks
    {
        /// <summary>
        /// Colours of a row's favourite mark when the dealer is, or is not, in favoriteCodes.
        /// </summary>
        const string FavoriteColor = "#F9A825";
        const string NotFavoriteColor = "#D5D5D5";

        MainController mc = MainController.GetInstance();
        string userId;
        /// <summary>
        /// Replaced as a whole by each new result list; a favourite toggle only updates the
        /// existing rows in place.
        /// </summary>
        ObservableCollection<Dealer> dealers = new ObservableCollection<Dealer>();
        /// <summary>
        /// Dealer code to name. It is not cleared by a new search, so dealers checked in earlier
        /// results stay selected and are shown checked again if they reappear.
        /// </summary>
        Dictionary<string, string> selectedDealers = new Dictionary<string, string>();
        /// <summary>
        /// Filled from the favourites response, then kept current locally after each save or remove
        /// succeeds.
        /// </summary>
        HashSet<string> favoriteCodes = new HashSet<string>();
        /// <summary>
        /// The row of the last favourite tap, read when the save or remove answer arrives. A second
        /// tap before that answer replaces it.
        /// </summary>
        Dealer favoriteDealer;

        public DealerSearchPage()
        {
            InitializeComponent();
            BindingContext = this;
            userId = SQLiteManager.SharedInstance().GetUserPreferences().UserName;
            // For example "123|Alpha~456|Beta" restores {123: Alpha, 456: Beta}. A piece that does
            // not split into exactly two parts, such as a name containing "|", is skipped.
            string selectedDealer = SQLiteManager.SharedInstance().GetSelectedDealers();
            if (selectedDealer != null)
            {
                foreach (string dealer in selectedDealer.Split('~'))
                {
                    string[] dealerDetails = dealer.Split('|');
                    if (dealerDetails.Length == 2)
                    {
                        selectedDealers[dealerDetails[0]] = dealerDetails[1];
                    }
                }
            }
            // Two requests go out, and the first answer to arrive clears IsBusy.
            IsBusy = true;
            mc.CommonGetRequest(Utilities.getAllRegions(), this, Defines.GetRegionsRequestServerHit);
            mc.CommonGetRequest(Utilities.getFavoriteDealers() + Uri.EscapeDataString(userId), this, Defines.GetFavoriteDealersRequestServerHit);
        }

        void SearchDealers(string url, string title)
        {
            dealerListTitle.Text = title;
            IsBusy = true;
            mc.CommonGetRequest(url, this, Defines.GetDealersRequestServerHit);
        }

        void OnZipSearchClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(zipEntry.Text))
            {
                DisplayAlert("Alert", "Please enter a zip code.", "Ok");
                return;
            }
            // An entry of " 48084 " is trimmed, giving "?zipCode=48084" and the title "DEALERS
            // NEAR 48084".
            SearchDealers(Utilities.getDealersByZip() + "?zipCode=" + Uri.EscapeDataString(zipEntry.Text.Trim()), "DEALERS NEAR " + zipEntry.Text.Trim());
        }

        void OnNameSearchClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(nameEntry.Text))
            {
                DisplayAlert("Alert", "Please enter a dealer name.", "Ok");
                return;
            }
            SearchDealers(Utilities.getDealersByName() + "?dealerName=" + Uri.EscapeDataString(nameEntry.Text.Trim()), "DEALERS");
        }

        void OnRegionChanged(object sender, EventArgs e)
        {
            // Districts are cleared first so a district of the previous region cannot be sent with
            // the new one.
            districtPicker.ItemsSource = null;
            if (regionPicker.SelectedItem is RegionDO region)
            {
                IsBusy = true;
                mc.CommonGetRequest(Utilities.getDistrictsByRegion() + Uri.EscapeDataString(region.code), this, Defines.GetDistrictsRequestServerHit);
            }
        }

        void OnRegionSearchClicked(object sender, EventArgs e)
        {
            if (!(regionPicker.SelectedItem is RegionDO region))
            {
                DisplayAlert("Alert", "Please select a region.", "Ok");
                return;
            }
            // With no district picked, the query carries an empty "districtCd=".
            string districtCode = (districtPicker.SelectedItem as DistrictDO)?.code ?? "";
            SearchDealers(Utilities.getDealersByRegion() + "regionCd=" + Uri.EscapeDataString(region.code) + "&districtCd=" + Uri.EscapeDataString(districtCode), "DEALERS IN " + region.name.ToUpper());
        }

        void OnFavoritesTapped(object sender, EventArgs e)
        {
            dealerListTitle.Text = "FAVORITE DEALERS";
            IsBusy = true;
            mc.CommonGetRequest(Utilities.getFavoriteDealers() + Uri.EscapeDataString(userId), this, Defines.GetFavoriteDealersRequestServerHit);
        }

        void OnExpandDealersClicked(object sender, EventArgs e)
        {
            // A height above 30 counts as expanded. Collapsing sets the height to 0 and swaps in
            // an empty string, which is an empty sequence, as the items source.
            if (dealerListView.HeightRequest > 30)
            {
                dealerListView.HeightRequest = 0;
                dealerListView.ItemsSource = "";
                expandDealers.Source = "Expand";
                dealerBoxView.IsVisible = false;
            }
            else
            {
                Utilities.ExpandDealerListView(dealerListView, dealers, expandDealers, dealerBoxView);
            }
        }

        void DealerChecked(object sender, EventArgs e)
        {
            // The row's Dealer comes from the sender's binding context, and its RowCheck decides
            // whether the dealer is added to or removed from the selection.
            Dealer dealer = (sender as BindableObject).BindingContext as Dealer;
            if (dealer.RowCheck)
            {
                selectedDealers[dealer.Id] = dealer.Name;
            }
            else
            {
                selectedDealers.Remove(dealer.Id);
            }
        }

        void FavoriteTapped(object sender, EventArgs e)
        {
            favoriteDealer = (sender as BindableObject).BindingContext as Dealer;
            string query = "userId=" + Uri.EscapeDataString(userId) + "&dealerCode=" + Uri.EscapeDataString(favoriteDealer.Id);
            IsBusy = true;
            // The tap toggles the dealer's status: an existing favourite is removed, and any other
            // dealer is saved.
            if (favoriteCodes.Contains(favoriteDealer.Id))
            {
                mc.CommonGetRequest(Utilities.removeFavDealer() + query, this, Defines.RemoveFavoriteDealerRequestServerHit);
            }
            else
            {
                mc.CommonGetRequest(Utilities.markFavorite() + query, this, Defines.SaveFavoriteDealerRequestServerHit);
            }
        }

        void OnDoneClicked(object sender, EventArgs e)
        {
            if (selectedDealers.Count == 0)
            {
                DisplayAlert("Alert", "Please select dealer(s).", "Ok");
                return;
            }
            // Written in the same "code|name~code|name" form the constructor parses.
            SQLiteManager.SharedInstance().SaveSelectedDealers(string.Join("~", selectedDealers.Select(dealer => dealer.Key + "|" + dealer.Value)));
            NavigationPage nav = new NavigationPage(new FilterPage());
            nav.SetValue(NavigationPage.BarBackgroundColorProperty, Color.Black);
            nav.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            // The root page is replaced rather than pushed, so there is no back navigation to this
            // page.
            Application.Current.MainPage = nav;
        }

        public void ListviewTapped(object sender, ItemTappedEventArgs e)
        {
            if (sender is ListView lv)
            {
                // Clearing the selection stops a tapped row from staying highlighted.
                lv.SelectedItem = null;
            }
        }

        /// <summary>
        /// Deserializes each element named tag on its own, from its outer XML; with no matching
        /// element the list is empty. With XmlResolver set to null, no external resources are
        /// fetched while the document loads.
        /// </summary>
        static List<T> ParseList<T>(string xml, string tag)
        {
            var list = new List<T>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            foreach (XmlNode node in doc.GetElementsByTagName(tag))
            {
                using (TextReader reader = new StringReader(node.OuterXml))
                {
                    list.Add((T)serializer.Deserialize(reader));
                }
            }
            return list;
        }

        void ShowDealers(List<DealerDO> dealerList)
        {
            // Each row's check state comes from selectedDealers and its star colour from
            // favoriteCodes, so both survive a new search.
            dealers = new ObservableCollection<Dealer>(dealerList.Select(dealer => new Dealer
            {
                Id = dealer.code,
                Name = dealer.name,
                RowCheck = selectedDealers.ContainsKey(dealer.code),
                FavColor = favoriteCodes.Contains(dealer.code) ? FavoriteColor : NotFavoriteColor
            }));
            Utilities.ExpandDealerListView(dealerListView, dealers, expandDealers, dealerBoxView);
        }

        public void ConnectionWasSuccessfulWithResult(object result, string RequestID)
        {
            IsBusy = false;
            // The network layer stores the response body under the request id itself.
            string resultString = (string)((Dictionary<string, object>)result)[RequestID];
            try
            {
                if (RequestID.Equals(Defines.GetRegionsRequestServerHit))
                {
                    regionPicker.ItemsSource = ParseList<RegionDO>(resultString, "regionList");
                }
                else if (RequestID.Equals(Defines.GetDistrictsRequestServerHit))
                {
                    districtPicker.ItemsSource = ParseList<DistrictDO>(resultString, "districtList");
                }
                else if (RequestID.Equals(Defines.GetFavoriteDealersRequestServerHit))
                {
                    List<DealerDO> favorites = ParseList<DealerDO>(resultString, "dealerList");
                    favoriteCodes = new HashSet<string>(favorites.Select(dealer => dealer.code));
                    // The list is shown only after the favourites link set this title; otherwise
                    // only favoriteCodes changes, and it colours the stars of later searches.
                    if (dealerListTitle.Text.Equals("FAVORITE DEALERS"))
                    {
                        ShowDealers(favorites);
                    }
                }
                else if (RequestID.Equals(Defines.GetDealersRequestServerHit))
                {
                    List<DealerDO> found = ParseList<DealerDO>(resultString, "dealerList");
                    ShowDealers(found);
                    // An empty result still replaces the list before the alert is shown.
                    if (found.Count == 0)
                    {
                        DisplayAlert("Alert", "No dealers found. Please try another search.", "Ok");
                    }
                }
                else if (RequestID.Equals(Defines.SaveFavoriteDealerRequestServerHit) || RequestID.Equals(Defines.RemoveFavoriteDealerRequestServerHit))
                {
                    if (RequestID.Equals(Defines.SaveFavoriteDealerRequestServerHit))
                    {
                        favoriteCodes.Add(favoriteDealer.Id);
                    }
                    else
                    {
                        favoriteCodes.Remove(favoriteDealer.Id);
                    }
                    // Recolours the current rows in place. Setting ItemsSource to an empty string
                    // first means the re-expansion hands the list the collection afresh.
                    foreach (Dealer dealer in dealers)
                    {
                        dealer.FavColor = favoriteCodes.Contains(dealer.Id) ? FavoriteColor : NotFavoriteColor;
                    }
                    dealerListView.ItemsSource = "";
                    Utilities.ExpandDealerListView(dealerListView, dealers, expandDealers, dealerBoxView);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                DisplayAlert("Error", "Something went wrong. Please try again.", "Ok");
            }
        }

        public void ConnectionFailedWithError(object error, string RequestID)
        {
            IsBusy = false;
            // For the id "Get Dealers" this reads "Server Error in GET DEALERS. Please try again."
            DisplayAlert("Alert", "Server Error in " + RequestID.ToUpper() + ". Please try again.", "Ok");
        }
    }
}
