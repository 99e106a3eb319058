/*
 * Loads a vehicle search result list and records the search. The constructor picks the request
 * from the arguments: a saved filter by name, or the criteria in req; if neither applies, it
 * alerts and goes back. Server replies arrive through IConnectionCallbacks, and
 * ConnectionWasSuccessfulWithResult routes them by request ID. The result XML becomes Result rows
 * and then an EDW search record is sent. For a saved filter, the record is built only after the
 * filter's values are fetched. The EDW reply then triggers analytics. The sort and save popups
 * work on the shared results collection and req, and IsBusy drives the loading overlay.
 */
using System;
using DraroRen.Model;
using System.Collections.ObjectModel;
using System.Xml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Xml.Serialization;
using System.IO;
using DraroRen.Commons;
using Plugin.InputKit.Shared.Controls;
using System.Linq;
using System.Collections.Generic;
using DraroRen.SQLLite;
using DraroRen.ConnectionManager;


namespace DraroRen
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultListPage : ContentPage, IConnectionCallbacks
    {
        /// <summary>
        /// Rows bound to listView; SortResults replaces this with a new sorted collection rather
        /// than reordering it in place.
        /// </summary>
        ObservableCollection<Result> results = new ObservableCollection<Result>();
        /// <summary>
        /// Search criteria. Most fields are '!'-separated lists for the convert methods below, and
        /// statuses is read as five Y/N flags.
        /// </summary>
        GetResultRequest req;
        String userId = "";
        UserType userType;
        string filterName = "";
        MainController mc = MainController.GetInstance();
        /// <summary>
        /// True when the page was opened from a saved filter or after a save succeeds. It blocks
        /// the save popup and selects which EDW path the result reply takes.
        /// </summary>
        bool isFilterSaved;

        public ResultListPage(String filterName, GetResultRequest req)
        {
            InitializeComponent();
            this.Title = "RESULTS";
            // The "IsBusy" bindings in the layout resolve against this object, so setting the
            // page's IsBusy shows or hides the loading overlay.
            this.BindingContext = this; //to bind textview to codebehind
            this.req = req;
            // An empty string enumerates no items, so the list stays empty until populateResults
            // assigns results.
            listView.ItemsSource = "";
            // The stored user supplies the id sent with every request and the user type that
            // controls inventory visibility and the user info sent with the EDW record.
            LoginModel loginModel = SQLiteManager.SharedInstance().GetUserPreferences();
            userId = loginModel.UserName;
            userType = loginModel.UserType;

            // Only logged; the requests below do not use this string.
            string value = req.dlrCodes + "," + req.mdlyears + "," + req.carlines + "," + req.trims + "," + req.extcolors + "," + req.intcolors + "," + req.packages + "," + req.statuses + "," + userType.userType + "," + userType.manager;
            System.Console.WriteLine("selected values: " + value);
            // A name of at least three characters selects the saved-filter path, the same minimum
            // SaveSearch enforces, so "abc" qualifies and "ab" falls through to the criteria
            // checks.
            if (filterName != null && filterName.Length > 2)
            {
                this.filterName = filterName;
                IsBusy = true;
                isFilterSaved = true;
                mc.PopulateSavedFilterResult(userId, filterName, req.dlrCodes, this, Defines.GetSavedFilterResultServerHit);
            }
            else if (req.dlrCodes.Length > 6 && req.mdlyears.Length > 3 && req.carlines.Length > 2 && req.trims.Length > 0) //dlrcodes,mdlyears,carline,trim
            {
                // Reached only when each required criteria string passes its minimum length. For
                // example, an mdlyears of four characters passes, while one of three does not.
                IsBusy = true;
                mc.PopulateResultList(req, this, Defines.GetResultListRequestServerHit);
            }
            else
            {
                // The page is not yet on the navigation stack while its constructor runs, so the
                // alert and the pop are queued.
                Device.BeginInvokeOnMainThread(() => //once this page is pushed
                {
                    DisplayAlert("Alert", "The filter values is not populated correctly. Please reselect filters.", "Ok");
                    Navigation.PopAsync();
                });
            }

        }

        /// <summary>
        /// Reads the row from SelectedItem rather than e.Item. A row opens its detail page only if
        /// vin is longer than 4 characters and dlrcode longer than 3; otherwise a
        /// sticker-unavailable alert is shown.
        /// </summary>
        public void ListviewTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            var lv = sender as ListView;
            if (lv != null)
            {
                Result result = lv.SelectedItem as Result;
                if (result != null && result.vin.Length > 4 && result.dlrcode.Length > 3)
                {
                    Navigation.PushAsync(new ResultDetailPage(result));
                }
                else
                {
                    DisplayAlert("Alert", "Sticker Unavailable.", "Ok");
                }
                // Clearing the selection removes the highlight when returning from the detail
                // page.
                lv.SelectedItem = null; //deselect row after detail window is opened.
            }
        }


        /*
         Get values from Result XML and assign it to result object and populate results.
         */
        void populateResults(string xml)
        {
            // With no resolver, parsing fetches no external DTDs or entities.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // Each "vehicles" element anywhere under the root becomes one Result. It is reloaded
            // as its own document so that XmlSerializer reads it as a root element mapped to
            // Result.
            foreach (XmlNode vehicle in doc.DocumentElement.GetElementsByTagName("vehicles"))
            {
                XmlDocument vehicleDoc = new XmlDocument();
                vehicleDoc.LoadXml(vehicle.OuterXml);
                XmlElement rootNode = vehicleDoc.DocumentElement;
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Result));
                Result result;
                using (TextReader reader = new StringReader(rootNode.OuterXml))
                {
                    result = (Result)xmlSerializer.Deserialize(reader);
                    try
                    {
                        result.showInv = true;
                        result.showETA = true;
                        // Inventory is hidden only for a "dealer" user whose manager flag is "0";
                        // every other user type keeps it.
                        if (userType.userType.Equals("dealer") && userType.manager.Equals("0")) //dealer ur and manager will be able to view factory cost.
                        {
                            result.showInv = false;
                        }
                        // The ETA is hidden when it is shorter than 2 characters, equals
                        // "0001-01-01", or the status contains "Arrived".
                        if (result.eta.Length < 2 || result.eta.Equals("0001-01-01") || result.status.Contains("Arrived"))
                        {
                            result.showETA = false;
                        }
                        // The checks are case-sensitive substring tests. Because && binds tighter
                        // than ||, this is green for any "Dealer" status, or for "Port" together
                        // with "Released" or with "complete". The red test runs only after this,
                        // so "Port Released" is green and "In Plant" is red. A status matching
                        // neither test, such as "Port Hold", is yellow.
                        if (result.status.Contains("Dealer") || (result.status.Contains("Port") && result.status.Contains("Released") || result.status.Contains("Port") && result.status.Contains("complete")))
                        {
                            result.color = Defines.GreenColor;
                            result.wsAvailable = true; 
                        }
                        else if (result.status.Contains("En") || result.status.Contains("Water") || result.status.Contains("Plant"))
                        {
                            result.color = Defines.RedColor;
                            result.wsAvailable = false; 
                        }
                        else
                        {
                            result.color = Defines.YellowColor;
                            result.wsAvailable = false; 
                        }

                        // Only image values longer than 10 characters get the prefix; a null,
                        // empty or short value uses the default image.
                        if (result.image != null && result.image.Length > 10)
                        {
                            result.image = Utilities.getImagePrefix() + result.image;
                        }
                        else
                        {
                            result.image = Defines.GetDefaultImagePath; //to get default image url
                        }
                        // A null msrp converts to 0. A value above 1 is truncated, so "31295.60"
                        // becomes "$ 31295", while 0 or 1 becomes "NA". SortResults depends on
                        // this label shape.
                        double msrp = Convert.ToDouble(result.msrp);
                        if (msrp > 1)
                        {
                            result.msrp = "$ " + ((int)msrp).ToString();
                        }
                        else
                        {
                            result.msrp = "NA";
                        }

                        // The literal is prefixed unless the upper-cased name already contains it,
                        // so a name with the literal in lower case is left as is. A null name is
                        // skipped.
                        if (result.carlineName != null && !result.carlineName.ToUpper().Contains("LORVITRA"))
                        {
                            result.carlineName = "LORVITRA " + result.carlineName;
                        }
                        // A null invoice, or one of fewer than 2 characters, is shown as "NA".
                        if (result.invoice == null || result.invoice.Length < 2)
                        {
                            result.invoice = "NA";

                        }
                    }
                    catch (System.Exception e)
                    {
                        //exception while retreiving data
                        continue; //the vehicle lacks a field: it is left out of the list
                    }
                }
                // Reached only when post-processing completes. Results are appended, so rows from
                // earlier calls would stay in the collection.
                results.Add(result);
            }
            if (results.Count > 0)
            {
                // The label reads "1 VEHICLE FOUND" for one row and, for example, "3 VEHICLES
                // FOUND" for three.
                vehicleCount.Text = results.Count.ToString() + " VEHICLE" + (results.Count == 1 ? "" : "S") + " FOUND";
                listView.ItemsSource = results;
            }
            else
            {
                // With no rows, including when every vehicle was dropped above, the list is
                // swapped for the no-results panel.
                resultSL.IsVisible = false;
                NoResultSL.IsVisible = true;
            }
        }


        /// <summary>
        /// Only the two result-list requests alert and return to the previous page; failures of
        /// other requests just clear IsBusy. The error is expected as a dictionary holding a
        /// message under KeyConnectionResponseMessage.
        /// </summary>
        public void ConnectionFailedWithError(object error, string RequestID)
        {
            IsBusy = false;

            if (RequestID.Equals(Defines.GetResultListRequestServerHit) || RequestID.Equals(Defines.GetSavedFilterResultServerHit))
            {
                String errorMessage = (string)((Dictionary<string, object>)error)[Defines.KeyConnectionResponseMessage];
                System.Console.Out.WriteLine("Result Screen Error: \r {0}", errorMessage);
                DisplayAlert("Search Alert", "Something went wrong. Please try again.", "OK");
                Navigation.PopAsync();
            }

        }



        /// <summary>
        /// Requests chain as follows. A result list leads to an EDW record: for a saved filter,
        /// GetSearchEDW first and then SaveSearchEDW; otherwise SaveSearchEDW directly from req.
        /// The SaveSearchEDW reply then triggers analytics capture. A SaveSearch reply only marks
        /// the filter as saved.
        /// </summary>
        public void ConnectionWasSuccessfulWithResult(object result, string RequestID)
        {

            if (RequestID.Equals(Defines.GetResultListRequestServerHit) || RequestID.Equals(Defines.GetSavedFilterResultServerHit))
            {
                // The payload is stored in the reply dictionary under a key equal to the request
                // ID.
                String resultData = (string)((Dictionary<string, object>)result)[RequestID];
                try
                {
                    populateResults(resultData);
                    if(isFilterSaved)
                    {
                        mc.PopulateSavedFilterValues(userId, filterName, this, Defines.GetSearchEDWRequestServerHit);
                    }else{
                        EDWRequest edw = CreateAndSendEDWObj();
                        mc.SaveSearchToEDW(edw, userId, this, Defines.SaveSearchEDWRequestServerHit);
                    }


                }
                catch (Exception e) { resultSL.IsVisible = false; NoResultSL.IsVisible = true; } //Problem while parsing result xml
                IsBusy = false;
            }
            else if (RequestID.Equals(Defines.SaveSearchRequestServerHit))
            {
                // Static flag read by FilterPage; the existing comment explains it.
                FilterPage.isNewFilterSaved = true; //since new filter has got saved, refresh filter list.
                // After this, the Favorite toolbar item reports the search as already saved
                // instead of opening the popup.
                isFilterSaved = true;
                IsBusy = false;
                DisplayAlert("Alert", "Search saved successfully.", "Ok");
            }
            else if (RequestID.Equals(Defines.GetSearchEDWRequestServerHit))
            {
                String resultData = (string)((Dictionary<string, object>)result)[RequestID];
                try
                {
                    // The saved filter's values come back as XML and are turned into the EDW
                    // record here.
                    EDWRequest edw = populateRequest(resultData);
                    mc.SaveSearchToEDW(edw,userId, this, Defines.SaveSearchEDWRequestServerHit);
                }
                catch (Exception e) { } //Problem while parsing result xml
            }
            else if (RequestID.Equals(Defines.SaveSearchEDWRequestServerHit))
            {

                // A region code of "NA" is reported as "Others"; any other code is passed through.
                String regcode = (userType.rgnCd.Equals("NA")) ? "Others" : userType.rgnCd;
                // The analytics capture uses the original req criteria, not the saved filter's
                // XML.
                mc.CaptureSearchAnalytics(req,userId,userType.userType,regcode);
            }
        }

        void SortResults(object sender, EventArgs e)
        {
            sortOverlay.IsVisible = false;
            // The list is detached while a new ordering is built; the rebind at the end attaches
            // whichever collection results then holds.
            listView.ItemsSource = "";

            try
            {
                // The index follows the option order in the layout: 0 price low to high, 1 price
                // high to low, 2 oldest, 3 newest. Because length sorts first, "NA" (2 characters)
                // precedes "$ 9999" (6), which precedes "$ 31295" (7). Labels of equal length then
                // compare as strings, so "$ 29990" sorts before "$ 31295".
                switch (sortRadio.SelectedIndex)
                {
                    //msrp is a label ("$ 31295" or "NA"), so the longer label is the larger price
                    case 0: //price
                        results = new ObservableCollection<Result>(results.OrderBy(x => x.msrp.Length).ThenBy(x => x.msrp).ToList<Result>());
                        break;
                    case 1: //price
                        results = new ObservableCollection<Result>(results.OrderByDescending(x => x.msrp.Length).ThenByDescending(x => x.msrp).ToList<Result>());
                        break;
                    // "Newest" sorts dayinstock ascending and "Oldest" (index 2) descending. An
                    // index outside 0 to 3 matches no case and leaves the order unchanged.
                    case 3: //days in stock
                        results = new ObservableCollection<Result>(results.OrderBy(x => x.dayinstock).ToList<Result>());
                        break;
                    case 2: //days in stock
                        results = new ObservableCollection<Result>(results.OrderByDescending(x => x.dayinstock).ToList<Result>());
                        break;
                }
            }
            catch (System.Exception ex)
            {
            }
            // If ordering threw, results was never reassigned, so the previous order is rebound.
            listView.ItemsSource = results;
        }

        void ShowSortPopup(object sender, EventArgs e)
        {
            // Sorting is refused only for an empty list; otherwise the sort popup opens and the
            // save popup is hidden, so at most one shows.
            if (results != null && results.Count == 0)
            {
                DisplayAlert("Alert", "No Results Available.", "OK");
            }
            else
            {
                sortOverlay.IsVisible = true;
                saveOverlay.IsVisible = false;
            }
        }

        /// <summary>
        /// Accepts names of 3 to 24 characters that are not in FilterPage.filterNames. Only ASCII
        /// letters and digits, '.', '_', '-' and space are allowed, and the first other character
        /// is named in the alert. A default name longer than 24 characters must be shortened by the
        /// user.
        /// </summary>
        void SaveSearch(object sender, EventArgs e)
        {

            if (searchName.Text.Length < 3)
            {
                DisplayAlert("Alert", "Please provide filter name of atleast 3 characters.", "Ok");
            }
            else if (searchName.Text.Length > 24)
            {
                DisplayAlert("Alert", "Please provide filter name with maxiumum 24 characters.", "Ok");
            }
            else if (FilterPage.filterNames.Contains(searchName.Text))
            {
                DisplayAlert("Alert", "Filter Name already available. Please provide new filter name.", "Ok");
                // Only a duplicate name clears the entry; the other rejections keep the text for
                // editing.
                searchName.Text = "";
            }
            else
            {
                foreach (char ch in searchName.Text)
                {
                    if (!(ch >= '0' && ch <= '9') && !(ch >= 'A' && ch <= 'Z') && !(ch >= 'a' && ch <= 'z') && ch != '.' && ch != '_' && ch != '-' && ch != ' ')
                    {
                        DisplayAlert("Alert", "Please don't include any special character such as '"+ch+"'.", "Ok");
                        return;
                    }
                }

                // The request carries the user id, the name and every criteria field of req except
                // dlrCodes.
                SaveFilterRequest request = new SaveFilterRequest
                {
                    userid = userId,
                    name = searchName.Text,
                    mdlyears = req.mdlyears,
                    carlines = req.carlines,
                    trims = req.trims,
                    extcolors = req.extcolors,
                    intcolors = req.intcolors,
                    packages = req.packages,
                    statuses = req.statuses

                };

                // IsBusy is cleared by the SaveSearchRequestServerHit branch of the success
                // callback, or by the failure callback.
                saveOverlay.IsVisible = false;
                IsBusy = true;
                MainController.GetInstance().SaveSearch(request, this, Defines.SaveSearchRequestServerHit);
            }
        }

        /// <summary>
        /// Proposes a default name of the form mdlyears-carlines-trims with each '!' turned into
        /// '.'. This keeps multi-value selections within the characters SaveSearch accepts; for
        /// example, "A!B" becomes "A.B".
        /// </summary>
        void ShowSavePopup(object sender, EventArgs e)
        {
            if (isFilterSaved)
            {
                DisplayAlert("Alert", "This search is already saved.", "Ok");
            }
            else
            {
                saveOverlay.IsVisible = true;
                sortOverlay.IsVisible = false;
                var name = req.mdlyears + "-" + req.carlines + "-" + req.trims;
                searchName.Text = name.Replace("!", ".");
            }
        }

        /// <summary>
        /// Shared by both popups, so it hides both.
        /// </summary>
        void OnCancelButtonClicked(object sender, EventArgs e)
        {
            saveOverlay.IsVisible = false;
            sortOverlay.IsVisible = false;
        }

        void RefineFilterClicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }



       /// <summary>
       /// Replacing MainPage with a new NavigationPage rooted at DealerSearchPage discards the
       /// whole current navigation stack instead of popping back.
       /// </summary>
       void refineDealerClicked(object sender, EventArgs e)
       {
           NavigationPage newMain = new NavigationPage(new DealerSearchPage());
           newMain.SetValue(NavigationPage.BarBackgroundColorProperty, Color.Black);
           newMain.SetValue(NavigationPage.BarTextColorProperty, Xamarin.Forms.Color.White);
           Application.Current.MainPage = newMain;
       }

        /// <summary>
        /// Builds the EDW record from the saved filter's XML, using the first element of each
        /// criteria tag. A missing tag leaves that field unset. Dealer codes and user info still
        /// come from req and the stored user.
        /// </summary>
        EDWRequest populateRequest(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlElement rootNode = doc.DocumentElement;
            EDWRequest EDWreq = new EDWRequest();
            // Guarantees a non-null req for the dlrCodes read below.
            if(req == null){
               req = new GetResultRequest();
            }
            EDWreq.userId = userId;
            EDWreq.userInfo = GetUserInfo();
            EDWreq.dealerCodes = convertDealersToList(req.dlrCodes);
            // UTC time in ISO 8601 form with milliseconds and a literal 'Z' suffix.
            EDWreq.searchTime = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
            var mdlyears = rootNode.GetElementsByTagName("mdlyears");
            if (mdlyears != null && mdlyears.Count > 0)
            {
                EDWreq.mdlYears = convertMdlYrToList(mdlyears[0].InnerText);

            }
            var carlines = rootNode.GetElementsByTagName("carlines");
            if (carlines != null && carlines.Count > 0)
            {
               EDWreq.carlines = convertCarlineToList(carlines[0].InnerText);
            }

            var trims = rootNode.GetElementsByTagName("trims");
            if (trims != null && trims.Count > 0)
            {
                EDWreq.trims = convertTrimsToList(trims[0].InnerText);
            }

            var extcolors = rootNode.GetElementsByTagName("extcolors");
            if (extcolors != null && extcolors.Count > 0)
            {
                EDWreq.extColors = convertExtColorToList(extcolors[0].InnerText);
            }

            var intcolors = rootNode.GetElementsByTagName("intcolors");
            if (intcolors != null && intcolors.Count > 0)
            {
                EDWreq.intColors = convertIntColorToList(intcolors[0].InnerText);
            }

            var packages = rootNode.GetElementsByTagName("packages");
            if (packages != null && packages.Count > 0)
            {
                EDWreq.options = convertOptionToList(packages[0].InnerText);
            }

            var statuses = rootNode.GetElementsByTagName("statuses");
            if (statuses != null && statuses.Count > 0)
            {
                EDWreq.statuses = convertStatusToList(statuses[0].InnerText);

            }
            return EDWreq;
        }

        /// <summary>
        /// Builds the EDW record from req alone; the caller sends it.
        /// </summary>
        EDWRequest CreateAndSendEDWObj()
        {
            EDWRequest EDWReq = new EDWRequest
            {
                userId = userId,
                userInfo = GetUserInfo(),
                dealerCodes = convertDealersToList(req.dlrCodes),
                mdlYears = convertMdlYrToList(req.mdlyears),
                carlines = convertCarlineToList(req.carlines),
                trims = convertTrimsToList(req.trims),
                extColors = convertExtColorToList(req.extcolors),
                intColors = convertIntColorToList(req.intcolors),
                options = convertOptionToList(req.packages),
                statuses = convertStatusToList(req.statuses),
                searchTime = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'")
            };

            return EDWReq;
        }

        /// <summary>
        /// Every convert method except the dealer and status ones follows these rules. Text with
        /// '!' yields one item per segment, empty segments included, so "A!!B" gives "A", "", "B".
        /// Text without '!' gives one item only if it is longer than 1 character. An empty or
        /// one-character string gives an empty list.
        /// </summary>
        List<MdlYearsReq> convertMdlYrToList(string parameter)
        {
            List<MdlYearsReq> returnList = new List<MdlYearsReq>();
            if (parameter.Contains("!"))
            {
                string[] parameterList = parameter.Split('!');
                if (parameterList.Length > 0)
                {
                    foreach (string val in parameterList)
                    {
                        MdlYearsReq item = new MdlYearsReq
                        {
                            mdlYear = val
                        };
                        returnList.Add(item);
                    }
                }
            }
            else if (parameter.Length > 1)
            {
                MdlYearsReq item = new MdlYearsReq
                {
                    mdlYear = parameter
                };
                returnList.Add(item);
            }
            return returnList;
        }

        /// <summary>
        /// Same splitting rules as convertMdlYrToList.
        /// </summary>
        List<CarlinesReq> convertCarlineToList(string parameter)
        {
            List<CarlinesReq> returnList = new List<CarlinesReq>();
            if (parameter.Contains("!"))
            {
                string[] parameterList = parameter.Split('!');
                if (parameterList.Length > 0)
                {
                    foreach (string val in parameterList)
                    {
                        CarlinesReq item = new CarlinesReq
                        {
                            carline = val
                        };
                        returnList.Add(item);
                    }
                }
            }
            else if (parameter.Length > 1)
            {
                CarlinesReq item = new CarlinesReq
                {
                    carline = parameter
                };
                returnList.Add(item);
            }
            return returnList;
        }

        /// <summary>
        /// Same splitting rules as convertMdlYrToList.
        /// </summary>
        List<TrimsReq> convertTrimsToList(string parameter)
        {
            List<TrimsReq> returnList = new List<TrimsReq>();
            if (parameter.Contains("!"))
            {
                string[] parameterList = parameter.Split('!');
                if (parameterList.Length > 0)
                {
                    foreach (string val in parameterList)
                    {
                        TrimsReq item = new TrimsReq
                        {
                            trim = val
                        };
                        returnList.Add(item);
                    }
                }
            }
            else if (parameter.Length > 1)
            {
                TrimsReq item = new TrimsReq
                {
                    trim = parameter
                };
                returnList.Add(item);
            }
            return returnList;
        }


        /// <summary>
        /// Same splitting rules as convertMdlYrToList.
        /// </summary>
        List<ExtColorsReq> convertExtColorToList(string parameter)
        {
            List<ExtColorsReq> returnList = new List<ExtColorsReq>();
            if (parameter.Contains("!"))
            {
                string[] parameterList = parameter.Split('!');
                if (parameterList.Length > 0)
                {
                    foreach (string val in parameterList)
                    {
                        ExtColorsReq item = new ExtColorsReq
                        {
                            extColor = val
                        };
                        returnList.Add(item);
                    }
                }
            }
            else if (parameter.Length > 1)
            {
                ExtColorsReq item = new ExtColorsReq
                {
                    extColor = parameter
                };
                returnList.Add(item);
            }

            return returnList;
        }



        /// <summary>
        /// Same splitting rules as convertMdlYrToList.
        /// </summary>
        List<IntColorsReq> convertIntColorToList(string parameter)
        {
            List<IntColorsReq> returnList = new List<IntColorsReq>();
            if (parameter.Contains("!"))
            {
                string[] parameterList = parameter.Split('!');
                if (parameterList.Length > 0)
                {
                    foreach (string val in parameterList)
                    {
                        IntColorsReq item = new IntColorsReq
                        {
                            intColor = val
                        };
                        returnList.Add(item);
                    }
                }
            }
            else if (parameter.Length > 1)
            {
                IntColorsReq item = new IntColorsReq
                {
                    intColor = parameter
                };
                returnList.Add(item);
            }
            return returnList;
        }

        /// <summary>
        /// Same splitting rules as convertMdlYrToList.
        /// </summary>
        List<OptionsReq> convertOptionToList(string parameter)
        {
            List<OptionsReq> returnList = new List<OptionsReq>();
            if (parameter.Contains("!"))
            {
                string[] parameterList = parameter.Split('!');
                if (parameterList.Length > 0)
                {
                    foreach (string val in parameterList)
                    {
                        OptionsReq item = new OptionsReq
                        {
                            option = val
                        };
                        returnList.Add(item);
                    }
                }
            }
            else if (parameter.Length > 1)
            {
                OptionsReq item = new OptionsReq
                {
                    option = parameter
                };
                returnList.Add(item);
            }
            return returnList;
        }


        /// <summary>
        /// Unlike the other converters, the first '!' segment is always dropped, and text without
        /// '!' yields an empty list. For example, "X!D1!D2" gives D1 and D2, and "D1" alone gives
        /// nothing.
        /// </summary>
        List<DealerReq> convertDealersToList(string parameter)
        {
            List<DealerReq> returnList = new List<DealerReq>();
            if (parameter.Contains("!"))
            {
                string[] parameterList = parameter.Split('!');
                if (parameterList.Length > 1)
                {
                    for (int i = 0; i < parameterList.Length; i++)
                    {
                        if (i != 0)
                        {
                            DealerReq item = new DealerReq
                            {
                                dealerCode = parameterList[i]
                            };
                            returnList.Add(item);
                        }
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// userType and locationCode are always copied when a user type is known. Dealers add
        /// dealerCode, regional users add regionCode, and district users add region and district
        /// codes. Any other type sends only the first two fields, and a missing user type yields an
        /// empty UserInfo.
        /// </summary>
        UserInfo GetUserInfo()
        {
            UserInfo userInfo = new UserInfo();
            if (userType != null && userType.userType != null)
            {
                userInfo.userType = userType.userType; //Lorvitra HQ,regional,dealer
                userInfo.locationCode = userType.dlrCd;
                if (userInfo.userType.Equals("dealer")) //for dealers, send dealercode.
                {
                    userInfo.dealerCode = userType.dlrCd;
                }
                else if (userInfo.userType.Equals("regional")) //for regional, send region code.
                {
                    userInfo.regionCode = userType.rgnCd;
                }
                else if (userInfo.userType.Equals("district")) //for district, send region and district codes.
                {
                    userInfo.regionCode = userType.rgnCd;
                    userInfo.districtCode = userType.distCd;
                }
            }
            return userInfo;
        }

        /// <summary>
        /// Only a string of exactly 5 characters is read; any other length yields an empty list.
        /// Each 'Y' at positions 0 to 4 adds its fixed label in that order, so "YNYNN" gives DEALER
        /// INVENTORY and TRANSIT.
        /// </summary>
        List<StatusesReq> convertStatusToList(string parameter)
        {

            List<StatusesReq> returnList = new List<StatusesReq>();
            char[] vals = parameter.ToCharArray();
            if (vals.Length == 5)
            {
                if (vals[0] == 'Y')
                {
                    StatusesReq item = new StatusesReq
                    {
                       status = "DEALER INVENTORY"
                    };
                    returnList.Add(item);
                }

                if (vals[1] == 'Y')
                {
                    StatusesReq item = new StatusesReq
                    {
                        status = "PORT"
                    };
                    returnList.Add(item);
                }
                if (vals[2] == 'Y')
                {
                    StatusesReq item = new StatusesReq
                    {
                        status = "TRANSIT"
                    };
                    returnList.Add(item);
                }
                if (vals[3] == 'Y')
                {
                    StatusesReq item = new StatusesReq
                    {
                        status = "FACTORY"
                    };
                    returnList.Add(item);
                }
                if (vals[4] == 'Y')
                {
                    StatusesReq item = new StatusesReq
                    {
                        status = "CATEGORY 5"
                    };
                    returnList.Add(item);
                }

            }

            return returnList;
        }
    }
}
