/*
 * Shows the app version and lets the user log out or switch the stored backend environment between
 * PROD, QA and TEST. The constructor selects the radio option matching the stored environment and
 * makes a tap on changeAppEnv reveal the environment overlay. Logging out and changing environment
 * both delete the stored user and replace the app's main page with a new black-barred navigation
 * page rooted at MainPage. A change of environment first saves the new value and blanks the stored
 * token and IV header names.
 */
using DraroRen.Commons;
using DraroRen.CustomRenderer;
using DraroRen.DependencyServices;
using DraroRen.SQLLite;
using Plugin.InputKit.Shared.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DraroRen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        public Settings()
        {
            InitializeComponent();
            Title = "SETTINGS";
            BindingContext = this;
            changeEnvSL.IsVisible = false;
            var currentVersion = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
            DependencyService.Get<IAppVersionAndBuild>().GetBuildNumber();
            versionLabel.Text = "Ver. " + currentVersion;
            var currentEnv = Utilities.getEnvironmentValue();
            // A stored value other than these three leaves no radio option selected.
            switch (currentEnv)
            {
                case "PROD":
                    envRadio.SelectedIndex = 0;
                    break;
                case "QA":
                    envRadio.SelectedIndex = 1;
                    break;
                case "TEST":
                    envRadio.SelectedIndex = 2;
                    break;
            }

            var tgr = new TapGestureRecognizer();
            tgr.Tapped += (s, e) =>
            {
                envOverlay.IsVisible = true;
            };
            changeAppEnv.GestureRecognizers.Add(tgr);
        }

        private void LogoutClicked(object sender, EventArgs e)
        {
            Utilities.DeleteUser();
            // Replacing MainPage discards the whole navigation stack, so Back cannot return to
            // this page.
            Application.Current.MainPage = new NavigationPage(new MainPage())
            {
                BarBackgroundColor = Color.Black,
                BarTextColor = Color.White
            };
        }

        private void OnChangeEnvClicked(object sender, EventArgs e)
        {
            var currentEnv = Utilities.getEnvironmentValue();

            var newEnvironment = currentEnv;
            // Any index outside 0–2, such as -1 with nothing selected, keeps the current value, so
            // the check below shows the "already in" alert.
            switch (envRadio.SelectedIndex)
            {
                case 0:
                    newEnvironment = "PROD";
                    break;
                case 1:
                    newEnvironment = "QA";
                    break;
                case 2:
                    newEnvironment = "TEST";
                    break;
            }
            if (newEnvironment.Equals(Utilities.getEnvironmentValue()))
            {
                DisplayAlert("Alert", "You are already in " + newEnvironment + " Environment.", "OK");
                return;
            }

            // These writes happen before the user is deleted and the main page is rebuilt.
            SQLiteManager.SharedInstance().SaveEnvironment(newEnvironment);
            SQLiteManager.SharedInstance().SaveTokenNameHeader("");
            SQLiteManager.SharedInstance().SaveIVNameHeader("");
            Utilities.DeleteUser();

            var navPage = new NavigationPage(new MainPage());
            navPage.BarBackgroundColor = Color.Black;
            navPage.BarTextColor = Color.White;
            Application.Current.MainPage = navPage;
        }

        private void OnCancelButtonClicked(object sender, EventArgs e)
        {
            overlay.IsVisible = false;
            envOverlay.IsVisible = false;
        }

        private void OnLogoutClicked(object sender, EventArgs e)
        {
            // This only shows the overlay and does not log out by itself.
            overlay.IsVisible = true;
        }
    }
}
