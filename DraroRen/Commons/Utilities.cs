/*
 * Maps a stored environment setting (TEST, QA or PROD) to the service URLs and analytics event
 * names the app uses, and also holds small helpers for connectivity, SQLite user data and list
 * sizing. Every environment-dependent getter calls getEnvironmentValue, which reads the value from
 * the SQLiteManager singleton on each call and falls back to PROD. Nothing is cached, so a value
 * stored through saveEnvironment affects the next call that reads it. Many endpoint getters append
 * a path to the base returned by getURLPathAcToEnv. The list helpers size a ListView from its item
 * count and switch its companion ImageButton and BoxView along with it.
 */
using System;
using System.Net;
using DraroRen.Model;
using DraroRen.SQLLite;
using Xamarin.Forms;

namespace DraroRen.Commons
{
    class Utilities
    {
        /// <summary>
        /// Probes connectivity with a synchronous HTTP read of a fixed URL. If the request
        /// succeeds, it returns true; any exception, such as a WebException from a DNS failure or
        /// timeout, returns false. The calling thread blocks until the request finishes or fails,
        /// so a call made on the UI thread stalls the UI for that long.
        /// </summary>
        public static bool CheckInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                using (var stream = client.OpenRead("http://clients3.google.com/generate_204"))
                {
                    // The response body is never read, and leaving the using blocks disposes the
                    // stream and the client.
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the stored environment name, or PROD when nothing is stored or the stored string
        /// is shorter than two characters; for example, null, "" and "Q" all become "PROD". Any
        /// other string, including an unknown one such as "DEV", is returned unchanged, and the URL
        /// switches below give an empty string for it.
        /// </summary>
        public static string getEnvironmentValue()
        {
            string environment = SQLiteManager.SharedInstance().GetEnvironment();
            //default is prod
            if (null == environment || environment.Length < 2)
            {
                environment = "PROD";
            }
            return environment;
        }

        /// <summary>
        /// The five event-name getters share one rule: they return the PROD name only when
        /// getEnvironmentValue returns exactly "PROD", compared case-sensitively, and otherwise the
        /// test name. TEST, QA, "prod" and unknown values therefore all report under the same test
        /// names, which for this getter is plain "login".
        /// </summary>
        public static string getFirebaseLoginEventName()
        {
            string eventName = "login";
            if (getEnvironmentValue().Equals("PROD"))
            {
                eventName = "mist_app_login";
            }
            return eventName;
        }

        public static string getFirebaseSearchEventName()
        {
            string eventName = "qa_inventory_search";
            if (getEnvironmentValue().Equals("PROD"))
            {
                eventName = "inventory_search";
            }
            return eventName;
        }

        public static string getTotalInventorySearchesName()
        {
            string eventName = "qa_total_inventory_searches";
            if (getEnvironmentValue().Equals("PROD"))
            {
                eventName = "total_inventory_searches";
            }
            return eventName;
        }

        public static string getFirebaseShareEventName()
        {
            string eventName = "qa_window_sticker_share";
            if (getEnvironmentValue().Equals("PROD"))
            {
                eventName = "window_sticker_shared";
            }
            return eventName;
        }

        public static string getFirebasePrintEventName()
        {
            string eventName = "qa_window_sticker_print";
            if (getEnvironmentValue().Equals("PROD"))
            {
                eventName = "window_sticker_printed";
            }
            return eventName;
        }

        /// <summary>
        /// A value that matches no case keeps the empty initial string, so an unrecognised
        /// environment yields "" instead of a URL. TEST and QA share one login URL.
        /// </summary>
        public static string getLoginURLAccordingToEnvironment()
        {
            string environment = getEnvironmentValue();
            String loginURL = "";
            switch (environment)
            {
                case "TEST":
                    loginURL = "https://portaltest.example/pkmslogin.form";
                    break;
                case "QA":
                    loginURL = "https://portaltest.example/pkmslogin.form";
                    break;
                case "PROD":
                    loginURL = "https://portal.example/pkmslogin.form";
                    break;
            }
            return loginURL;
        }

        /// <summary>
        /// Uses the same switch pattern as the login URL, but here each environment has its own
        /// path segment.
        /// </summary>
        public static string getHeaderURLAccordingToEnvironment()
        {
            string environment = getEnvironmentValue();
            String headerUrl = "";
            switch (environment)
            {
                case "TEST":
                    headerUrl = "https://portaltest.example/m371/InventoryTracker/callapi.jsp";
                    break;
                case "QA":
                    headerUrl = "https://portaltest.example/m271/InventoryTracker/callapi.jsp";
                    break;
                case "PROD":
                    headerUrl = "https://portal.example/m171/InventoryTracker/callapi.jsp";
                    break;
            }
            return headerUrl;
        }

        public static string getForgotPasswordUrl()
        {
            string environment = getEnvironmentValue();
            String forgotPassword = "";
            switch (environment)
            {
                case "TEST":
                    forgotPassword = "https://portaltest.example/m371/PasswordResetAdmin/home.do";
                    break;
                case "QA":
                    forgotPassword = "https://portaltest.example/m271/PasswordResetAdmin/home.do";
                    break;
                case "PROD":
                    forgotPassword = "https://portal.example/m171/PasswordResetAdmin/home.do";
                    break;
            }
            return forgotPassword;
        }

        /// <summary>
        /// The URL is chosen by platform, not by environment, and the iOS store link is also the
        /// default for any other platform value.
        /// </summary>
        public static string getStoreUrl()
        {
            var storeUrl = "https://apps.apple.com/us/app/inventory-search/id0000000000";
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    storeUrl = "https://play.google.com/store/apps/details?id=com.example.inventory";
                    break;
                case Device.iOS:
                    storeUrl = "https://apps.apple.com/us/app/inventory-search/id0000000000";
                    break;
            }
            return storeUrl;            
        }

