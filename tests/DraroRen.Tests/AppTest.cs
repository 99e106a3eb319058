/*
 * Provides the harness for the app's tests. ServerFixture starts one inventory server for the
 * whole App collection and points the app at it through environment variables, and AppTest starts
 * MainActivity for each test. AppTest's helpers find, tap and read views, handing that work to
 * ActivityHost through Run, while the waiting helpers poll ActivityHost.CurrentPage or
 * ActivityHost.Log for up to 20 seconds. Parallel runs are switched off because the fixture sets
 * process-wide environment variables and every test drives the same ActivityHost.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using DraroRen.Droid;
using InventoryServer;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraroRen.Tests
{
    /// <summary>
    /// The server stand-in on a free port of 127.0.0.1, with the app's DRARO_SERVER pointing at it, and the app's data and
    /// files in a folder of their own.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly WebApplication Server;
        public readonly Store Store;
        readonly string folder = Path.Combine(Path.GetTempPath(), "drarotests-" + Guid.NewGuid().ToString("N"));

        public ServerFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            Environment.SetEnvironmentVariable("DRARO_FILES", Path.Combine(folder, "files"));
            // Port 0 lets the system pick a free port, and the bound address is known only after
            // StartAsync, so DRARO_SERVER is set last from Server.Urls.
            Server = InventoryServer.Server.Create(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            Server.StartAsync().GetAwaiter().GetResult();
            Store = InventoryServer.Server.StoreOf(Server);
            Environment.SetEnvironmentVariable("DRARO_SERVER", Server.Urls.First());
        }

        public void Dispose()
        {
            ActivityHost.Stop();
            Server.StopAsync().GetAwaiter().GetResult();
            Directory.Delete(folder, true);
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// Starts the app from MainActivity as the launcher does, and drives it as a user would, on its main thread.
    /// </summary>
    [Collection("App")]
    public abstract class AppTest
    {
        protected static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        protected readonly ServerFixture Fixture;

        protected AppTest(ServerFixture fixture)
        {
            Fixture = fixture;
            // The Store is shared by every test in the collection, so these values are set again
            // before each start rather than left as an earlier test set them.
            Fixture.Store.LatestAndroidVersion = "1.0";
            Fixture.Store.ForceUpdateA = "N";
            ActivityHost.Start<MainActivity>();
        }

        protected static void Run(Action action) => ActivityHost.Run(action);

        protected static T Run<T>(Func<T> func) => ActivityHost.Run(func);

        protected static void WaitUntil(Func<bool> condition) => ActivityHost.WaitUntil(condition, Timeout);

        /// <summary>
        /// Waits until the screen shows a page of type T that is not busy.
        /// </summary>
        protected static T Screen<T>() where T : Page
        {
            // CurrentPage is polled until it is of type T and not busy, so a page of the right
            // type that is still loading does not count.
            WaitUntil(() => ActivityHost.CurrentPage is T page && !page.IsBusy);
            return (T)ActivityHost.CurrentPage;
        }

        protected static IEnumerable<string> Alerts => ActivityHost.Log.Where(line => line.StartsWith("ALERT"));

        protected static string WaitForAlert(string text)
        {
            WaitUntil(() => Alerts.Any(line => line.Contains(text)));
            // Log can hold several matching lines, so the newest one is returned.
            return Alerts.Last(line => line.Contains(text));
        }

        protected static T Field<T>(object owner, string name)
        {
            // Walks up the base types because GetField does not return private fields declared on
            // a base class; if no type in the chain has the field, MissingFieldException is
            // thrown.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        protected static IEnumerable<Element> Descendants(Element element)
        {
            // Depth first, each parent before its children, and the root itself is not yielded: a
            // page holding a stack with an entry and a button gives stack, entry, button.
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (Element descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        protected static T Find<T>(Element root, Func<T, bool> match) where T : Element
        {
            return Descendants(root).OfType<T>().First(match);
        }

        /// <summary>
        /// Only the first matching button in depth-first order is clicked, so on a page with
        /// several SEARCH buttons this reaches the earliest.
        /// </summary>
        protected static void Click(Page page, string text)
        {
            ((IButtonController)Find<Button>(page, button => button.Text == text)).SendClicked();
        }

        protected static void Click(View button)
        {
            ((IButtonController)button).SendClicked();
        }

        protected static void Menu(Page page, string text)
        {
            ((IMenuItemController)page.ToolbarItems.First(item => item.Text == text)).Activate();
        }

        protected static void Tap(View view)
        {
            // Only the first tap recognizer is fired; on the CheckBox stub this toggles IsChecked
            // and raises CheckChanged.
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        }

        /// <summary>
        /// The shown rows of a list: the cells that its template made for its items.
        /// </summary>
        protected static List<Cell> Rows(ListView list)
        {
            return list.TemplatedItems.ToList();
        }

        protected static List<string> RowTexts(ListView list)
        {
            // Each row becomes the texts of its visible, non-blank labels joined by spaces: a row
            // with the labels 2025, an empty one and a hidden one gives 2025.
            return Rows(list).Select(row => string.Join(" ", Descendants(row).OfType<Label>().Where(label => label.IsVisible).Select(label => label.Text).Where(text => !string.IsNullOrWhiteSpace(text)))).ToList();
        }

        /// <summary>
        /// Taps the check box of the row whose text is the one given.
        /// </summary>
        protected static void Check(ListView list, string text)
        {
            Tap(Rows(list).SelectMany(row => Descendants(row).OfType<CheckBox>()).First(box => box.Text == text));
        }

        protected static MainPage Start()
        {
            return Screen<MainPage>();
        }

        protected static FilterPage LogIn(string userName, string password, bool remember = false)
        {
            MainPage page = Start();
            Run(() =>
            {
                page.FindByName<Entry>("userName").Text = userName;
                page.FindByName<Entry>("password").Text = password;
                // Setting IsChecked here raises no CheckChanged, unlike a tap; all three fields
                // are filled before LOGIN within one Run.
                page.FindByName<CheckBox>("rememberMe").IsChecked = remember;
                Click(page, "LOGIN");
            });
            return Screen<FilterPage>();
        }

        /// <summary>
        /// Logs in as a staff member of dealer 20345 and chooses that dealer (alone, or beside the ones chosen before) for
        /// the search.
        /// </summary>
        protected static FilterPage LogInWithDealer(string userName = "dlrstaff1", string password = "Staff#345")
        {
            FilterPage filter = LogIn(userName, password);
            Run(() => Click(filter, "REFINE DEALER SEARCH"));
            DealerSearchPage search = Screen<DealerSearchPage>();
            Run(() =>
            {
                search.FindByName<Entry>("zipEntry").Text = "07102";
                Click(search, "SEARCH");
            });
            // The page stays a DealerSearchPage while the results load, so Screen cannot detect
            // them; the wait is for the list to hold the one dealer this zip finds.
            WaitUntil(() => Rows(search.FindByName<ListView>("dealerListView")).Count == 1 && !search.IsBusy);
            Run(() =>
            {
                CheckBox dealer = Rows(search.FindByName<ListView>("dealerListView")).SelectMany(row => Descendants(row).OfType<CheckBox>()).First();
                // A tap toggles, so the box is tapped only when unchecked; tapping a box that is
                // already checked would uncheck it.
                if (!dealer.IsChecked)
                {
                    Tap(dealer);
                }
                Click(search, "SEARCH INVENTORY");
            });
            return Screen<FilterPage>();
        }
    }
}
