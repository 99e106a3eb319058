/*
 * Builds result XML from the Row template and passes it straight to ResultViewModel, with no
 * server or page involved. One test shows that vehicles elements nested in other elements are
 * found, and that wsAvailable reads "true" as true and "0" as false. The other shows that one
 * blank dayinstock throws, so no partial list is built.
 */
using DraroRen.Model;
using Xunit;

namespace DraroRen.Tests
{
    public class ResultParsingTests
    {
        /// <summary>
        /// The placeholders are: {0} days in stock, {1} VIN, {2} wsAvailable.
        /// </summary>
        const string Row = "<vehicles><dlrcode>20345</dlrcode><mdlyear>2025</mdlyear><status>Dealer Inventory</status><dayinstock>{0}</dayinstock>"
            + "<msrp>31295</msrp><vin>{1}</vin><wsAvailable>{2}</wsAvailable><showInv>true</showInv><showETA>false</showETA></vehicles>";

        [Fact]
        public void EachVehiclesElementAtAnyDepthBecomesOneResult()
        {
            string xml = "<response>" + string.Format(Row, 12, "VIN1", "true") + "<group>" + string.Format(Row, 3, "VIN2", "0") + "</group></response>";

            var model = new ResultViewModel(xml);

            Assert.Equal(new[] { "VIN1", "VIN2" }, new[] { model.results[0].vin, model.results[1].vin });
            Assert.Equal(12, model.results[0].dayinstock);
            Assert.True(model.results[0].wsAvailable);
            Assert.False(model.results[1].wsAvailable);
        }

        [Fact]
        public void ANonNumericDaysInStockAbortsTheWholeList()
        {
            string xml = "<response>" + string.Format(Row, 12, "VIN1", "true") + string.Format(Row, "", "VIN2", "true") + "</response>";

            Assert.ThrowsAny<System.InvalidOperationException>(() => new ResultViewModel(xml));
        }
    }
}
