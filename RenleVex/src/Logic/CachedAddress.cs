/*
 * Holds a serializable copy of a CivicAddress plus a caller-given kind label, and turns it into
 * one display string. The copying constructor takes the fields one for one; ToString joins the
 * non-empty ones through ContactConstants.AppendFormat.
 */
using System.Device.Location;
using System.Xml.Serialization;
using System.Text;

namespace RenleVex.Logic
{
    public class CachedAddress
    {
        public string AddressLine1;
        public string AddressLine2;
        public string Building;
        public string City;
        public string CountryRegion;
        public string FloorLevel;
        public string PostalCode;
        public string StateProvince;
        public string Kind;

        /// <summary>
        /// The parameterless constructor lets a serializer create the object before filling its
        /// public fields.
        /// </summary>
        public CachedAddress()
        {

        }

        /// <summary>
        /// Reads the address values once, at construction, so later changes to ca are not reflected
        /// here.
        /// </summary>
        public CachedAddress(CivicAddress ca, string kind)
        { 
            this.AddressLine1 = ca.AddressLine1;
            this.AddressLine2 = ca.AddressLine2;
            this.Building = ca.Building;
            this.City = ca.City;
            this.CountryRegion = ca.CountryRegion;
            this.FloorLevel = ca.FloorLevel;
            this.PostalCode = ca.PostalCode;
            this.StateProvince = ca.StateProvince;
            this.Kind = kind;
        }

        /// <summary>
        /// Order is address lines, building, city, country, state, then postal code; FloorLevel and
        /// Kind are never shown. Null or empty fields are skipped, but whitespace-only ones are
        /// still appended. With only AddressLine1 and City set, two formatted pieces result; with
        /// every field empty the result is an empty string.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            if(!string.IsNullOrEmpty(AddressLine1))
            {
                sb.AppendFormat(ContactConstants.AppendFormat, AddressLine1);
            }
            if(!string.IsNullOrEmpty(AddressLine2))
            {
                sb.AppendFormat(ContactConstants.AppendFormat, AddressLine2);
            }
            if(!string.IsNullOrEmpty(Building))
            {
                sb.AppendFormat(ContactConstants.AppendFormat, Building);
            }
            if(!string.IsNullOrEmpty(City))
            {
                sb.AppendFormat(ContactConstants.AppendFormat, City);
            }
            if(!string.IsNullOrEmpty(CountryRegion))
            {
                sb.AppendFormat(ContactConstants.AppendFormat, CountryRegion);
            }
            if(!string.IsNullOrEmpty(StateProvince))
            {
                sb.AppendFormat(ContactConstants.AppendFormat, StateProvince);
            }
            if(!string.IsNullOrEmpty(PostalCode))
            {
                sb.AppendFormat(ContactConstants.AppendFormat, PostalCode);
            }
            return sb.ToString();
        }
    }
}
