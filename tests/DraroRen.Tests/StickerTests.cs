/*
 * Opens a vehicle's window sticker from the result list and checks the details page against the
 * fixture's dealer and vehicle data. It also checks the "Sticker Unavailable." alert for a row the
 * server refuses or a row without a VIN, and the share and print buttons. TapResult takes the
 * index of the first matching Result in ItemsSource and raises the list's row-tapped notification
 * for it. Share and print are checked through the intents the activity host records, the content
 * URI they carry, and the PDF written under the DRARO_FILES directory.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xunit;

namespace DraroRen.Tests
{
    public class StickerTests : SearchTest
    {
        public StickerTests(ServerFixture fixture) : base(fixture)
        {
        }

        static void TapResult(ResultListPage page, Func<Model.Result, bool> match)
        {
            Run(() =>
            {
                // The index comes from the bound Results array, so it relies on rows following
                // ItemsSource order.
                Field<ListView>(page, "listView").NotifyRowTapped(Array.FindIndex(Results(page), result => match(result)));
            });
        }

        static ResultDetailPage OpenSticker()
        {
            ResultListPage page = Search(LogInWithDealer(), "2025", new[] { "Avenna" });
            // This VIN's sticker data backs every field checked below.
            TapResult(page, result => result.vin == "5LRAVS41XSA100138");
            return Screen<ResultDetailPage>();
        }

        /// <summary>
        /// The intents must carry this content URI, and its file name matches the VIN file that
        /// StickerFile points to.
        /// </summary>
        const string StickerUri = "content://com.example.inventory.fileprovider/window_stickers/5LRAVS41XSA100138.pdf";

        /// <summary>
        /// The PDF that share and print write, which no stream may hold open after.
        /// </summary>
        static string StickerFile() => Path.Combine(Environment.GetEnvironmentVariable("DRARO_FILES"), "WS", "5LRAVS41XSA100138.pdf");

        static string Text(ResultDetailPage page, string name) => Run(() => page.FindByName<Label>(name).Text);

        static string[] Items(ResultDetailPage page, string list)
        {
            return Run(() => RowTexts(page.FindByName<ListView>(list)).ToArray());
        }

        [Fact]
        public void AStickerShowsTheServersDetailsForTheVin()
        {
            ResultDetailPage page = OpenSticker();
            // Dealer fields are read from the store, so the expected text follows the fixture
            // data.
            InventoryServer.Dealer dealer = Fixture.Store.FindDealer("20345");

            Assert.Equal("WINDOW STICKER", Run(() => page.Title));
            Assert.Equal("2025 LORVITRA Avenna Sport WINDOW STICKER", Text(page, "vehicleDesc"));
            Assert.Equal(new[] { "Trim: Sport", "5LRAVS41XSA100138", dealer.Name, dealer.Street, "Phone: " + dealer.Phone },
                new[] { "trimName", "vin", "dlrName", "dlrAdd1", "dlrAdd3" }.Select(name => Text(page, name)));
            // The second address line is formatted as "City, State Zip".
            Assert.Equal(dealer.City + ", " + dealer.State + " " + dealer.Zip, Text(page, "dlrAdd2"));
            Assert.Equal(new[] { "Trans: 8-Speed Automatic", "Engine: 2.0L Turbo 4-Cylinder" }, new[] { Text(page, "trans"), Text(page, "engine") });
            Assert.StartsWith("Exterior: ", Text(page, "extColor"));
            Assert.Equal(new[] { "Technology Package $ 2,100" }, Items(page, "packageListView"));
            Assert.Equal(new[] { "Rear Lip Spoiler $ 450" }, Items(page, "optionListView"));
            // The expected total is msrp plus destination fee plus the package and option prices:
            // 27650 + 1095 + 2100 + 450 = 31295.
            Assert.Equal(new[] { "$ 27650", "$ 1095", "$ 31295" }, new[] { Text(page, "msrp"), Text(page, "destFee"), Text(page, "totalMSRP") });
            Assert.Equal(new[] { "27", "35", "$ 1750" }, new[] { Text(page, "cityMPG"), Text(page, "highwayMPG"), Text(page, "fuelCost") });
            Assert.Equal("•  8 Airbags", Items(page, "safetyListView")[0]);
            // These five labels are only checked for non-empty text.
            Assert.All(new[] { "epa1", "epa2", "warr1", "warr4", "assurance" }, name => Assert.False(string.IsNullOrEmpty(Text(page, name))));
        }

        [Fact]
        public void ARefusedVinOrARowWithoutVinGivesStickerUnavailable()
        {
            ResultListPage page = SearchAllStatuses(LogInWithDealer());

            // The Category 5 row is the one the server refuses.
            TapResult(page, result => result.status == "Category 5");
            WaitForAlert("Sticker Unavailable.");
            // The list page must become current again after the alert.
            WaitUntil(() => ActivityHost.CurrentPage is ResultListPage);

            // The alert count is noted so the second alert, which has the same text, can be told
            // apart from the first.
            int shown = Alerts.Count();
            // This picks the row whose VIN is empty.
            TapResult(page, result => result.vin == "");
            WaitUntil(() => Alerts.Count() > shown);
            Assert.Contains("Sticker Unavailable.", Alerts.Last());
            Assert.IsType<ResultListPage>(ActivityHost.CurrentPage);
        }

        [Fact]
        public void ShareWritesTheStickerAsAPdfAndStartsTheShareChooser()
        {
            ResultDetailPage page = OpenSticker();

            Run(() => Click(page, "SHARE"));

            // The chooser is the last intent started, and the send intent sits inside its
            // ExtraIntent extra.
            Intent chooser = ActivityHost.StartedIntents.Last();
            Intent send = (Intent)chooser.Extras.Get(Intent.ExtraIntent);
            Assert.Equal(new[] { Intent.ActionChooser, Intent.ActionSend, "application/pdf" }, new[] { chooser.Action, send.Action, send.Type });
            Assert.Equal("Window Sticker for VIN 5LRAVS41XSA100138 - Mobile Inventory Search Tracker", send.Extras.GetString(Intent.ExtraText));
            Assert.Equal(StickerUri, send.Extras.Get(Intent.ExtraStream).ToString());
            Assert.Equal(ActivityFlags.GrantReadUriPermission, send.Flags);
            // The written file must start with the %PDF header.
            Assert.StartsWith("%PDF", File.ReadAllText(StickerFile()));
            // Opening with FileShare.None throws if any stream still holds the file, so this
            // checks that the writer closed it.
            File.Open(StickerFile(), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            Assert.Contains("ANALYTICS: window_sticker_shared {user_id=dlrstaff1}", ActivityHost.Log);
        }

        [Fact]
        public void PrintWritesThePdfAndStartsTheViewIntent()
        {
            ResultDetailPage page = OpenSticker();

            Run(() => Click(page, "PRINT"));

            Intent view = ActivityHost.StartedIntents.Last();
            Assert.Equal(new[] { Intent.ActionView, "application/pdf" }, new[] { view.Action, view.Type });
            Assert.Equal(StickerUri, view.Data.ToString());
            // The same exclusive open shows that print also left no stream on the PDF.
            File.Open(StickerFile(), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            // The view intent must carry exactly these three flags combined.
            Assert.Equal(ActivityFlags.NoHistory | ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission, view.Flags);
            Assert.Contains("ANALYTICS: window_sticker_printed {user_id=dlrstaff1}", ActivityHost.Log);
        }
    }
}