        /// <summary>
        /// Base URL for the REST API, which the endpoint getters below build on. Because it ends in
        /// a slash, they can append a bare name. An unrecognised environment gives "", so the
        /// composed endpoints become relative fragments such as "getRegions".
        /// </summary>
        public static string getURLPathAcToEnv()
        {
            string environment = getEnvironmentValue();
            String apiURL = "";
            switch (environment)
            {
                case "TEST":
                    apiURL = "https://portaltest.example/m371/InventoryTracker/api/";
                    break;
                case "QA":
                    apiURL = "https://portaltest.example/m271/InventoryTracker/api/";
                    break;
                case "PROD":
                    apiURL = "https://portal.example/m171/InventoryTracker/api/";
                    break;
            }
            return apiURL;
        }

        /// <summary>
        /// Endpoints ending in "=" need the caller to append one value, such as the user id here.
        /// Those ending in "?" need the caller to append a query string, and those with neither are
        /// complete as returned.
        /// </summary>
        public static string getCorporateCheckURLAccordingToEnvironment()
        {
            return getURLPathAcToEnv() + "getUserType?userId=";
        }

        /// <summary>
        /// These webservice URLs use different QA and PROD path segments from getURLPathAcToEnv, so
        /// they cannot be built from that base and are written out in full.
        /// </summary>
        public static string windowSticker()
        {
            string environment = getEnvironmentValue();
            String windowStickerURL = "";
            switch (environment)
            {
                case "TEST":
                    windowStickerURL = "https://portaltest.example/m371/webservices/mx/windowSticker";
                    break;
                case "QA":
                    windowStickerURL = "https://portaltest.example/m276/webservices/mx/windowSticker";
                    break;
                case "PROD":
                    windowStickerURL = "https://portal.example/m176/webservices/mx/windowSticker";
                    break;
            }
            return windowStickerURL;
        }

