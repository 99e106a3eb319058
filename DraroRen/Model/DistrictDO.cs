/*
 * Binds a districtList XML element to code and name strings; missing elements leave them null.
 */
using System.Xml.Serialization;

namespace DraroRen.Model
{
    [XmlRoot(ElementName = "districtList")]
    public class DistrictDO
    {
        [XmlElement(ElementName = "code")]
        public string code { get; set; }
        [XmlElement(ElementName = "name")]
        public string name { get; set; }
    }
}
