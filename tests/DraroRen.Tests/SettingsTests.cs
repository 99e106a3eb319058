/*
 * Opens the settings page through the Info menu after a district user logs in, then checks the
 * version label, the logout confirmation overlay and the environment switch. Each overlay action
 * is a button found by its text inside a named overlay view. A chosen environment is written to
 * the SQLite store, so the test that switches to QA saves PROD again in finally for later tests.
 */
using System.Linq;
using Android.App;
using DraroRen.SQLLite;
using Xamarin.Forms;
using Xunit;
using RadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace DraroRen.Tests
{
    public class SettingsTests : AppTest
    {
        public SettingsTests(ServerFixture fixture) : base(fixture)
        {
        }

        static Settings OpenSettings()
        {
            FilterPage filter = LogIn("district11", "District#11");
            Run(() => Menu(filter, "Info"));
            return Screen<Settings>();
        }

        /// <summary>
        /// The button is searched for only within the named overlay, not the whole page.
        /// </summary>
        static void ClickIn(Settings page, string overlay, string text)
        {
            Run(() => Click(Find<Button>(page.FindByName<View>(overlay), button => button.Text == text)));
        }

        [Fact]
        public void SettingsShowsTheAppsVersion()
        {
            Settings page = OpenSettings();

            Assert.Equal("Ver. 1.0", Run(() => page.FindByName<Label>("versionLabel").Text));
        }

        [Fact]
        public void LogoutAsksThenClearsTheUserAndShowsTheLoginPage()
        {
            Settings page = OpenSettings();

            Run(() => Click(page.FindByName<Button>("logoutButton")));
            // Logout first shows the confirmation overlay, and CANCEL hides it again without
            // logging out.
            Assert.True(Run(() => page.FindByName<View>("overlay").IsVisible));
            ClickIn(page, "overlay", "CANCEL");
            Assert.False(Run(() => page.FindByName<View>("overlay").IsVisible));

            Run(() => Click(page.FindByName<Button>("logoutButton")));
            ClickIn(page, "overlay", "LOGOUT");

            // After LOGOUT, Start reaches the login page and the stored user name is empty.
            Start();
            Assert.Equal("", SQLiteManager.SharedInstance().GetUserPreferences().UserName);
        }

        [Fact]
        public void ChangingTheEnvironmentStoresItLogsOutAndSendsTheRequestsThere()
        {
            Settings page = OpenSettings();
            try
            {
                Run(() =>
                {
                    Tap(page.FindByName<Label>("changeAppEnv"));
                    // The QA radio button is picked by its text.
                    Tap(Descendants(page.FindByName<View>("envRadio")).OfType<RadioButton>().First(radio => radio.Text == "QA"));
                });
                ClickIn(page, "envOverlay", "CHANGE ENVIRONMENT");

                Start();
                // Both the new environment and the cleared user are read back from the store.
                Assert.Equal(new[] { "QA", "" }, new[] { SQLiteManager.SharedInstance().GetEnvironment(), SQLiteManager.SharedInstance().GetUserPreferences().UserName });
                LogIn("district11", "District#11");
                // The login request now goes to the QA path m271, the same path UtilitiesTests
                // expects for QA.
                Assert.Contains("/m271/InventoryTracker/api/getUserType", Fixture.Store.RequestPaths);
                Assert.Contains(ActivityHost.Log, line => line.StartsWith("ANALYTICS: login "));
            }
            finally
            {
                SQLiteManager.SharedInstance().SaveEnvironment("PROD");
            }
        }

        [Fact]
        public void ChoosingTheCurrentEnvironmentSaysSo()
        {
            Settings page = OpenSettings();

            // No radio button is tapped, so the current PROD choice is submitted unchanged.
            Run(() => Tap(page.FindByName<Label>("changeAppEnv")));
            ClickIn(page, "envOverlay", "CHANGE ENVIRONMENT");

            WaitForAlert("You are already in PROD Environment.");
        }
    }
}
