/*
 * Serializes search criteria under a request root for a results query, with one XML element per
 * criterion.
 */
using System.Xml.Serialization;

namespace DraroRen.Model
{
    [XmlRoot(ElementName = "request")]
    public class GetResultRequest
    {
        /// <summary>
        /// Each criterion is one string, not a list, so several selections must already be joined
        /// into it; XmlSerializer writes no element for a null value.
        /// </summary>
        [XmlElement(ElementName = "dlrCodes")]
        public string dlrCodes { get; set; }
        [XmlElement(ElementName = "mdlyears")]
        public string mdlyears { get; set; }
        [XmlElement(ElementName = "carlines")]
        public string carlines { get; set; }
        [XmlElement(ElementName = "trims")]
        public string trims { get; set; }
        [XmlElement(ElementName = "extcolors")]
        public string extcolors { get; set; }
        [XmlElement(ElementName = "intcolors")]
        public string intcolors { get; set; }
        [XmlElement(ElementName = "packages")]
        public string packages { get; set; }
        [XmlElement(ElementName = "statuses")]
        public string statuses { get; set; }
    }
}
