using RenleVex.Logic;

namespace RenleVex.ViewModel
{
    /// <summary>
    /// A cached contact as the contact card and the profile show it.
    /// </summary>
    public class ContactViewModel
    {
        public ContactViewModel(CachedContact contact)
        {
            Contact = contact;
        }

        public CachedContact Contact { get; private set; }

        public string Name
        {
            get { return Contact.DisplayName; }
        }

        /// <summary>
        /// The first phone number, or null for a contact with none.
        /// </summary>
        public string QuickPhone
        {
            get { return Contact.Phones == null ? null : Contact.Phones[0].Phone; }
        }
    }
}
