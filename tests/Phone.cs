using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone.UserData;
using RenleVex.Crawl.Logic;
using RenleVex.Logic;
using RenleVex.Serialization;
using Xunit;

// The phone's stores and the console are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dialer.Tests
{
    static class Phone
    {
        /// <summary>
        /// Empties the app's storage and puts these contacts in the phone's store.
        /// </summary>
        public static void Fresh(params Contact[] contacts)
        {
            using (var store = Store())
            {
                store.Remove();
            }
            Contacts.Store.Clear();
            Contacts.Store.AddRange(contacts);
        }

        public static IsolatedStorageFile Store()
        {
            return IsolatedStorageFile.GetUserStoreForApplication();
        }

        /// <summary>
        /// The contacts in Contacts.bin, as the crawl wrote them.
        /// </summary>
        public static CachedContact[] Cache()
        {
            using (var store = Store())
            using (var stream = store.OpenFile(ContactsCrawlManager.ContactsCacheFileName, FileMode.Open))
            {
                return (CachedContact[])SilverlightSerializer.Deserialize(stream);
            }
        }

        public static Contact Contact(string name, string[] phones = null, string[] emails = null, byte[] picture = null)
        {
            return new Contact
            {
                DisplayName = name,
                Accounts = { new Account { Kind = "Phone" } },
                PhoneNumbers = (phones ?? new string[0]).Select(p => new ContactPhoneNumber { PhoneNumber = p, Kind = "Mobile" }).ToList(),
                EmailAddresses = (emails ?? new string[0]).Select(e => new ContactEmailAddress { EmailAddress = e }).ToList(),
                Picture = picture
            };
        }

        /// <summary>
        /// What the action writes to the console, where the stand-in's launchers and tile write.
        /// </summary>
        public static string Output(Action action)
        {
            var old = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(old);
            }
            return writer.ToString();
        }
    }
}
