/*
 * Binds a values XML element to a code and name string pair through XmlSerializer attributes.
 */
using System.Xml.Serialization;

namespace DraroRen.Model
{
    [XmlRoot(ElementName = "values")]
    public class CommonDO
    {
        [XmlElement(ElementName = "code")]
        public string code { get; set; }
        [XmlElement(ElementName = "name")]
        public string name { get; set; }
    }
}
