/*
 * Plain data classes that XmlSerializer maps onto vehicle XML: vehicle details with priced
 * options, fuel-economy texts, standard feature groups, dealer details with an address, and
 * warranties. Each property is bound to exactly one element name. Nesting comes from properties
 * typed as other classes here. Repeated sibling elements are collected into List<T> properties.
 * All leaf values are kept as strings, so reading the XML does no numeric or boolean conversion.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DraroRen.Model
{
    /// <summary>
    /// XmlRoot names the element only when Vehicle is the document root. When a class is nested,
    /// the name comes from the XmlElement on the property that refers to it.
    /// </summary>
    [XmlRoot(ElementName = "vehicle")]
    public class Vehicle
    {
        [XmlElement(ElementName = "year")]
        public string year { get; set; }
        [XmlElement(ElementName = "modelTrimName")]
        public string modelTrimName { get; set; }
        [XmlElement(ElementName = "trim")]
        public string trim { get; set; }
        [XmlElement(ElementName = "exteriorColor")]
        public string exteriorColor { get; set; }
        [XmlElement(ElementName = "interiorColor")]
        public string interiorColor { get; set; }
        [XmlElement(ElementName = "interiorMaterial")]
        public string interiorMaterial { get; set; }
        [XmlElement(ElementName = "transmission")]
        public string transmission { get; set; }
        [XmlElement(ElementName = "engine")]
        public string engine { get; set; }
        /// <summary>
        /// Element names match case-sensitively, so this binds only &lt;VIN&gt; and not
        /// &lt;vin&gt;.
        /// </summary>
        [XmlElement(ElementName = "VIN")]
        public string VIN { get; set; }
        /// <summary>
        /// Kept as raw text, so a value such as "$32,500" is read as written instead of failing
        /// numeric parsing.
        /// </summary>
        [XmlElement(ElementName = "msrp")]
        public string msrp { get; set; }
        [XmlElement(ElementName = "msrpDisclaimer")]
        public string msrpDisclaimer { get; set; }
        [XmlElement(ElementName = "generalDisclaimer")]
        public string generalDisclaimer { get; set; }
        /// <summary>
        /// An XmlElement on a list means there is no wrapper element. Each &lt;options&gt; element
        /// directly under &lt;vehicle&gt; becomes one Option, read from its description, msrp and
        /// other children.
        /// </summary>
        [XmlElement(ElementName = "options")]
        public List<Option> options { get; set; }
    }
    [XmlRoot(ElementName = "fuelInformation")]
    public class FuelInformation
    {
        [XmlElement(ElementName = "epaTexts")]
        public EpaTexts epaTexts { get; set; }
        /// <summary>
        /// Typed as EpaTexts, so &lt;cityMPG&gt; is read as a list of its &lt;epaText&gt; children
        /// rather than as a single value. The highway and cost properties below work the same way.
        /// </summary>
        [XmlElement(ElementName = "cityMPG")]
        public EpaTexts cityMPG { get; set; }
        [XmlElement(ElementName = "highwayMPG")]
        public EpaTexts highwayMPG { get; set; }
        [XmlElement(ElementName = "estimatedAnnualFuelCost")]
        public EpaTexts estimatedAnnualFuelCost { get; set; }
    }
    [XmlRoot(ElementName = "standardFeatures")]
    public class StandardFeatures
    {
        [XmlElement(ElementName = "safetyAndSecurityFeatures")]
        public SafetyAndSecurityFeatures safetyAndSecurityFeatures { get; set; }
        [XmlElement(ElementName = "interiorFeatures")]
        public InteriorFeatures interiorFeatures { get; set; }
        [XmlElement(ElementName = "exteriorFeatures")]
        public ExteriorFeatures exteriorFeatures { get; set; }
        [XmlElement(ElementName = "engineAndMechanicalFeatures")]
        public EngineAndMechanicalFeatures engineAndMechanicalFeatures { get; set; }
    }
    [XmlRoot(ElementName = "dealer")]
    public class DealerDetails
    {
        [XmlElement(ElementName = "dealerId")]
        public string dealerId { get; set; }
        [XmlElement(ElementName = "name")]
        public string name { get; set; }
        /// <summary>
        /// The same Address class that maps &lt;address&gt; elsewhere in this file also maps the
        /// dealer's nested address.
        /// </summary>
        [XmlElement(ElementName = "address")]
        public Address address { get; set; }
    }
    [XmlRoot(ElementName = "address")]
    public class Address
    {
        [XmlElement(ElementName = "street1")]
        public string street1 { get; set; }
        [XmlElement(ElementName = "street2")]
        public string street2 { get; set; }
        [XmlElement(ElementName = "city")]
        public string city { get; set; }
        [XmlElement(ElementName = "state")]
        public string state { get; set; }
        [XmlElement(ElementName = "zipcode")]
        public string zipcode { get; set; }
        [XmlElement(ElementName = "phone")]
        public string phone { get; set; }
    }
    [XmlRoot(ElementName = "option")]
    public class Option
    {
        [XmlElement(ElementName = "description")]
        public string description { get; set; }
        [XmlElement(ElementName = "formattedMsrp")]
        public string formattedMsrp { get; set; }
        [XmlElement(ElementName = "idCode")]
        public string idCode { get; set; }
        [XmlElement(ElementName = "msrp")]
        public string msrp { get; set; }
        /// <summary>
        /// A string rather than a bool, so text other than "true", "false", "1" or "0" is accepted
        /// instead of failing deserialization.
        /// </summary>
        [XmlElement(ElementName = "isPackage")]
        public string isPackage { get; set; }
        [XmlElement(ElementName = "optionTypeCode")]
        public string optionTypeCode { get; set; }
    }
    [XmlRoot(ElementName = "warranties")]
    public class Warranties
    {
        /// <summary>
        /// Repeated children are flattened into the list. For example,
        /// &lt;warranties&gt;&lt;warranty&gt;A&lt;/warranty&gt;&lt;warranty&gt;B&lt;/warranty&gt;&lt;/warranties&gt;
        /// yields a list of two strings, "A" and "B".
        /// </summary>
        [XmlElement(ElementName = "warranty")]
        public List<string> warranty { get; set; }
    }
    [XmlRoot(ElementName = "safetyAndSecurityFeatures")]
    public class SafetyAndSecurityFeatures
    {
        [XmlElement(ElementName = "safetyAndSecurityFeature")]
        public List<string> safetyAndSecurityFeature { get; set; }
    }
    [XmlRoot(ElementName = "interiorFeatures")]
    public class InteriorFeatures
    {
        [XmlElement(ElementName = "interiorFeature")]
        public List<string> interiorFeature { get; set; }
    }
    [XmlRoot(ElementName = "exteriorFeatures")]
    public class ExteriorFeatures
    {
        [XmlElement(ElementName = "exteriorFeature")]
        public List<string> exteriorFeature { get; set; }
    }
    [XmlRoot(ElementName = "engineAndMechanicalFeatures")]
    public class EngineAndMechanicalFeatures
    {
        [XmlElement(ElementName = "engineAndMechanicalFeature")]
        public List<string> engineAndMechanicalFeature { get; set; }
    }
    [XmlRoot(ElementName = "epaTexts")]
    public class EpaTexts
    {
        /// <summary>
        /// Each &lt;epaText&gt; child adds one string, in document order.
        /// </summary>
        [XmlElement(ElementName = "epaText")]
        public List<string> epaText { get; set; }
    }
}
