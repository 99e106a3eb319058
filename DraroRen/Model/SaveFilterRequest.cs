/*
 * Serializes a named filter under a request root with the user id, using the same criteria
 * elements as the results query but without dealer codes.
 */
using System.Xml.Serialization;

namespace DraroRen.Model
{
    [XmlRoot(ElementName = "request")]
    public class SaveFilterRequest
    {
        /// <summary>
        /// Each value is a single string; a null property produces no element, so an unset
        /// criterion is simply absent from the request.
        /// </summary>
        [XmlElement(ElementName = "userid")]
        public string userid { get; set; }
        [XmlElement(ElementName = "name")]
        public string name { get; set; }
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