        public static string getDealersByZip()
        {
            string environment = getEnvironmentValue();
            String dealersByZip = "";
            switch (environment)
            {
                case "TEST":
                    dealersByZip = "https://portaltest.example/m371/webservices/mx/dealerLocateByZip";
                    break;
                case "QA":
                    dealersByZip = "https://portaltest.example/m276/webservices/mx/dealerLocateByZip";
                    break;
                case "PROD":
                    dealersByZip = "https://portal.example/m176/webservices/mx/dealerLocateByZip";
                    break;
            }
            return dealersByZip;
        }
        
        public static string getDealersByName()
        {
            string environment = getEnvironmentValue();
            String dealersByName = "";
            switch (environment)
            {
                case "TEST":
                    dealersByName = "https://portaltest.example/m371/webservices/mx/dealerLocateByName";
                    break;
                case "QA":
                    dealersByName = "https://portaltest.example/m276/webservices/mx/dealerLocateByName";
                    break;
                case "PROD":
                    dealersByName = "https://portal.example/m176/webservices/mx/dealerLocateByName";
                    break;
            }
            return dealersByName;
        }

        /// <summary>
        /// The prefix ends in a slash, so a relative asset path can be appended directly. It uses
        /// the same segments as the webservice URLs above.
        /// </summary>
        public static string getImagePrefix()
        {
            string environment = getEnvironmentValue();
            String image = "";
            switch (environment)
            {
                case "TEST":
                    image = "https://portaltest.example/m371/AssetWeb/";
                    break;
                case "QA":
                    image = "https://portaltest.example/m276/AssetWeb/";
                    break;
                case "PROD":
                    image = "https://portal.example/m176/AssetWeb/";
                    break;
            }
            return image;
        }

        public static string getDealersByRegion()
        {
            return getURLPathAcToEnv() + "dealerLocateByRegion?";
        }

        public static string markFavorite()
        {
            return getURLPathAcToEnv() + "markFavorite?";
        }

        public static string removeFavDealer()
        {
            return getURLPathAcToEnv() + "removeFavDealer?";
        }

        public static string getFavoriteDealers()
        {
            return getURLPathAcToEnv() + "getFavoriteDealers?userId=";
        }

        public static string getAllRegions()
        {
            return getURLPathAcToEnv() + "getRegions";
        }

        public static string getDistrictsByRegion()
        {
            return getURLPathAcToEnv() + "getDistricts?regionCd=";
        }

        public static string getAllModelYears()
        {
            return getURLPathAcToEnv() + "getAllModelYears";
        }

        public static string getAllCarlines()
        {
            return getURLPathAcToEnv() + "getAllCarlines?mdlYrs=";
        }

        public static string getAllTrims()
        {
            return getURLPathAcToEnv() + "getAllTrims?";
        }

        public static string getAllExtColors()
        {
            return getURLPathAcToEnv() + "getAllExtColors?";
        }

        public static string getAllIntColors()
        {
            return getURLPathAcToEnv() + "getAllIntColors?";
        }

        public static string getAllAccessories()
        {
            return getURLPathAcToEnv() + "getAllAccessories?";
        }

        public static string getAllPackages()
        {
            return getURLPathAcToEnv() + "getAllPackages?";
        }

        public static string getAllStatus()
        {
            return getURLPathAcToEnv() + "getAllStatus?";
        }

        public static string getResults()
        {
            return getURLPathAcToEnv() + "getResults";
        }

        public static string getResultsFromSavedFilter()
        {
            return getURLPathAcToEnv() + "getSavedFilterResult?";
        }

        public static string saveSearch()
        {
            return getURLPathAcToEnv() + "saveSearch";
        }

        public static string getSavedSearches()
        {
            return getURLPathAcToEnv() + "getSavedSearches?userId=";
        }

        public static string deleteSaveSearch()
        {
            return getURLPathAcToEnv() + "deleteSavedSearch?";
        }

        public static string getSearchValues()
        {
            return getURLPathAcToEnv() + "getSearchValues?";
        }

        public static string sendToEDW()
        {
            return getURLPathAcToEnv() + "sendToEDW?userId=";
        }

        public static string getLatestVersion()
        {
            return getURLPathAcToEnv() + "getLatestVersion";
        }

