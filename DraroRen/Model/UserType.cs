/*
 * Reads a user XML element into userType, rgnCd, distCd, dlrCd and manager strings; every value
 * stays text, and a missing element leaves its property null.
 */
using System.Xml.Serialization;

namespace DraroRen.Model
{
    [XmlRoot(ElementName = "user")]
    public class UserType
    {
        [XmlElement(ElementName = "userType")]
        public string userType { get; set; }
        [XmlElement(ElementName = "rgnCd")]
        public string rgnCd { get; set; }
        [XmlElement(ElementName = "distCd")]
        public string distCd { get; set; }
        [XmlElement(ElementName = "dlrCd")]
        public string dlrCd { get; set; }
        [XmlElement(ElementName = "manager")]
        public string manager { get; set; }
    }
}
