/*
 * Reads a version XML element into separate Android and iOS version and force-update strings; each
 * property binds to the element name given in its attribute, not to its own name.
 */
using System.Xml.Serialization;

namespace DraroRen.Model
{
    [XmlRoot(ElementName = "version")]
    public class ForceUpdate
    {
        [XmlElement(ElementName = "andoidVersion")]
        public string androidVersion { get; set; }
        [XmlElement(ElementName = "iosVersion")]
        public string iosVersion { get; set; }
        [XmlElement(ElementName = "forceUpdateA")]
        public string androidForceUpdate { get; set; }
        [XmlElement(ElementName = "forceUpdateI")]
        public string iosForceUpdate { get; set; }
    }
}
