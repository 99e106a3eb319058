/*
 * Login starts from the button. The credentials go to the server; the login reply saves
 * preferences with the returned cookies and asks for the user type. That second reply stores the
 * parsed type and replaces the app root with FilterPage. Replies arrive through the
 * IConnectionCallbacks methods and are told apart by request id, with loginModel carrying state
 * between the two steps. An exception while handling any reply is routed to the failure handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DraroRen.Commons;
using DraroRen.ConnectionManager;
using DraroRen.DependencyServices;
using DraroRen.Model;
using DraroRen.SQLLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DraroRen
{
    /// <summary>
    /// The login page: the login form, then the user's type, then FilterPage. It offers an update when the server's Android
    /// version is newer than the app's, with no "Later" when the server forces it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage, IConnectionCallbacks
    {
        MainController mc = MainController.GetInstance();
        /// <summary>
        /// Set from stored preferences in the constructor, replaced on a successful login, and then
        /// completed with the user type in the next reply.
        /// </summary>
        LoginModel loginModel;

        public MainPage()
        {
            InitializeComponent();
            BindingContext = this;
            loginModel = SQLiteManager.SharedInstance().GetUserPreferences();
            // Saved credentials fill the form only when remember-me was chosen; otherwise the
            // password was stored empty.
            if (loginModel.ShouldRemember)
            {
                userName.Text = loginModel.UserName;
                password.Text = loginModel.Password;
                rememberMe.IsChecked = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the version check repeats each time the page comes back
            // into view.
            mc.CommonGetRequest(Utilities.getLatestVersion(), this, Defines.GetLatestVersionRequestServerHit);
        }

        void OnLoginClicked(object sender, EventArgs e)
        {
            // The user id must contain non-space text, but the password need only be non-empty, so
            // a password of spaces is accepted.
            if (string.IsNullOrWhiteSpace(userName.Text) || string.IsNullOrEmpty(password.Text))
            {
                DisplayAlert("Alert", "Please enter your user id and password.", "Ok");
                return;
            }
            IsBusy = true;
            // The trimmed user id is sent, and the reply handler stores the same trimmed text.
            mc.Login(userName.Text.Trim(), password.Text, this, Defines.LoginRequestServerHit);
        }

        void OnForgotPasswordTapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri(Utilities.getForgotPasswordUrl()));
        }

        static T Parse<T>(string xml)
        {
            using (TextReader reader = new StringReader(xml))
            {
                // Reply bodies are XML. Malformed XML makes Deserialize throw, and the caller's
                // catch turns that into a failure.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public void ConnectionWasSuccessfulWithResult(object result, string RequestID)
        {
            // The cast sits outside the try, so a result of another type throws to the caller
            // instead of reaching the failure handler.
            var response = (Dictionary<string, object>)result;
            try
            {
                if (RequestID.Equals(Defines.LoginRequestServerHit))
                {
                    // Missing cookies leave null, which is stored as an empty string.
                    response.TryGetValue(Defines.KeyConnectionResponseCookies, out object cookies);
                    loginModel = new LoginModel
                    {
                        UserName = userName.Text.Trim(),
                        Password = rememberMe.IsChecked ? password.Text : "",
                        ShouldRemember = rememberMe.IsChecked,
                        Cookies = (string)cookies ?? ""
                    };
                    SQLiteManager.SharedInstance().SaveUserPreferences(loginModel);
                    // The user type is requested only after the preferences are saved, with the
                    // user id appended to the URL.
                    mc.CommonGetRequest(Utilities.getCorporateCheckURLAccordingToEnvironment() + loginModel.UserName, this, Defines.GetUserTypeRequestServerHit);
                }
                else if (RequestID.Equals(Defines.GetUserTypeRequestServerHit))
                {
                    // The reply text is stored in the dictionary under the request id as its key.
                    loginModel.UserType = Parse<UserType>((string)response[RequestID]);
                    SQLiteManager.SharedInstance().SaveUserPreferences(loginModel);
                    DependencyService.Get<IFirebaseAnalytics>().SendEvent(Utilities.getFirebaseLoginEventName(), "user_type", loginModel.UserType.userType);
                    IsBusy = false;
                    // A new navigation root, so this page is discarded rather than kept beneath
                    // FilterPage.
                    Application.Current.MainPage = new NavigationPage(new FilterPage())
                    {
                        BarBackgroundColor = Color.Black,
                        BarTextColor = Color.White
                    };
                }
                else if (RequestID.Equals(Defines.GetLatestVersionRequestServerHit))
                {
                    ForceUpdate latest = Parse<ForceUpdate>((string)response[RequestID]);
                    string current = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
                    // Both strings must parse as Version, or no update is offered. Versions
                    // compare part by part, so "1.10" is newer than "1.9".
                    if (Version.TryParse(latest.androidVersion, out Version latestVersion) && Version.TryParse(current, out Version currentVersion)
                        && latestVersion > currentVersion)
                    {
                        // Only exactly "Y" forces the update; any other value, including null,
                        // gives the optional prompt.
                        OfferUpdate("Y".Equals(latest.androidForceUpdate));
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                // A failed version check has no message branch here, so it only clears IsBusy.
                ConnectionFailedWithError(null, RequestID);
            }
        }

        async void OfferUpdate(bool forced)
        {
            if (forced)
            {
                // A single button, so the forced prompt can only be closed toward the store.
                await DisplayAlert("Update", "A new version of the app is available.", "Update");
            }
            else if (!await DisplayAlert("Update", "A new version of the app is available.", "Update", "Later"))
            {
                return;
            }
            Device.OpenUri(new Uri(Utilities.getStoreUrl()));
        }

        public void ConnectionFailedWithError(object error, string RequestID)
        {
            IsBusy = false;
            if (RequestID.Equals(Defines.LoginRequestServerHit))
            {
                DisplayAlert("Alert", "Invalid user id or password. Please try again.", "Ok");
            }
            else if (RequestID.Equals(Defines.GetUserTypeRequestServerHit))
            {
                DisplayAlert("Alert", "Unable to get your user details. Please try again.", "Ok");
            }
        }
    }
}