        /// <summary>
        /// Stores the value that getEnvironmentValue reads back. Because no getter caches, later
        /// URL and event-name calls use whatever GetEnvironment then returns.
        /// </summary>
        public static void saveEnvironment(String environmentValue)
        {
            SQLiteManager.SharedInstance().SaveEnvironment(environmentValue);
        }

        public static void deleteAllDataFromSQlite()
        {
            SQLiteManager.SharedInstance().DeleteUserPreferences();
        }

        /// <summary>
        /// Returns an uncapped height for a fully expanded list: count times a per-platform row
        /// height of 42, or 45 on Android. For example, 10 dealers on Android give 450, and zero
        /// items give 0.
        /// </summary>
        public static int getHeightOfListView(int count)
        {
            var cellHeight = 42;
            if (Device.RuntimePlatform == Device.Android)
            {
                cellHeight = 45;
            }
            return (count * cellHeight);
        }
        /// <summary>
        /// Works like getHeightOfListView but with a cap. Below six items the height is count times
        /// 40 (44 on Android); at six or more it is a fixed 240. For example, 3 items on Android
        /// give 132. Six items on iOS give 240 either way, while 6 on Android would be 264 but are
        /// held at 240.
        /// </summary>
        public static int getHeightOfFilterList(int count)
        {
            var cellHeight = 40;
            if (Device.RuntimePlatform == Device.Android)
            {
                cellHeight = 44;
            }
            var listHeight = 240;
            if (count < 6)
            {
                listHeight = (count * cellHeight);
            }
            return listHeight;
        }

    /// <summary>
    /// Does not delete a row. It hands SaveUserPreferences a default-constructed LoginModel whose
    /// UserType is explicitly set to a new UserType, so that property is a fresh object rather than
    /// whatever LoginModel leaves it as.
    /// </summary>
    public static void DeleteUser()
    {
        LoginModel loginModel = new LoginModel();
        UserType userType = new UserType();
        loginModel.UserType = userType;
        SQLiteManager.SharedInstance().SaveUserPreferences(loginModel);
    }

    /// <summary>
    /// Shows a filter list: it sizes the list with the capped filter height, binds the collection,
    /// whitens the background, switches the button image to "Collapse" and shows the BoxView.
    /// CollapseListView reverses each of these steps.
    /// </summary>
    public static void ExpandListView(ListView listView,
        System.Collections.ObjectModel.ObservableCollection<Model.Filter>  list, Xamarin.Forms.ImageButton label, Xamarin.Forms.BoxView boxView)
    {
        listView.HeightRequest = getHeightOfFilterList(list.Count);
        listView.ItemsSource = list;

        listView.BackgroundColor = Color.White;
        label.Source = "Collapse";
        boxView.IsVisible = true;
    }
    public static void CollapseListView(ListView listView,  Xamarin.Forms.ImageButton label,
        Xamarin.Forms.BoxView boxView)
    {
        // Setting height 0 and replacing ItemsSource hides the rows. The #f5f5f5 background is the
        // counterpart of the white that is set on expand.
        listView.HeightRequest = 0;
        listView.ItemsSource = "";

        listView.BackgroundColor = Color.FromHex("#f5f5f5");
        label.Source = "Expand";
        boxView.IsVisible = false;
    }
    /// <summary>
    /// Dealer counterpart of ExpandListView, using the uncapped row height so every dealer gets a
    /// row of space. CollapseListView takes no list, so it serves this view as well.
    /// </summary>
    public static void ExpandDealerListView(ListView listView,
        System.Collections.ObjectModel.ObservableCollection<Model.Dealer> list, Xamarin.Forms.ImageButton label, Xamarin.Forms.BoxView boxView)
    {
        listView.HeightRequest = getHeightOfListView(list.Count);
        listView.ItemsSource = list;

        listView.BackgroundColor = Color.White;
        label.Source = "Collapse";
        boxView.IsVisible = true;
    }
    }
}
