using System.Linq;
using Xamarin.Forms;

namespace DraroRen.Tests
{
    /// <summary>
    /// Chooses the filters on FilterPage as a user does: checks rows of its lists and taps their expand buttons.
    /// </summary>
    public abstract class SearchTest : AppTest
    {
        protected SearchTest(ServerFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Waits until the page has loaded its saved searches and model years.
        /// </summary>
        protected static FilterPage Loaded(FilterPage page)
        {
            WaitUntil(() => Rows(Field<ListView>(page, "mdlYearsListView")).Count > 0 && !page.IsBusy);
            return page;
        }

        protected static void Choose(FilterPage page, string list, params string[] rows)
        {
            foreach (string row in rows)
            {
                Run(() => Check(Field<ListView>(page, list), row));
            }
        }

        protected static FilterPage Expand(FilterPage page, string button)
        {
            Run(() => Click(Field<ImageButton>(page, button)));
            return Screen<FilterPage>();
        }

        /// <summary>
        /// Chooses the model year, the models and all their trims, toggles the status rows given, and submits.
        /// </summary>
        protected static ResultListPage Search(FilterPage page, string year, string[] models, params string[] statuses)
        {
            Loaded(page);
            Choose(page, "mdlYearsListView", year);
            Choose(Expand(page, "expandModelButton"), "carlinesListView", models);
            Choose(Expand(page, "expandTrimButton"), "trimListView", "ALL TRIMS");
            if (statuses.Length > 0)
            {
                Choose(Expand(page, "expandStatusButton"), "statusListView", statuses);
            }
            Run(() => Click(page, "SUBMIT"));
            return Screen<ResultListPage>();
        }

        protected static string Request(FilterPage page, string name)
        {
            return Run(() => (string)typeof(Model.GetResultRequest).GetProperty(name).GetValue(Field<Model.GetResultRequest>(page, "req")));
        }

        protected static ResultListPage SearchAllStatuses(FilterPage page)
        {
            return Search(page, "2025", new[] { "Avenna", "Brixa", "Cardeno" }, "PORT", "TRANSIT", "FACTORY", "CATEGORY 5");
        }

        protected static Model.Result[] Results(ResultListPage page)
        {
            return Run(() => Field<ListView>(page, "listView").ItemsSource.Cast<Model.Result>().ToArray());
        }
    }
}
