/*
 * Tests the app's pages and view models on top of the library: the settings page's crawl button,
 * the contact card's call button and the Recent list, and the profile's detail items with their
 * call, text, mail and copy actions. It also covers the detail template selector and a view model
 * reading a cache the agent wrote. Pages are built directly, their buttons are clicked with
 * RaiseClick, and launcher effects are checked through the console text that Phone.Output
 * captures. SelectAnn crawls one contact and makes it the shared main view model's selected
 * contact, which the card and profile tests depend on.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Dial.Secondary;
using Dialer.UpdateCacheAndIcon;
using Example;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using RenleVex.Crawl.Logic;
using RenleVex.Logic;
using RenleVex.ViewModel;
using Xunit;

namespace Dialer.Tests
{
    public class PagesTests
    {
        private static readonly byte[] Picture = { 1, 2, 3 };

        /// <summary>
        /// Crawls Ann, with a picture, two phones and an e-mail, and selects her.
        /// </summary>
        private static ContactViewModel SelectAnn()
        {
            Phone.Fresh(Phone.Contact("Ann", new[] { "555 010", "555 011" }, new[] { "ann@example.org" }, Picture));
            // The crawl's first cached contact is wrapped in a ContactViewModel before it is
            // selected.
            var ann = new ContactViewModel(ContactsCrawlManager.BeginCrawl()[0]);
            ViewModels.MainStatic.SelectedContact = ann;
            return ann;
        }

        [Fact]
        public void SettingsCrawlButtonFillsTheContacts()
        {
            Phone.Fresh(Phone.Contact("Ann", new[] { "555 010" }), Phone.Contact("Bob", emails: new[] { "bob@example.org" }));

            ((Button)new Settings().FindName("ButtonCrawl")).RaiseClick();

            // The click's crawl is awaited by polling IsCrawling for up to ten seconds, after
            // which both contacts must appear in order.
            Assert.True(SpinWait.SpinUntil(() => !ViewModels.MainStatic.IsCrawling, TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "Ann", "Bob" }, ViewModels.MainStatic.Contacts.Select(c => c.DisplayName));
        }

        [Fact]
        public void ContactCardCallsTheQuickPhoneAndPutsTheContactFirstInRecentOnce()
        {
            var ann = SelectAnn();
            // A second, empty contact gives Recent an entry to order the selected one against.
            var other = new ContactViewModel(new CachedContact());
            ViewModels.MainStatic.AddContactToRecent(ann);
            ViewModels.MainStatic.AddContactToRecent(other);
            var call = (ApplicationBarIconButton)new ContactCard().FindName("CallButton");

            // The card calls the first phone, its quick phone, and names the contact in the
            // output.
            Assert.Equal("PhoneCallTask: call 555 010 (Ann)", Phone.Output(call.RaiseClick).Trim());
            // After the call the selected contact comes first, ahead of the other, and appears in
            // Recent only once even though it was added earlier.
            Assert.Equal(new[] { ann, other }, ViewModels.MainStatic.Recent.Take(2));
            Assert.Single(ViewModels.MainStatic.Recent, r => r.Contact == ann.Contact);
        }

        [Fact]
        public void ProfileListsThePictureThenEachPhoneThenEachEmail()
        {
            SelectAnn();

            var details = Program.Load(new Profile());

            // The picture comes first, then one item per phone, then one per e-mail, so index 2 is
            // the second phone and index 3 is the e-mail.
            Assert.Equal(new[] { ItemType.Picture, ItemType.Phone, ItemType.Phone, ItemType.Email }, details.Select(d => d.Type));
            Assert.IsType<BitmapImage>(details[0].Data);
            Assert.Equal("555 011", ((CachedContactPhone)details[2].Data).Phone);
            Assert.Equal("ann@example.org", details[3].Data);
        }

        [Fact]
        public void ProfileButtonsCallTextMailAndCopy()
        {
            SelectAnn();
            var profile = new Profile();
            var details = Program.Load(profile);
            // tap shows the item at the given index and finds the named button. It then clicks
            // either the button or the first entry of its context menu, and returns the trimmed
            // console text.
            Func<int, string, bool, string> tap = (index, name, copy) =>
            {
                var button = Program.Show(profile, details[index], name);
                return Phone.Output(copy ? ((MenuItem)ContextMenuService.GetContextMenu(button).Items[0]).RaiseClick : (Action)button.RaiseClick).Trim();
            };

            Assert.Equal("PhoneCallTask: call 555 011 (Ann)", tap(2, "CallButton", false));
            Assert.Equal("SmsComposeTask: text 555 011", tap(2, "TextButton", false));
            Assert.Equal("EmailComposeTask: mail ann@example.org", tap(3, "EmailButton", false));
            // The copy entry puts the item's own text on the clipboard, whichever button carries
            // the menu.
            Assert.Equal("Clipboard: 555 011", tap(2, "TextButton", true));
            Assert.Equal("Clipboard: ann@example.org", tap(3, "EmailButton", true));
        }

        [Fact]
        public void TemplateSelectorPicksTheItemsTemplateAndKeepsTheLastForOtherContent()
        {
            var selector = new DetailsTemplateSelector { ImageTemplate = new DataTemplate(), PhoneTemplate = new DataTemplate(), EmailTemplate = new DataTemplate() };

            selector.Content = new DetaisItem { Type = ItemType.Picture };
            Assert.Same(selector.ImageTemplate, selector.ContentTemplate);
            selector.Content = new DetaisItem { Type = ItemType.Email };
            Assert.Same(selector.EmailTemplate, selector.ContentTemplate);
            selector.Content = new DetaisItem { Type = ItemType.Phone };
            Assert.Same(selector.PhoneTemplate, selector.ContentTemplate);
            // Neither an address item nor a plain string matches a template, so the phone template
            // chosen last stays in place.
            selector.Content = new DetaisItem { Type = ItemType.Address };
            selector.Content = "text";
            Assert.Same(selector.PhoneTemplate, selector.ContentTemplate);
        }

        [Fact]
        public void AboutOpensWithItsView()
        {
            // Constructing the page loads its view, and the test passes if that does not throw.
            new About();
        }

        [Fact]
        public void ViewModelReadsTheCacheTheAgentWrote()
        {
            Phone.Fresh(Phone.Contact("Ann", new[] { "555 010" }), Phone.Contact("Carl"));
            // An agent run writes the cache; a new MainViewModel reads it, and the contact with no
            // phone or e-mail is not in it.
            new ScheduledAgent().Invoke(new PeriodicTask("agent"));

            var contact = Assert.Single(new MainViewModel().Contacts);
            Assert.Equal("Ann", contact.DisplayName);
            // With only one phone, that phone is the quick phone.
            Assert.Equal("555 010", new ContactViewModel(contact).QuickPhone);
        }
    }
}
