/*
 * Flattens a phone contact into a cached record of plain fields for display and text search. The
 * constructor reads the contact once. It copies phones and emails into arrays and builds
 * space-separated search strings from them. Addresses, company details, notes and websites go into
 * the pipe-delimited All string. DumpPicture writes the contact's picture to PicturePath. It needs
 * the live Contact, which only the Contact-taking constructor keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RenleVex.Serialization;
using Microsoft.Phone.UserData;

namespace RenleVex.Logic
{
    public class CachedContact
    {
        /// <summary>
        /// Kept only so DumpPicture can fetch the picture later. The parameterless constructor
        /// leaves it null.
        /// </summary>
        [DoNotSerialize]
        private Contact Contact;
        public string NickName;
        public CachedContactPhone[] Phones;
        /// <summary>
        /// Each number appears twice, as entered and with everything but digits and '+' stripped.
        /// </summary>
        public string SearchablePhones;
        public string[] Emails;
        public string SearcheableEmails;
        public string DisplayName;
        /// <summary>
        /// Display name, nickname, addresses, company text, notes and websites, each followed by
        /// '|'.
        /// </summary>
        public string All;
        /// <summary>
        /// Taken from the contact object's hash code, and also used to name the picture file.
        /// </summary>
        public int Id;
        public string Accounts;
        public List<CachedAddress> Addresses;
        public bool HasPicture;

        public CachedContact(Contact c)
        {
            Contact = c;

            StringBuilder builder = new StringBuilder();
            StringBuilder all = new StringBuilder();

            DisplayName = c.DisplayName;

            // With the "{0}|" format, a display name "Ann" and nickname "Annie" give "Ann|Annie|".
            all.AppendFormat(ContactConstants.AppendFormatWithDelimiter, DisplayName);

            Id = c.GetHashCode();

            if(c.CompleteName != null && !string.IsNullOrEmpty(c.CompleteName.Nickname))
            {
                NickName = c.CompleteName.Nickname;
                all.AppendFormat(ContactConstants.AppendFormatWithDelimiter, NickName);
            }
            
            var accs = c.Accounts;
            var accsc = accs.Count;
            builder.Clear();
            // Kinds are joined with ", ", so two accounts of kinds A and B give "A, B".
            builder.Append(accs[0].Kind);
            if (accsc > 1)
            {
                for (var i = 1; i < accsc; i++)
                {
                    builder.Append(", ");
                    builder.Append(accs[i].Kind);
                }
            }

            Accounts = builder.ToString();

            var phones = c.PhoneNumbers;
            var count = phones.Count;

            if (count > 0)
            {
                builder.Clear();
                Phones = new CachedContactPhone[count];
                for (var i = 0; i < count; i++)
                {
                    var p = phones[i];
                    var pn = p.PhoneNumber;
                    Phones[i] = new CachedContactPhone {Phone = pn, Kind = p.Kind.ToString()};
                    builder.Append(pn);
                    builder.Append(" ");
                    // For example, "+1 (555) 010-2030" becomes "+15550102030", so a search for
                    // either form matches.
                    builder.Append(ContactConstants.ClearPhoneNumberRegex.Replace(pn, string.Empty));
                    builder.Append(" ");
                }

                SearchablePhones = builder.ToString();

                // The check is on the contact's own name, not the field. When a nameless contact
                // has both phones and emails, the email string set below replaces this one.
                if (c.DisplayName == null)
                {
                    DisplayName = SearchablePhones;
                }
            }

            var addys = c.Addresses;
            var addyc = addys.Count;

            if (addyc > 0)
            {
                for (var i = 0; i < addyc; i++)
                {
                    var cadd = addys[i];
                    // Each address is added to All through its string formatting.
                    var add = new CachedAddress(cadd.PhysicalAddress, cadd.Kind.ToString());
                    all.AppendFormat(ContactConstants.AppendFormatWithDelimiter, add);
                }
            }

            var companies = c.Companies;
            var companiesc = companies.Count;

            if (companiesc > 0)
            {
                builder.Clear();
                // Job title, company name and office location of every company are space-joined
                // and added to All as a single delimited entry.
                for (var i = 0; i < companiesc; i++)
                {
                    var com = companies[i];
                    if (!string.IsNullOrEmpty(com.JobTitle))
                    {
                        builder.Append(com.JobTitle);
                        builder.Append(" ");
                    }

                    if (!string.IsNullOrEmpty(com.CompanyName))
                    {
                        builder.Append(com.CompanyName);
                        builder.Append(" ");
                    }

                    if (!string.IsNullOrEmpty(com.OfficeLocation))
                    {
                        builder.Append(com.OfficeLocation);
                        builder.Append(" ");
                    }
                }

                all.AppendFormat(ContactConstants.AppendFormatWithDelimiter, builder);
            }

            var emails = c.EmailAddresses;
            var emailsc = emails.Count;

            if (emailsc > 0)
            {
                builder.Clear();
                Emails = new string[emailsc];
                for (var i = 0; i < emailsc; i++)
                {
                    var email = emails[i];
                    Emails[i] = email.EmailAddress;
                    builder.Append(email.EmailAddress);
                    builder.Append(" ");
                }

                SearcheableEmails = builder.ToString();
                if (c.DisplayName == null)
                {
                    DisplayName = SearcheableEmails;
                }
            }

            var notes = c.Notes;
            var notesc = notes.Count;
            if (notesc > 0)
            {
                for (var i = 0; i < notesc; i++)
                {
                    all.AppendFormat(ContactConstants.AppendFormatWithDelimiter, notes[i]);
                }
            }

            var sites = c.Websites;
            var sitesc = sites.Count;
            if(sitesc > 0)
            {
                for (var i = 0; i < sitesc; i++)
                {
                    all.AppendFormat(ContactConstants.AppendFormatWithDelimiter, sites[i]);
                }
            }

            // Contacts with no name, phones or emails end up with an empty display name, not null.
            if (DisplayName == null)
            {
                DisplayName = string.Empty;
            }

            All = all.ToString();
        }

        public CachedContact()
        {
        }

        /// <summary>
        /// FileMode.Create overwrites any earlier picture for this Id. HasPicture stays unchanged
        /// when the contact has no picture stream.
        /// </summary>
        public void DumpPicture(IsolatedStorageFile iso)
        {
            using (var stream = Contact.GetPicture())
            {
                if (stream != null)
                {
                    using (var isof = iso.OpenFile(PicturePath, FileMode.Create, FileAccess.Write))
                    {
                        stream.CopyTo(isof);
                        HasPicture = true;
                    }
                }
            }
        }

        [DoNotSerialize]
        public string PicturePath
        {
            // DumpPicture writes the picture to this path.
            get { return string.Format("Pictures/{0}.png", Id); }
        }

    }

    public class ContactConstants
    {
        /// <summary>
        /// Matches every character that is neither a digit nor '+'.
        /// </summary>
        public static readonly Regex ClearPhoneNumberRegex = new Regex("[^\\d\\+]", RegexOptions.Compiled);

        public const string AppendFormatWithDelimiter = "{0}|";
        public const string AppendFormat = "{0} ";
    }
}
