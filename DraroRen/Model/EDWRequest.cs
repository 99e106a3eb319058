/*
 * Describes a search request as plain properties without XML attributes, so the property names are
 * the serialized names; each list stays null until the caller assigns it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DraroRen.Model
{
    public class EDWRequest
    {
        public string userId { get; set; }

        public UserInfo userInfo { get; set; }

        /// <summary>
        /// Items are wrapper objects such as DealerReq, so a serializer writes each entry as an
        /// object with a dealerCode member rather than as a bare string.
        /// </summary>
        public List<DealerReq> dealerCodes { get; set; }

        public List<MdlYearsReq> mdlYears { get; set; }

        public List<CarlinesReq> carlines { get; set; }

        public List<TrimsReq> trims { get; set; }

        public List<ExtColorsReq> extColors { get; set; }

        public List<IntColorsReq> intColors { get; set; }

        public List<OptionsReq> options { get; set; }

        public List<StatusesReq> statuses { get; set; }

        public string searchTime { get; set; }


    }

    public class DealerReq
    {
        public string dealerCode { get; set; }
    }

    public class MdlYearsReq
    {
        public string mdlYear { get; set; }
    }

    public class CarlinesReq
    {
        public string carline { get; set; }
    }

    public class TrimsReq
    {
        public string trim { get; set; }
    }

    public class ExtColorsReq
    {
        public string extColor { get; set; }
    }

    public class IntColorsReq
    {
        public string intColor { get; set; }
    }

    public class OptionsReq
    {
        public string option { get; set; }
    }
    public class StatusesReq
    {
        public string status { get; set; }
    }
    public class UserInfo
    {
        /// <summary>
        /// The four codes are public fields while userType is a property, so a serializer that
        /// reads only properties would leave the codes out.
        /// </summary>
        public string locationCode;
        public string regionCode;
        public string districtCode;
        public string dealerCode;
        public string userType { get; set; }
    }
}
