// Plays the phone on the stand-in SDK: its contact store, its scheduler running the background
// agent, and its navigation and user opening the pages and tapping their buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Dial.Secondary;
using Dialer.UpdateCacheAndIcon;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Microsoft.Phone.UserData;
using RenleVex;
using RenleVex.Logic;
using RenleVex.ViewModel;

namespace Example
{
    /// <summary>
    /// Program reads the main view model only after the agent has finished, so the view model's
    /// constructor can find any cache the agent wrote.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Arguments: the JSON file of the phone's contacts, and the mobile operator's name.
        /// </summary>
        public static void Main(string[] args)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Deleting the application's store clears whatever an earlier run left, such as
                // the contacts cache and shared settings, so each run starts empty.
                store.Remove();
            }
            // Picture files named in the JSON are looked up beside the JSON file, not in the
            // working folder.
            var folder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
            foreach (var node in JsonNode.Parse(File.ReadAllText(args[0])).AsArray())
            {
                // System.Text.Json's default options match keys to Contact's property names
                // case-sensitively and skip unknown keys such as PictureFile, which is read below.
                var contact = node.Deserialize<Contact>();
                if (node["PictureFile"] != null)
                {
                    contact.Picture = File.ReadAllBytes(Path.Combine(folder, (string)node["PictureFile"]));
                }
                // SearchAsync answers from this static list, so it must be filled before the agent
                // runs.
                Contacts.Store.Add(contact);
            }
            DeviceNetworkInformation.CellularMobileOperator = args[1];

            var agent = new ScheduledAgent();
            // Join waits for Invoke to return; IsCompleted then tells whether OnInvoke called
            // NotifyComplete.
            var scheduler = new Thread(() => agent.Invoke(new PeriodicTask("Dialer.UpdateCacheAndIcon")));
            scheduler.Start();
            scheduler.Join();
            Console.WriteLine("Agent completed: " + agent.IsCompleted);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                Console.WriteLine("LastAgentRun: " + SettingsProvider.ReadSharedSettings<SharedSettings>(store).LastAgentRun);
            }
            Print("Contacts read from the agent's cache");

            ((Button)new Settings().FindName("ButtonCrawl")).RaiseClick();
            // IsCrawling turns false only when the UI thread runs the action that BeginCrawl
            // queued, right after Contacts is replaced, so this loop waits for the crawl's result.
            while (ViewModels.MainStatic.IsCrawling)
            {
                Thread.Sleep(10);
            }
            Print("Contacts after the crawl button");

            foreach (var contact in ViewModels.MainStatic.Contacts)
            {
                Console.WriteLine("Contact card of " + contact.DisplayName);
                ViewModels.MainStatic.SelectedContact = new ContactViewModel(contact);
                var card = new ContactCard();
                ((ApplicationBarIconButton)card.FindName("CallButton")).RaiseClick();
                var profile = (Profile)card.FindName("profile");
                foreach (var item in Load(profile))
                {
                    // Data is either a phone entry, printed with its kind, or another value,
                    // printed through string concatenation.
                    var phone = item.Data as CachedContactPhone;
                    Console.WriteLine("  " + item.Type + ": " + (phone != null ? phone.Phone + " (" + phone.Kind + ")" : item.Data));
                    foreach (var name in new[] { "CallButton", "TextButton", "EmailButton" })
                    {
                        // Show gives null when the item's template has no button of that name, so
                        // only buttons the template has are tapped, each followed by the first
                        // entry of its long-press menu.
                        var button = Show(profile, item, name);
                        if (button != null)
                        {
                            button.RaiseClick();
                            ((MenuItem)ContextMenuService.GetContextMenu(button).Items[0]).RaiseClick();
                        }
                    }
                }
            }

            new About();
            Console.WriteLine("About opened");
        }

        private static void Print(string title)
        {
            Console.WriteLine(title + ":");
            foreach (var c in ViewModels.MainStatic.Contacts)
            {
                // Phones and Emails are null for a contact without them, so both fall back to
                // empty arrays.
                Console.WriteLine("  " + c.DisplayName + " | phones: " + string.Join(", ", (c.Phones ?? new CachedContactPhone[0]).Select(p => p.Phone))
                    + " | e-mails: " + string.Join(", ", c.Emails ?? new string[0]));
            }
        }

        /// <summary>
        /// Raises the profile's Loaded and waits for its details list to be filled.
        /// </summary>
        public static List<DetaisItem> Load(Profile profile)
        {
            var list = (ListBox)profile.FindName("lbDetails");
            // ItemsSource may be filled on another thread, so it is polled for up to ten seconds;
            // if it is still null, SpinUntil returns false and Cast throws ArgumentNullException.
            profile.RaiseLoaded();
            SpinWait.SpinUntil(() => list.ItemsSource != null, TimeSpan.FromSeconds(10));
            return list.ItemsSource.Cast<DetaisItem>().ToList();
        }

        /// <summary>
        /// Lays the item out through the list's templates and returns its button of that name, if
        /// it has one, bound to the item's Data and loaded.
        /// </summary>
        public static Button Show(Profile profile, DetaisItem item, string name)
        {
            // Each LoadContent call builds a new selector, and ContentTemplate is read right after
            // Content is set, so the selector must choose it in OnContentChanged.
            var selector = (DetailsTemplateSelector)((ListBox)profile.FindName("lbDetails")).ItemTemplate.LoadContent();
            selector.Content = item;
            var button = (Button)((FrameworkElement)selector.ContentTemplate.LoadContent()).FindName(name);
            if (button != null)
            {
                // Bindings are not read when the XAML is built, so DataContext is set by hand
                // before Loaded handlers run.
                button.DataContext = item.Data;
                button.RaiseLoaded();
            }
            return button;
        }
    }
}
