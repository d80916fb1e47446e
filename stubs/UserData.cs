// Stands in for the Windows Phone SDK, which can't run here: the phone's contact store, which the
// host (the tests, the example) fills.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Device.Location;

namespace Microsoft.Phone.UserData
{
    public enum FilterKind
    {
        /// <summary>
        /// Only None is defined here; the SDK's enum also has kinds such as DisplayName,
        /// PhoneNumber and EmailAddress.
        /// </summary>
        None
    }

    public class Contacts
    {
        /// <summary>
        /// The contacts in the phone's store.
        /// </summary>
        public static readonly List<Contact> Store = new List<Contact>();

        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        /// <summary>
        /// Answers off the caller's thread with every contact in the store.
        /// </summary>
        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            // The filter, kind and state arguments are ignored, so every contact is returned, and
            // unlike the SDK's event args, these carry no State back.
            var results = Store.ToArray();
            ThreadPool.QueueUserWorkItem(_ => SearchCompleted(this, new ContactsSearchEventArgs { Results = results }));
        }
    }

    public class ContactsSearchEventArgs : EventArgs
    {
        public IEnumerable<Contact> Results { get; set; }
    }

    public class Contact
    {
        public string DisplayName { get; set; }
        public CompleteName CompleteName { get; set; }
        public List<Account> Accounts { get; set; } = new List<Account>();
        public List<ContactPhoneNumber> PhoneNumbers { get; set; } = new List<ContactPhoneNumber>();
        public List<ContactAddress> Addresses { get; set; } = new List<ContactAddress>();
        public List<ContactCompanyInformation> Companies { get; set; } = new List<ContactCompanyInformation>();
        public List<ContactEmailAddress> EmailAddresses { get; set; } = new List<ContactEmailAddress>();
        public List<string> Notes { get; set; } = new List<string>();
        public List<string> Websites { get; set; } = new List<string>();

        /// <summary>
        /// The picture's bytes, set by the host; null for a contact with none.
        /// </summary>
        public byte[] Picture { get; set; }

        public Stream GetPicture()
        {
            return Picture == null ? null : new MemoryStream(Picture);
        }
    }

    public class CompleteName
    {
        public string Nickname { get; set; }
    }

    public class Account
    {
        public string Kind { get; set; }
    }

    public class ContactPhoneNumber
    {
        public string PhoneNumber { get; set; }
        public string Kind { get; set; }
    }

    public class ContactAddress
    {
        public CivicAddress PhysicalAddress { get; set; }
        public string Kind { get; set; }
    }

    public class ContactCompanyInformation
    {
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }
        public string OfficeLocation { get; set; }
    }

    public class ContactEmailAddress
    {
        public string EmailAddress { get; set; }
    }
}

namespace System.Device.Location
{
    public class CivicAddress
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Building { get; set; }
        public string City { get; set; }
        public string CountryRegion { get; set; }
        public string FloorLevel { get; set; }
        public string PostalCode { get; set; }
        public string StateProvince { get; set; }
    }
}
