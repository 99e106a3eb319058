/*
 * Drives the login screen end to end against the server fixture and checks what follows each
 * outcome. A good login lands on the filter page and stores the user. Refused logins raise an
 * alert and stay on the login page. Remember-me refills the fields after the main activity
 * restarts, the forgot-password link opens a reset URI, and the version check offers an optional
 * or a forced update. Checks read the activity host's log, its alerts and the SQLite store rather
 * than only the page. The update tests change the fixture's store before starting the activity, so
 * start already sees the newer version.
 */
using System.Linq;
using System.Threading;
using Android.App;
using DraroRen.Droid;
using DraroRen.Model;
using DraroRen.SQLLite;
using Xamarin.Forms;
using Xunit;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace DraroRen.Tests
{
    public class LoginTests : AppTest
    {
        public LoginTests(ServerFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void AGoodLoginOpensTheFilterAndSavesTheUserWithItsType()
        {
            // The manager account is used so the stored user type is expected to carry a dealer
            // code and the manager flag "1".
            FilterPage filter = LogIn("dlrmgr1", "Manager#345");

            Assert.Equal("FILTER", Run(() => filter.Title));
            LoginModel saved = SQLiteManager.SharedInstance().GetUserPreferences();
            Assert.Equal("dlrmgr1", saved.UserName);
            // The three user-type fields are compared as one array, so a mismatch reports all
            // three together.
            Assert.Equal(new[] { "dealer", "20345", "1" }, new[] { saved.UserType.userType, saved.UserType.dlrCd, saved.UserType.manager });
            // Only the event-name prefix is matched, so any parameters after the name are left
            // free.
            Assert.Contains(ActivityHost.Log, line => line.StartsWith("ANALYTICS: mist_app_login"));
        }

        [Theory]
        [InlineData("dlrstaff1", "", "Please enter your user id and password.")]
        [InlineData("dlrstaff1", "Wrong#345", "Invalid user id or password.")]
        public void ARefusedLoginAlertsAndStaysOnTheLoginPage(string userName, string password, string alert)
        {
            // Both fields are filled and LOGIN clicked in a single Run before any alert is
            // awaited.
            MainPage page = Start();
            Run(() =>
            {
                page.FindByName<Entry>("userName").Text = userName;
                page.FindByName<Entry>("password").Text = password;
                Click(page, "LOGIN");
            });

            // Each theory row pairs its input with the exact alert text: an empty password gets
            // the blank-fields message and a wrong one gets the invalid-credentials message.
            WaitForAlert(alert);
            // Screen<MainPage>() must still find the login page, which shows that no navigation
            // took place.
            Assert.IsType<MainPage>(Screen<MainPage>());
        }

        [Fact]
        public void RememberMeFillsTheFieldsAfterARestart()
        {
            LogIn("dlrstaff2", "Staff#410", remember: true);

            // Restarts the main activity, so the fields must come from the remembered values and
            // not from the page left by the login.
            ActivityHost.Start<MainActivity>();
            MainPage page = Start();

            Assert.Equal(new[] { "dlrstaff2", "Staff#410" }, Run(() => new[] { page.FindByName<Entry>("userName").Text, page.FindByName<Entry>("password").Text }));
            Assert.True(Run(() => page.FindByName<CheckBox>("rememberMe").IsChecked));
        }

        [Fact]
        public void ForgotPasswordOpensTheEnvironmentsResetPage()
        {
            MainPage page = Start();

            Run(() => Tap(page.FindByName<Label>("forgotPassword")));

            // The log line is waited for rather than asserted at once. The expected reset URI uses
            // the same m171 path as the PROD API base in UtilitiesTests.
            WaitUntil(() => ActivityHost.Log.Contains("OPEN URI: https://portal.example/m171/PasswordResetAdmin/home.do"));
        }

        [Fact]
        public void ANewerVersionOnTheServerIsOfferedAndOpensTheStore()
        {
            // A server version above the app's "Ver. 1.0" (see SettingsTests) makes the start-up
            // check offer an update.
            Fixture.Store.LatestAndroidVersion = "1.1";
            ActivityHost.Start<MainActivity>();

            // The alert text ends with its buttons in brackets, and the optional update offers
            // both Update and Later.
            Assert.EndsWith("[Update | Later]", WaitForAlert("A new version of the app is available."));
            WaitUntil(() => ActivityHost.Log.Contains("OPEN URI: https://play.google.com/store/apps/details?id=com.example.inventory"));
        }

        [Fact]
        public void AForcedUpdateOffersUpdateAloneAndOpensTheStore()
        {
            Fixture.Store.LatestAndroidVersion = "1.1";
            // With ForceUpdateA set to "Y", the expected alert has Update as its only button.
            Fixture.Store.ForceUpdateA = "Y";
            ActivityHost.Start<MainActivity>();

            Assert.EndsWith("A new version of the app is available. [Update]", WaitForAlert("A new version of the app is available."));
            WaitUntil(() => ActivityHost.Log.Contains("OPEN URI: https://play.google.com/store/apps/details?id=com.example.inventory"));
        }

        [Fact]
        public void TheSameVersionOffersNothing()
        {
            Start();
            // An absent alert cannot be waited for, so a fixed one-second sleep gives any version
            // alert time to appear.
            Thread.Sleep(1000);

            Assert.DoesNotContain(Alerts, line => line.Contains("new version"));
        }
    }
}
