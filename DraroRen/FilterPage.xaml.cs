/*
 * Turns the filter page's checkbox choices into a GetResultRequest for the results page. The
 * constructor resets the request, fills the dealer codes from stored preferences, and then asks
 * the server for saved searches. Each list has a Filter collection; its check handler scans the
 * RowCheck flags, joins the checked Ids with '!' and stores the string in req. The lists form a
 * chain: model years, then models, then trims, then colors, packages and accessories. Changing a
 * higher level collapses the lower lists, replaces their collections and clears their request
 * fields, while lower handlers refuse a tick until the levels above are set. nextClicked checks
 * the string lengths before opening ResultListPage.
 */
using System;
using System.Collections.ObjectModel;
using DraroRen.Commons;
using DraroRen.ConnectionManager;
using DraroRen.Model;
using DraroRen.SQLLite;
using Plugin.InputKit.Shared.Controls;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DraroRen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        /// <summary>
        /// One collection per list. The check handlers read RowCheck from these, and
        /// MdlYearChecked, CarlineChecked and TrimChecked replace the lower-level ones with new
        /// empty collections.
        /// </summary>
        private ObservableCollection<Filter> savedSearches = new ObservableCollection<Filter>(),
            mdlYears = new ObservableCollection<Filter>(), carlines = new ObservableCollection<Filter>(),
            trims = new ObservableCollection<Filter>(), extColors = new ObservableCollection<Filter>(),
            intColors = new ObservableCollection<Filter>(), packages = new ObservableCollection<Filter>(),
            accessories = new ObservableCollection<Filter>(), statuses = new ObservableCollection<Filter>();

        /// <summary>
        /// The request being built. Each field holds '!'-joined Ids, and the field's length is what
        /// the handlers and nextClicked test to decide whether a level is chosen.
        /// </summary>
        private GetResultRequest req;

        private MainController mc = MainController.GetInstance();
        /// <summary>
        /// Stays empty until populateDealerInRequest reads the stored user name. The saved searches
        /// URL appends it, so that call must come before the request in the constructor.
        /// </summary>
        private string userId = "";

        public FilterPage()
        {
            InitializeComponent();
            Title = "FILTER";
            BindingContext = this;
            // An empty string is an empty sequence of characters, so each list starts with no rows
            // until a real source is assigned.
            saveSearchListView.ItemsSource = "";
            mdlYearsListView.ItemsSource = "";
            carlinesListView.ItemsSource = "";
            trimListView.ItemsSource = "";
            extColorsListView.ItemsSource = "";
            intColorsListView.ItemsSource = "";
            accessoryListView.ItemsSource = "";
            packageListView.ItemsSource = "";
            statusListView.ItemsSource = "";

            // The request must exist before both populate calls, because both write into it.
            req = new GetResultRequest();
            populateLastFilterValues();
            populateDealerInRequest();
            IsBusy = true;
            // The page passes itself as the callback target, and the request id tells the reply
            // apart from the page's other server calls.
            mc.CommonGetRequest(Utilities.getSavedSearches() + userId, this, Defines.GetSavedSearchesRequestServerHit);
        }

        private void populateDealerInRequest()
        {
            // The stored login preferences supply the user name and the user type saved at login.
            LoginModel loginModel = SQLiteManager.SharedInstance().GetUserPreferences();
            userId = loginModel.UserName;
            UserType userType = loginModel.UserType;
            // A real dealer code starts the list; otherwise five spaces fill that slot. Later
            // codes are appended after it, e.g. dlrCd "12345" plus a selected dealer "67890" gives
            // "12345!67890".
            req.dlrCodes = (userType != null && userType.dlrCd != null && !userType.dlrCd.Equals("NA"))
                ? userType.dlrCd
                : "     ";
            // The stored selection is a '~'-separated list of entries whose first '|' field is the
            // dealer code.
            string selectedDealer = SQLiteManager.SharedInstance().GetSelectedDealers();
            // A string of four characters or fewer is treated as no selection and leaves the count
            // label unchanged.
            if (selectedDealer != null && selectedDealer.Length > 4)
            {
                int dealerCnt = 0;
                foreach (string dealer in selectedDealer.Split('~'))
                {
                    // Entries shorter than five characters or without '|' are skipped and not
                    // counted. For example, "A~11111|Main~22222|North" appends "!11111!22222" and
                    // counts 2.
                    if (dealer.Length > 4 && dealer.Contains("|"))
                    {
                        string[] dealerDetails = dealer.Split('|');
                        req.dlrCodes += "!" + dealerDetails[0];
                        dealerCnt += 1;
                    }
                }

                // Plural unless exactly one: a count of 1 gives "SEARCHING 1 DEALER", while 0 or 3
                // give "DEALERS".
                dealerCount.Text = "SEARCHING " + dealerCnt.ToString() + " DEALER" + (dealerCnt == 1 ? "" : "S");
            }

            // Fires when the codes are null or shorter than six characters, which is the case for
            // the five-space prefix alone.
            if (req.dlrCodes == null || req.dlrCodes.Length < 6)
            {
                DisplayAlert("Alert", "No Dealer(s) selected. Please click on Refine Dealer Search and select dealer(s).", "Ok");
            }
        }

        private void populateLastFilterValues()
        {
            // Every list starts unselected. "YNNNN" sets only the first of the five flags that
            // StatusChecked writes, the dealer flag.
            req.mdlyears = "";
            req.carlines = "";
            req.trims = "";
            req.extcolors = "";
            req.intcolors = "";
            req.packages = "";
            req.statuses = "YNNNN";
        }

        public void ListviewTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            ListView lv = sender as ListView;
            // Clearing the selection keeps the tapped row from staying highlighted; the check
            // state lives in the row's checkbox, not in the selection.
            if (lv != null) lv.SelectedItem = null;
        }

        private void refineDealerClicked(object sender, EventArgs e)
        {
            // Replaces the whole app root with a new navigation stack, so this page is dropped
            // rather than pushed under the dealer page.
            NavigationPage nav = new NavigationPage(new DealerSearchPage());
            nav.SetValue(NavigationPage.BarBackgroundColorProperty, Color.Black);
            nav.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            Application.Current.MainPage = nav;
        }

        private void nextClicked(object sender, EventArgs e)
        {
            String temp = req.dlrCodes + "," + req.mdlyears + "," + req.carlines + "," + req.trims + "," +
                          req.extcolors + "," + req.intcolors + "," + req.packages + "," + req.statuses;
            System.Console.WriteLine("selected values: " + temp);
            // Each level counts as chosen by length alone: more than 6 dealer-code characters,
            // more than 3 for model years, more than 2 for models, and any trim text.
            if (req.dlrCodes.Length > 6 && req.mdlyears.Length > 3 && req.carlines.Length > 2 && req.trims.Length > 0)
            {
                Navigation.PushAsync(new ResultListPage("", req));
            }
            else
            {
                // The first failing level in chain order picks the single message shown.
                if (req.dlrCodes.Length < 7)
                {
                    DisplayAlert("Alert", "Please refine dealer search.", "Ok");
                }
                else if (req.mdlyears.Length < 4)
                {
                    DisplayAlert("Alert", "Please select model year(s), model(s) and trim(s).", "Ok");
                }
                else if (req.carlines.Length < 3)
                {
                    DisplayAlert("Alert", "Please select model(s) and trim(s).", "Ok");
                }
                else if (req.trims.Length < 2)
                {
                    DisplayAlert("Alert", "Please select trim(s).", "Ok");
                }
            }
        }

        private void OpenSavedSearch(object sender, System.EventArgs e)
        {
            // The tapped Label's BindingContext is the saved search's Filter. Its Name goes to
            // ResultListPage together with the current request.
            Filter item = (sender as Label).BindingContext as Filter;
            Navigation.PushAsync(new ResultListPage(item.Name, req));
        }

        private void RemoveSavedSearch(object sender, System.EventArgs e)
        {
            Filter item = (sender as Label).BindingContext as Filter;
            saveSearchListView.ItemsSource = "";
            savedSearches.Remove(item);
            if (savedSearches.Count > 0)
            {
                // filterNames is rebuilt by plain concatenation of the remaining names, with no
                // separator.
                filterNames = "";
                Utilities.ExpandListView(saveSearchListView, savedSearches, expandSavedSearchesButton, savedSearchBoxView);
                foreach (Filter savedSearch in savedSearches)
                {
                    filterNames += savedSearch.Name;
                }
            }
            else
            {
                Utilities.CollapseListView(saveSearchListView, expandSavedSearchesButton, savedSearchBoxView);
            }

            // The server removal is requested after the local removal, so the row is already gone
            // whatever the call returns.
            mc.RemoveSavedSearch(userId, item.Name, this, Defines.RemoveSearchRequestServerHit);
        }

        private void MdlYearChecked(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            SetBoxBackgroundColor(cb);
            String selectedMdlYrs = "";
            foreach (Filter mdlYear in mdlYears)
            {
                // Color mirrors RowCheck as a color name on every row, checked or not.
                mdlYear.Color = mdlYear.RowCheck ? "Black" : "White";
                if (mdlYear.RowCheck)
                {
                    // Each checked Id gets a trailing '!', so 2019 and 2020 give "2019!2020!".
                    selectedMdlYrs += mdlYear.Id + "!";
                }
            }

            // The trailing '!' is removed only when the string is longer than three characters, so
            // "2019!2020!" becomes "2019!2020".
            if (selectedMdlYrs.Length > 3)
            {
                selectedMdlYrs = selectedMdlYrs.Substring(0, selectedMdlYrs.Length - 1);
            }

            // A new model year affects everything below it. The lower lists collapse, and their
            // collections and request fields are reset, so earlier models or trims are not carried
            // over.
            Utilities.CollapseListView(trimListView, expandTrimButton, trimBoxView);
            Utilities.CollapseListView(extColorsListView, expandExteriorColorButton, extColorBoxView);
            Utilities.CollapseListView(intColorsListView, expandInteriorColorButton, intColorBoxView);
            Utilities.CollapseListView(packageListView, expandPackageButton, packageBoxView);
            Utilities.CollapseListView(accessoryListView, expandAccessoriesButton, accessoryBoxView);
            Utilities.CollapseListView(carlinesListView, expandModelButton, modelBoxView);

            // These are new instances rather than cleared ones, so nothing still bound to the old
            // collections is changed by this.
            carlines = new ObservableCollection<Filter>();
            trims = new ObservableCollection<Filter>();
            extColors = new ObservableCollection<Filter>();
            intColors = new ObservableCollection<Filter>();
            packages = new ObservableCollection<Filter>();
            accessories = new ObservableCollection<Filter>();
            req.mdlyears = selectedMdlYrs;
            req.carlines = "";
            req.trims = "";
            req.extcolors = "";
            req.intcolors = "";
            req.packages = "";
        }

        private void CarlineChecked(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // A model year string under four characters counts as unset. The tick is undone, and
            // the handler stops before changing any state.
            if (req.mdlyears.Length < 4)
            {
                cb.IsChecked = false;
                DisplayAlert("Alert", "Please select model year(s).", "Ok");
                return;
            }

            SetBoxBackgroundColor(cb);
            String selectedCarlines = "";
            foreach (Filter carline in carlines)
            {
                carline.Color = carline.RowCheck ? "Black" : "White";
                if (carline.RowCheck)
                {
                    selectedCarlines += carline.Id + "!";
                }
            }

            // The threshold here is two characters, so "A1!" becomes "A1".
            if (selectedCarlines.Length > 2)
            {
                selectedCarlines = selectedCarlines.Substring(0, selectedCarlines.Length - 1);
            }

            // Models don't affect model years, so only the lists below models are reset; the model
            // list keeps its rows.
            Utilities.CollapseListView(trimListView, expandTrimButton, trimBoxView);
            Utilities.CollapseListView(extColorsListView, expandExteriorColorButton, extColorBoxView);
            Utilities.CollapseListView(intColorsListView, expandInteriorColorButton, intColorBoxView);
            Utilities.CollapseListView(packageListView, expandPackageButton, packageBoxView);
            Utilities.CollapseListView(accessoryListView, expandAccessoriesButton, accessoryBoxView);
            trims = new ObservableCollection<Filter>();
            extColors = new ObservableCollection<Filter>();
            intColors = new ObservableCollection<Filter>();
            packages = new ObservableCollection<Filter>();
            accessories = new ObservableCollection<Filter>();
            req.carlines = selectedCarlines;
            req.trims = "";
            req.extcolors = "";
            req.intcolors = "";
            req.packages = "";
        }

        private void TrimChecked(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // Trims need both higher levels set, by the same length tests nextClicked uses.
            if (req.mdlyears.Length < 4 || req.carlines.Length < 3)
            {
                cb.IsChecked = false;
                DisplayAlert("Alert", "Please select model year(s) and model(s).", "Ok");
                return;
            }

            // This runs before the scan, so any check changes it makes show up in the RowCheck
            // flags read below.
            SelectAllChecked(cb, trimListView, trims);
            String selectedTrims = "";
            foreach (Filter trim in trims)
            {
                // The ALL row is never sent as an Id, and its color is not updated here.
                if (!trim.Id.Equals("ALL"))
                {
                    trim.Color = trim.RowCheck ? "Black" : "White";
                    // Wrapping both sides in '!' matches whole Ids only, so duplicate rows send an
                    // Id once. For example, with "T10!" already collected, "!T10!" does not
                    // contain "!T1!", so T1 is still added.
                    if (trim.RowCheck && !("!" + selectedTrims).Contains("!" + trim.Id + "!"))
                    {
                        selectedTrims += trim.Id + "!";
                    }
                }
            }

            // Any non-empty result ends in '!', which is removed, so "T1!T2!" becomes "T1!T2".
            if (selectedTrims.Length > 1)
            {
                selectedTrims = selectedTrims.Substring(0, selectedTrims.Length - 1);
            }

            // A trim change resets only colors, packages and accessories.
            Utilities.CollapseListView(extColorsListView, expandExteriorColorButton, extColorBoxView);
            Utilities.CollapseListView(intColorsListView, expandInteriorColorButton, intColorBoxView);
            Utilities.CollapseListView(packageListView, expandPackageButton, packageBoxView);
            Utilities.CollapseListView(accessoryListView, expandAccessoriesButton, accessoryBoxView);
            extColors = new ObservableCollection<Filter>();
            intColors = new ObservableCollection<Filter>();
            packages = new ObservableCollection<Filter>();
            accessories = new ObservableCollection<Filter>();
            req.trims = selectedTrims;
            req.extcolors = "";
            req.intcolors = "";
            req.packages = "";
        }

        private void ExtColorChecked(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // The color, package and accessory lists also need a trim string of at least two
            // characters.
            if (req.mdlyears.Length < 4 || req.carlines.Length < 3 || req.trims.Length < 2)
            {
                cb.IsChecked = false;
                DisplayAlert("Alert", "Please select model year(s), model(s) and trim(s).", "Ok");
                return;
            }

            SelectAllChecked(cb, extColorsListView, extColors);
            String selectedExtColors = "";
            foreach (Filter extColor in extColors)
            {
                if (!extColor.Id.Equals("ALL"))
                {
                    extColor.Color = extColor.RowCheck ? "Black" : "White";
                    if (extColor.RowCheck)
                    {
                        selectedExtColors += extColor.Id + "!";
                    }
                }
            }

            if (selectedExtColors.Length > 1)
            {
                selectedExtColors = selectedExtColors.Substring(0, selectedExtColors.Length - 1);
            }

            // Exterior colors change no other list; only this field is replaced.
            req.extcolors = selectedExtColors;
        }

        private void IntColorChecked(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (req.mdlyears.Length < 4 || req.carlines.Length < 3 || req.trims.Length < 2)
            {
                cb.IsChecked = false;
                DisplayAlert("Alert", "Please select model year(s), model(s) and trim(s).", "Ok");
                return;
            }

            SelectAllChecked(cb, intColorsListView, intColors);
            String selectedIntColors = "";
            foreach (Filter intColor in intColors)
            {
                if (!intColor.Id.Equals("ALL"))
                {
                    intColor.Color = intColor.RowCheck ? "Black" : "White";
                    if (intColor.RowCheck)
                    {
                        selectedIntColors += intColor.Id + "!";
                    }
                }
            }

            if (selectedIntColors.Length > 1)
            {
                selectedIntColors = selectedIntColors.Substring(0, selectedIntColors.Length - 1);
            }

            // Interior colors likewise replace only their own field.
            req.intcolors = selectedIntColors;
        }

        private void PackageChecked(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (req.mdlyears.Length < 4 || req.carlines.Length < 3 || req.trims.Length < 2)
            {
                cb.IsChecked = false;
                DisplayAlert("Alert", "Please select model year(s), model(s) and trim(s).", "Ok");
                return;
            }

            SelectAllChecked(cb, packageListView, packages);
            String selectedPackages = "";
            foreach (Filter package in packages)
            {
                if (!package.Id.Equals("ALL"))
                {
                    package.Color = package.RowCheck ? "Black" : "White";
                    if (package.RowCheck)
                    {
                        selectedPackages += package.Id + "!";
                    }
                }
            }

            // Packages and accessories share req.packages, so ticking a package rebuilds the
            // string from both lists, packages first and then accessories.
            foreach (Filter accessory in accessories)
            {
                if (!accessory.Id.Equals("ALL"))
                {
                    accessory.Color = accessory.RowCheck ? "Black" : "White";
                    if (accessory.RowCheck)
                    {
                        selectedPackages += accessory.Id + "!";
                    }
                }
            }

            if (selectedPackages.Length > 1)
            {
                selectedPackages = selectedPackages.Substring(0, selectedPackages.Length - 1);
            }

            // Both this handler and AccessoriesChecked build the same combined value, so whichever
            // runs last leaves a string covering both lists.
            req.packages = selectedPackages;
        }

        private void AccessoriesChecked(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (req.mdlyears.Length < 4 || req.carlines.Length < 3 || req.trims.Length < 2)
            {
                cb.IsChecked = false;
                DisplayAlert("Alert", "Please select model year(s), model(s) and trim(s).", "Ok");
                return;
            }

            // Only the accessories list goes through SelectAllChecked here, but the result again
            // joins packages and then accessories.
            SelectAllChecked(cb, accessoryListView, accessories);
            String selectedAccessories = "";
            foreach (Filter package in packages)
            {
                if (!package.Id.Equals("ALL"))
                {
                    package.Color = package.RowCheck ? "Black" : "White";
                    if (package.RowCheck)
                    {
                        selectedAccessories += package.Id + "!";
                    }
                }
            }

            foreach (Filter accessory in accessories)
            {
                if (!accessory.Id.Equals("ALL"))
                {
                    accessory.Color = accessory.RowCheck ? "Black" : "White";
                    if (accessory.RowCheck)
                    {
                        selectedAccessories += accessory.Id + "!";
                    }
                }
            }

            if (selectedAccessories.Length > 1)
            {
                selectedAccessories = selectedAccessories.Substring(0, selectedAccessories.Length - 1);
            }

            req.packages = selectedAccessories;
        }

        private void StatusChecked(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            SetBoxBackgroundColor(cb);
            // All five flags default to 'N'. A status that matches no keyword, or has no row,
            // leaves its flag at 'N'.
            char dSts = 'N', pSts = 'N', tSts = 'N', fSts = 'N', exSts = 'N';
            foreach (Filter status in statuses)
            {
                status.Color = status.RowCheck ? "Black" : "White";
                // Ids are matched by substring in this order, so an Id containing both "DEALER"
                // and "PORT" sets only dSts.
                if (status.Id.Contains("DEALER"))
                {
                    dSts = status.RowCheck ? 'Y' : 'N';
                }
                else if (status.Id.Contains("PORT"))
                {
                    pSts = status.RowCheck ? 'Y' : 'N';
                }
                else if (status.Id.Contains("TRANSIT"))
                {
                    tSts = status.RowCheck ? 'Y' : 'N';
                }
                else if (status.Id.Contains("FACTORY"))
                {
                    fSts = status.RowCheck ? 'Y' : 'N';
                }
                else if (status.Id.Contains("CATEGORY"))
                {
                    exSts = status.RowCheck ? 'Y' : 'N';
                }
            }

            // The order is fixed as dealer, port, transit, factory, category, so ticking only the
            // transit row gives "NNYNN".
            String statusFlags = new String(new char[] {dSts, pSts, tSts, fSts, exSts});
            req.statuses = statusFlags;
        }

        /// <summary>
        /// The box is black when checked and white when not, matching the color names the handlers
        /// give the rows.
        /// </summary>
        private void SetBoxBackgroundColor(CheckBox checkBox)
        {
            if (checkBox.IsChecked)
            {
                checkBox.BoxBackgroundColor = Color.Black;
            }
            else
            {
                checkBox.BoxBackgroundColor = Color.White;
            }
        }
    }
}
