/*
 * Calls Utilities directly to check the environment fallback and the list-height helpers. The
 * environment test saves each case, reads back the environment and API base, and saves PROD again
 * in finally.
 */
using DraroRen.Commons;
using DraroRen.SQLLite;
using Xunit;

namespace DraroRen.Tests
{
    public class UtilitiesTests : AppTest
    {
        public UtilitiesTests(ServerFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void TheEnvironmentFallsBackToProdOnlyWhenUnsetOrTooShort()
        {
            try
            {
                // A null or one-letter value falls back to PROD, while QA and STAGE are kept, and
                // STAGE gets an empty API base.
                var cases = new[] { (saved: (string)null, used: "PROD", api: "https://portal.example/m171/InventoryTracker/api/"),
                    ("Q", "PROD", "https://portal.example/m171/InventoryTracker/api/"),
                    ("QA", "QA", "https://portaltest.example/m271/InventoryTracker/api/"),
                    ("STAGE", "STAGE", "") };
                foreach (var (saved, used, api) in cases)
                {
                    Utilities.saveEnvironment(saved);
                    Assert.Equal((used, api), (Utilities.getEnvironmentValue(), Utilities.getURLPathAcToEnv()));
                }
            }
            finally
            {
                SQLiteManager.SharedInstance().SaveEnvironment("PROD");
            }
        }

        [Fact]
        public void FilterListsStopGrowingAtSixRowsAndDealerListsDoNot()
        {
            Run(() =>
            {
                // Filter list heights: 0 rows give 0, 5 give 220, and both 6 and 20 give 240. A
                // dealer list of 20 rows gives 900.
                Assert.Equal(new[] { 0, 220, 240, 240 }, new[] { Utilities.getHeightOfFilterList(0), Utilities.getHeightOfFilterList(5), Utilities.getHeightOfFilterList(6), Utilities.getHeightOfFilterList(20) });
                Assert.Equal(900, Utilities.getHeightOfListView(20));
            });
        }
    }
}
