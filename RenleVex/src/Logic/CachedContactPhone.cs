/*
 * A phone number and its kind label, kept as plain strings for the cached contact data.
 */
using Microsoft.Phone.UserData;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Device.Location;

namespace RenleVex.Logic
{
    public class CachedContactPhone
    {
        public string Phone { get; set; }
        public string Kind { get; set; }
    }
}
