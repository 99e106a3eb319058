/*
 * Checks the Android side of the running app: the login's user-name entry and the dealer search's
 * region picker must be drawn over the bgentry drawable, and the services behind DependencyService
 * must answer as expected. Every call that reads views or services goes through Run, and each test
 * begins from the login page that the AppTest constructor starts.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics.Drawables;
using DraroRen.DependencyServices;
using DraroRen.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DraroRen.Tests
{
    public class AndroidTests : AppTest
    {
        public AndroidTests(ServerFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void TheRoundedEntryAndPickerGetTheirBackgroundsWhenShown()
        {
            MainPage login = Start();
            var entry = (EntryRenderer)Run(() => Platform.GetRenderer(login.FindByName<Entry>("userName")));
            Assert.Equal("bgentry", entry.Control.Background.ResourceName);

            FilterPage filter = LogIn("regional1", "Region#1");
            Run(() => Click(filter, "REFINE DEALER SEARCH"));
            DealerSearchPage search = Screen<DealerSearchPage>();
            var picker = (PickerRenderer)Run(() => Platform.GetRenderer(search.FindByName<Picker>("regionPicker")));
            // The picker's background is a LayerDrawable whose first layer must be bgentry, while
            // the entry's background is bgentry itself.
            Assert.Equal("bgentry", ((LayerDrawable)picker.Control.Background).GetDrawable(0).ResourceName);
        }

        [Fact]
        public void TheServicesAnswerThroughTheDependencyService()
        {
            Start();

            Assert.Equal(new[] { "1.0", "1" }, Run(() => new[] { DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber(), DependencyService.Get<IAppVersionAndBuild>().GetBuildNumber() }));
            byte[] png = Run(() => DependencyService.Get<IScreenshotService>().Capture());
            // Only the first four bytes are compared: the PNG signature, which shows Capture
            // returned PNG data.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            Assert.Equal(new[] { System.IO.Path.GetTempPath(), "sans-serif" }, Run(() => new[] { DependencyService.Get<ISystemHelper>().GetTemporaryDirectory(), DependencyService.Get<ISystemHelper>().GetDefaultSystemFont() }));
            Run(() => DependencyService.Get<IFirebaseAnalytics>().SendEvent("qa_test_event", new Dictionary<string, object> { { "a", "1" }, { "b", "2" } }));
            // SendEvent is checked through ActivityHost.Log, which must hold the event name
            // followed by its parameters in the form {a=1, b=2}.
            Assert.Contains("ANALYTICS: qa_test_event {a=1, b=2}", ActivityHost.Log);
        }
    }
}
