/*
 * Maps a dealerList XML element to a code and name pair; Dealer, which has no XML attributes,
 * carries an id, a name, a row-check flag and two color strings.
 */
using System.Xml.Serialization;

namespace DraroRen.Model
{
    [XmlRoot(ElementName = "dealerList")]
    public class DealerDO
    {
        [XmlElement(ElementName = "code")]
        public string code { get; set; }
        [XmlElement(ElementName = "name")]
        public string name { get; set; }
    }
    public class Dealer
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool RowCheck { get; set; }
        public string Color { get; set; }
        public string FavColor { get; set; }
    }

}
