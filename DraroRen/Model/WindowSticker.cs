/*
 * Maps a windowSticker XML element: heading and assurance are plain text, while vehicle, dealer,
 * fuel information, standard features and warranties each deserialize into their own nested type.
 */
using System.Xml;
using System.Xml.Serialization;

namespace DraroRen.Model
{
    [XmlRoot(ElementName = "windowSticker")]
    public class WindowSticker
    {
        [XmlElement(ElementName = "heading")]
        public string heading { get; set; }
        [XmlElement(ElementName = "assurance")]
        public string assurance { get; set; }
        /// <summary>
        /// A nested element missing from the XML leaves its property null, so readers must check it
        /// before using its members.
        /// </summary>
        [XmlElement(ElementName = "vehicle")]
        public Vehicle vehicle { get; set; }
        [XmlElement(ElementName = "dealer")]
        public DealerDetails dealer { get; set; }
        [XmlElement(ElementName = "fuelInformation")]
        public FuelInformation fuelInformation { get; set; }
        [XmlElement(ElementName = "standardFeatures")]
        public StandardFeatures standardFeatures { get; set; }
        [XmlElement(ElementName = "warranties")]
        public Warranties warranties { get; set; }
    }
}
