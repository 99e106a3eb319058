/*
 * Tests the filter page's chained lists (model year, model, trim, package, colours, accessories
 * and status) as a dealer staff user. Each test reaches a loaded page through LogInWithDealer and
 * Loaded, opens lists with Expand, which returns the page so calls can chain, and ticks rows with
 * Choose. It then reads back either a list's check boxes through Checks or a field of the page's
 * request through Request, whose multi-valued fields join codes with !.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace DraroRen.Tests
{
    public class FilterTests : SearchTest
    {
        public FilterTests(ServerFixture fixture) : base(fixture)
        {
        }

        static bool[] Checks(FilterPage page, string list)
        {
            // One bool per row, in row order; Single throws if a row holds no check box or more
            // than one.
            return Run(() => Rows(Field<ListView>(page, list)).Select(row => Descendants(row).OfType<CheckBox>().Single().IsChecked).ToArray());
        }

        /// <summary>
        /// Logged in with a dealer, model year 2025 and model Avenna chosen, and the trim list open.
        /// </summary>
        static FilterPage Avenna2025()
        {
            FilterPage page = Loaded(LogInWithDealer());
            Choose(page, "mdlYearsListView", "2025");
            Choose(Expand(page, "expandModelButton"), "carlinesListView", "Avenna");
            return Expand(page, "expandTrimButton");
        }

        [Fact]
        public void ModelYearsLoadOnOpeningAndTheirListCollapsesAndExpands()
        {
            FilterPage page = Loaded(LogInWithDealer());

            Assert.Equal(new[] { "2024", "2025" }, Run(() => RowTexts(Field<ListView>(page, "mdlYearsListView"))));
            Expand(page, "expandModelYearsButton");
            // The year list starts expanded, so the first press collapses it to height 0 and the
            // second shows both rows again.
            Assert.Equal(0, Run(() => Field<ListView>(page, "mdlYearsListView").HeightRequest));
            Expand(page, "expandModelYearsButton");
            Assert.Equal(2, Run(() => Rows(Field<ListView>(page, "mdlYearsListView")).Count));
        }

        [Fact]
        public void EachListAsksForTheOnesBeforeIt()
        {
            FilterPage page = Loaded(LogInWithDealer());

            Expand(page, "expandModelButton");
            WaitForAlert("Please select model year(s).");
            Choose(page, "mdlYearsListView", "2025");
            Expand(page, "expandTrimButton");
            WaitForAlert("Please select model year(s) and model(s).");
            Choose(Expand(page, "expandModelButton"), "carlinesListView", "Avenna");
            Expand(page, "expandPackageButton");
            WaitForAlert("Please select model year(s), model(s) and trim(s).");
            Assert.Equal(0, Run(() => Rows(Field<ListView>(page, "packageListView")).Count));
        }

        [Fact]
        public void TheAllRowChecksAndUnchecksItsList()
        {
            FilterPage page = Avenna2025();

            Choose(page, "trimListView", "ALL TRIMS");
            // The rows are ALL TRIMS followed by three trims, and the ALL row adds no code of its
            // own, so the request holds only the three trim codes.
            Assert.Equal(new[] { true, true, true, true }, Checks(page, "trimListView"));
            Assert.Equal("AVB!AVL!AVS", Request(page, "trims"));

            Choose(page, "trimListView", "SPORT");
            // Unchecking SPORT (row 4) also unchecks the ALL row (row 1) and drops AVS from the
            // request.
            Assert.Equal(new[] { false, true, true, false }, Checks(page, "trimListView"));
            Assert.Equal("AVB!AVL", Request(page, "trims"));

            // Tapping ALL TRIMS twice first checks every row and then unchecks every row, which
            // leaves the trims field empty.
            Choose(page, "trimListView", "ALL TRIMS", "ALL TRIMS");
            Assert.Equal(new[] { false, false, false, false }, Checks(page, "trimListView"));
            Assert.Equal("", Request(page, "trims"));
        }

        [Fact]
        public void ANewModelYearChoiceEmptiesTheListsAfterItAndResetClearsThemAll()
        {
            FilterPage page = Avenna2025();
            Choose(page, "trimListView", "ALL TRIMS");

            Choose(page, "mdlYearsListView", "2024");
            // The second year joins the first as 2024!2025, and the model and trim choices made
            // for 2025 alone are cleared.
            Assert.Equal(new[] { "2024!2025", "", "" }, new[] { Request(page, "mdlyears"), Request(page, "carlines"), Request(page, "trims") });
            Assert.Equal(0, Run(() => Rows(Field<ListView>(page, "trimListView")).Count));

            Run(() => Menu(page, "Reset"));
            // Reset clears the years and brings the statuses back to YNNNN, with only the first
            // status checked.
            Assert.Equal(new[] { "", "YNNNN" }, new[] { Request(page, "mdlyears"), Request(page, "statuses") });
            Assert.Equal(new[] { false, false }, Checks(page, "mdlYearsListView"));
        }

        [Fact]
        public void TheStatusesDefaultToDealerInventory()
        {
            FilterPage page = Expand(Loaded(LogInWithDealer()), "expandStatusButton");

            Assert.Equal(new[] { true, false, false, false, false }, Checks(page, "statusListView"));
            Choose(page, "statusListView", "PORT", "CATEGORY 5");
            // The field has one letter per status row, in order, and Y means checked: the default
            // first row plus PORT (second) and CATEGORY 5 (fifth) gives YYNNY.
            Assert.Equal("YYNNY", Request(page, "statuses"));
        }
    
        [Fact]
        public void TheLaterListsLoadForTheChosenTrimsAndPackagesAndAccessoriesShareOneList()
        {
            FilterPage page = Avenna2025();
            Choose(page, "trimListView", "SPORT");

            Expand(page, "expandExteriorColorButton");
            Assert.Equal("ALL EXTERIOR COLORS", Run(() => RowTexts(Field<ListView>(page, "extColorsListView"))[0]));
            Expand(page, "expandInteriorColorButton");
            Assert.NotEmpty(Run(() => RowTexts(Field<ListView>(page, "intColorsListView"))));
            Choose(Expand(page, "expandPackageButton"), "packageListView", "Technology Package");
            Choose(Expand(page, "expandAccessoriesButton"), "accessoryListView", "Rear Lip Spoiler");
            // The accessory code SPL goes into the same packages field, after the package code
            // TEC.
            Assert.Equal("TEC!SPL", Request(page, "packages"));
        }
    }
}
