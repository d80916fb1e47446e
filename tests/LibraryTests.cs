/*
 * Tests the contact library directly: the crawl and the contacts cache it writes, the serializer's
 * rule of skipping members that equal a new instance's, and the shared settings file. It also
 * covers how a phone contact is flattened into a CachedContact for search and display, and which
 * launcher failure TaskHelper.SafeExec swallows. Contacts are built with the Phone helpers and
 * exact strings are compared, so any change to a separator or a trailing space in the flattening
 * shows up here.
 */
using System;
using System.Device.Location;
using System.IO;
using System.Linq;
using Microsoft.Phone.UserData;
using RenleVex;
using RenleVex.Crawl.Logic;
using RenleVex.Logic;
using RenleVex.Serialization;
using Xunit;

namespace Dialer.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void CrawlWritesACacheThatReadsBackWhole()
        {
            // Two phones, an e-mail, a one-byte picture and a note exercise every part the cache
            // keeps.
            var ann = Phone.Contact("Ann", new[] { "+1 (555) 010", "555 011" }, new[] { "ann@example.org" }, new byte[] { 7 });
            ann.Notes.Add("note");
            Phone.Fresh(ann);

            var crawled = ContactsCrawlManager.BeginCrawl();

            var read = Assert.Single(Phone.Cache());
            Assert.Equal(crawled[0].Id, read.Id);
            // Phones keep their text as entered, each paired with its kind.
            Assert.Equal(new[] { "+1 (555) 010:Mobile", "555 011:Mobile" }, read.Phones.Select(p => p.Phone + ":" + p.Kind));
            Assert.Equal(new[] { "ann@example.org" }, read.Emails);
            // All is the display name and then the notes, each closed by a bar.
            Assert.Equal("Ann|note|", read.All);
            Assert.Equal(crawled[0].SearchablePhones, read.SearchablePhones);
            Assert.True(read.HasPicture);
        }

        [Fact]
        public void MembersEqualToThoseOfANewInstanceAreNotWritten()
        {
            var contact = new CachedContact { Id = 5, Emails = new string[0], NickName = "Annie" };

            // Emails, an empty array, counts as equal to a new instance's value, so only Id and
            // NickName are written.
            Assert.Equal(new[] { "Id", "NickName" }, GetWritableAttributes.GetFields(contact).Select(e => e.FieldInfo.Name).OrderBy(n => n));

            var stream = new MemoryStream();
            SilverlightSerializer.Serialize(contact, stream);
            stream.Position = 0;
            var read = (CachedContact)SilverlightSerializer.Deserialize(stream);
            Assert.Equal(5, read.Id);
            Assert.Equal("Annie", read.NickName);
            // The skipped member comes back null, not as the empty array it was.
            Assert.Null(read.Emails);
        }

        [Fact]
        public void SharedSettingsRoundTripAndAMissingOrCutShortFileReadsAsDefaults()
        {
            Phone.Fresh();
            using (var store = Phone.Store())
            {
                // A new store has no settings file, so the read yields defaults.
                Assert.Equal(DateTime.MinValue, SettingsProvider.ReadSharedSettings<SharedSettings>(store).LastAgentRun);

                var when = new DateTime(2026, 12, 13, 10, 0, 0);
                SettingsProvider.WriteSharedSettings(new SharedSettings { LastAgentRun = when, LastRefreshTime = when.AddMinutes(1) });
                var read = SettingsProvider.ReadSharedSettings<SharedSettings>(store);
                Assert.Equal(when, read.LastAgentRun);
                Assert.Equal(when.AddMinutes(1), read.LastRefreshTime);

                // Overwriting the file with three bytes cuts it short, and the read then falls
                // back to defaults instead of throwing.
                using (var file = store.OpenFile("sharedsettings.bin", FileMode.Create))
                {
                    file.Write(new byte[] { 1, 2, 3 }, 0, 3);
                }
                read = SettingsProvider.ReadSharedSettings<SharedSettings>(store);
                Assert.Equal(DateTime.MinValue, read.LastAgentRun);
                Assert.Equal(DateTime.MinValue, read.LastRefreshTime);
            }
        }

        [Fact]
        public void ContactIsFlattenedForSearch()
        {
            var ann = Phone.Contact("Ann", new[] { "+1 (555) 010" });
            ann.CompleteName = new CompleteName { Nickname = "Annie" };
            ann.Accounts.Add(new Account { Kind = "Outlook" });
            ann.Addresses.Add(new ContactAddress { PhysicalAddress = new CivicAddress { City = "Oslo", PostalCode = "0150" }, Kind = "Home" });
            ann.Companies.Add(new ContactCompanyInformation { JobTitle = "Engineer", CompanyName = "Fjord" });
            ann.Websites.Add("example.org");

            var cached = new CachedContact(ann);

            // All joins the display name, the nickname, the address's city and postal code, the
            // job title and company, and the website. Each section is closed by a bar and each
            // part inside a section by a trailing space; the account kind is not included.
            Assert.Equal("Ann|Annie|Oslo 0150 |Engineer Fjord |example.org|", cached.All);
            // Each phone appears as written and then as its plus sign and digits only, both
            // followed by a space.
            Assert.Equal("+1 (555) 010 +1555010 ", cached.SearchablePhones);
            // Account kinds are joined by a comma and a space, and the first one comes from
            // Phone.Contact.
            Assert.Equal("Phone, Outlook", cached.Accounts);
            // An address with nothing set gives an empty string.
            Assert.Equal(string.Empty, new CachedAddress().ToString());
        }

        [Fact]
        public void SafeExecSwallowsOnlyTheFailureOfALauncherOpenedTwice()
        {
            // An InvalidOperationException is swallowed, while an ArgumentException passes
            // through.
            TaskHelper.SafeExec(() => { throw new InvalidOperationException(); });
            Assert.Throws<ArgumentException>(() => TaskHelper.SafeExec(() => { throw new ArgumentException(); }));
        }

        [Fact]
        public void ContactWithoutANameIsNamedByItsPhonesOrElseItsEmails()
        {
            // Without a name, the display name is built from the phones, in the same two forms as
            // SearchablePhones, or else from the e-mails, or else left empty.
            Assert.Equal("555 010 555010 ", new CachedContact(Phone.Contact(null, new[] { "555 010" })).DisplayName);
            Assert.Equal("bob@example.org ", new CachedContact(Phone.Contact(null, emails: new[] { "bob@example.org" })).DisplayName);
            Assert.Equal(string.Empty, new CachedContact(Phone.Contact(null)).DisplayName);
        }
    }
}
