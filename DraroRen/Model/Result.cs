/*
 * Turns a vehicle-search XML reply into a list of Result objects. The constructor creates the list
 * and fills it at once, so any parse or deserialization error escapes from construction. Each
 * vehicles element found below the root is copied into its own document and deserialized by
 * XmlSerializer, whose expected root name matches the XmlRoot on Result.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DraroRen.Model
{
    /// <summary>
    /// Elements absent from a vehicles node leave the strings null, dayinstock 0 and the three
    /// flags false.
    /// </summary>
    [XmlRoot(ElementName = "vehicles")]
    public class Result
    {
        [XmlElement(ElementName = "dlrstate")]
        public string dlrstate { get; set; }
        [XmlElement(ElementName = "carline")]
        public string carline { get; set; }
        [XmlElement(ElementName = "carlineName")]
        public string carlineName { get; set; }
        [XmlElement(ElementName = "dlrname")]
        public string dlrname { get; set; }
        [XmlElement(ElementName = "extcolor")]
        public string extcolor { get; set; }
        [XmlElement(ElementName = "dlrcode")]
        public string dlrcode { get; set; }
        [XmlElement(ElementName = "mdlyear")]
        public string mdlyear { get; set; }
        [XmlElement(ElementName = "status")]
        public string status { get; set; }
        [XmlElement(ElementName = "invoice")]
        public string invoice { get; set; }
        /// <summary>
        /// Parsed as an integer, so non-numeric text such as "12 days" makes Deserialize throw
        /// InvalidOperationException.
        /// </summary>
        [XmlElement(ElementName = "dayinstock")]
        public int dayinstock { get; set; }
        [XmlElement(ElementName = "mdlCd")]
        public string mdlCd { get; set; }
        [XmlElement(ElementName = "dlrcity")]
        public string dlrcity { get; set; }
        [XmlElement(ElementName = "msrp")]
        public string msrp { get; set; }
        [XmlElement(ElementName = "destFee")]
        public string destFee { get; set; }
        [XmlElement(ElementName = "vin")]
        public string vin { get; set; }
        [XmlElement(ElementName = "intcolor")]
        public string intcolor { get; set; }
        [XmlElement(ElementName = "trim")]
        public string trim { get; set; }
        [XmlElement(ElementName = "trimName")]
        public string trimName { get; set; }
        [XmlElement(ElementName = "image")]
        public string image { get; set; }
        [XmlElement(ElementName = "color")]
        public string color { get; set; }
        [XmlElement(ElementName = "intImage")]
        public string intImage { get; set; }
        /// <summary>
        /// XML booleans accept only true, false, 1 or 0; any other text makes deserialization fail.
        /// </summary>
        [XmlElement(ElementName = "wsAvailable")]
        public bool wsAvailable { get; set; }
        [XmlElement(ElementName = "showInv")]
        public bool showInv { get; set; }
        [XmlElement(ElementName = "showETA")]
        public bool showETA { get; set; }
        [XmlElement(ElementName = "eta")]
        public string eta { get; set; }
        [XmlElement(ElementName = "driveCd")]
        public string driveCd { get; set; }
    }

    public class ResultViewModel
    {

        public IList<Result> results { get; set; }

        public object SelectedItem { get; set; }

        public ResultViewModel(string xml)
        {
            results = new List<Result>();
            GenerateList(xml);
        }

        private void GenerateList(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities that the reply references are not
            // fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xml);
            // Searches descendants only, at any depth, so a reply whose root is itself vehicles
            // yields no results; a root holding two vehicles children yields two Results in
            // document order.
            XmlNodeList xmlNodelist = xmlDoc.DocumentElement.GetElementsByTagName("vehicles");
            for (int i = 0; i < xmlNodelist.Count; i++)
            {
                XmlDocument vehicleDoc = new XmlDocument();
                vehicleDoc.XmlResolver = null;
                vehicleDoc.LoadXml(xmlNodelist[i].OuterXml);
                XmlElement vehicleRoot = vehicleDoc.DocumentElement;
                XmlSerializer serializer = new XmlSerializer(typeof(Result));
                Result result;
                using (TextReader reader = new StringReader(vehicleRoot.OuterXml))
                {
                    // A mismatched vehicle makes Deserialize throw, and nothing here catches it,
                    // so one bad vehicle aborts the whole constructor.
                    result = (Result)serializer.Deserialize(reader);
                    results.Add(result);
                }
                   
            }
        }
    }
}
