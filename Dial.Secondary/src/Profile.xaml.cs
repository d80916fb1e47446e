using System;
using System.Windows;
using System.Windows.Controls;
using RenleVex.ViewModel;
using RenleVex.Logic;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Windows.Media.Imaging;
using RenleVex;
using RenleVex.Languages;
using System.Threading;
using System.IO.IsolatedStorage;
using System.IO;

namespace Dial.Secondary
{
    public partial class Profile : UserControl
    {
        /// <summary>
        /// Set in ProfileLoaded from the selected contact and read later on a thread-pool thread by
        /// InitProfile.
        /// </summary>
        CachedContact _contact = null;
        ObservableCollection<DetaisItem> _details = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// </summary>
        public Profile()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ProfileLoaded);
        }

        /// <summary>
        /// Handles the Loaded event of the ProfileLoaded control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ProfileLoaded(object sender, RoutedEventArgs e)
        {
            // With no selected contact the list is never filled, and the handlers below would fail
            // on a null SelectedContact.
            if (ViewModels.MainStatic.SelectedContact == null)
                return;

            _contact = ViewModels.MainStatic.SelectedContact.Contact;
            // A new collection on each Loaded, handed to its own worker, so reloading the control
            // does not duplicate items.
            _details = new ObservableCollection<DetaisItem>();
            // File and list work runs off the UI thread; only bitmap creation and the ItemsSource
            // assignment are sent back to it.
            ThreadPool.QueueUserWorkItem(new WaitCallback(InitProfile), _details);
        }

        /// <summary>
        /// Initializes the profile.
        /// </summary>
        /// <param name="state">The collection that this fill adds to.</param>
        private void InitProfile(object state)
        {
            var details = (ObservableCollection<DetaisItem>)state;

            // The picture item is added first, so it heads the list ahead of phones and e-mails.
            if (_contact.HasPicture)
            {
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Throws if PicturePath is missing from isolated storage, and nothing here
                    // catches it on the worker thread.
                    using (IsolatedStorageFileStream pictureStream = isolatedStorage.OpenFile(_contact.PicturePath, FileMode.Open, FileAccess.Read))
                    {
                        // The bytes are copied into memory because the file stream is disposed
                        // before the UI-thread callback runs SetSource.
                        MemoryStream memStream = new MemoryStream();
                        pictureStream.CopyTo(memStream);
                        pictureStream.Close();
                        memStream.Position = 0;


                        DetaisItem item = new DetaisItem();
                        item.Type = ItemType.Picture;
                        // Added without Data; the bitmap is assigned later on the UI thread,
                        // because BitmapImage needs that thread.
                        details.Add(item);
                        DispatcherHelper.OnUI(() =>
                        {
                            try
                            {
                                BitmapImage bitmap = new BitmapImage();
                                bitmap.SetSource(memStream);
                                item.Data = bitmap;
                            }
                            catch
                            {
                                // Unreadable image data leaves Data null instead of failing the
                                // whole load.
                                item.Data = null;
                            }
                        });
                    }
                }
            }

            if (_contact.Phones != null)
            {
                foreach (CachedContactPhone phone in _contact.Phones)
                {
                    DetaisItem item = new DetaisItem();
                    item.Data = phone;
                    item.Type = ItemType.Phone;

                    details.Add(item);
                }
            }
            if (_contact.Emails != null)
            {
                foreach (string email in _contact.Emails)
                {
                    DetaisItem item = new DetaisItem();
                    item.Data = email;
                    item.Type = ItemType.Email;

                    details.Add(item);
                }
            }

            // The list is bound only after all items are added, so the worker thread never changes
            // a collection that is already bound.
            DispatcherHelper.OnUI(() =>
            {
                lbDetails.ItemsSource = details;
            });

        }

        /// <summary>
        /// Sets the copy context menu.
        /// </summary>
        /// <param name="buttonCall">The button call.</param>
        /// <param name="dataContext">The data context.</param>
        private void SetCopyContextMenu(Button buttonCall, object dataContext)
        {
            // Attaches a single Copy menu item whose DataContext is the phone or e-mail value it
            // copies.
            ContextMenu menu = new ContextMenu();
            MenuItem itemClick = new MenuItem() { DataContext = dataContext };
            itemClick.Header = Localization.Menu_Copy;
            itemClick.Click += new RoutedEventHandler(CopyMenuItem_Click);
            menu.Items.Add(itemClick);
            ContextMenuService.SetContextMenu(buttonCall, menu);


        }
        /// <summary>
        /// Gives each phone and e-mail button its copy menu when it loads.
        /// </summary>
        private void DetailButton_Loaded(object sender, RoutedEventArgs e)
        {
            SetCopyContextMenu((Button)sender, ((Button)sender).DataContext);
        }

        /// <summary>
        /// Handles the Click event of the EmailButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void EmailButton_Click(object sender, RoutedEventArgs e)
        {
            Button buttonCall = (Button)sender;

            EmailComposeTask emailTask = new EmailComposeTask();
            emailTask.To = buttonCall.DataContext as string;
            // The contact goes to recents and the event is logged before the task is shown, even
            // if Show fails.
            ViewModels.MainStatic.AddContactToRecent(ViewModels.MainStatic.SelectedContact);
            FlurryWP7SDK.Api.LogEvent("Mail_Details");

            TaskHelper.SafeExec(emailTask.Show);
        }

        /// <summary>
        /// Handles the Click event of the TextButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void TextButton_Click(object sender, RoutedEventArgs e)
        {
            Button buttonCall = (Button)sender;


            SmsComposeTask smsTask = new SmsComposeTask();
            // Throws if the button's DataContext is not a CachedContactPhone.
            smsTask.To = (buttonCall.DataContext as CachedContactPhone).Phone;
         
            ViewModels.MainStatic.AddContactToRecent(ViewModels.MainStatic.SelectedContact);
            FlurryWP7SDK.Api.LogEvent("Sms_Details");

            TaskHelper.SafeExec(smsTask.Show);
        }

        /// <summary>
        /// Handles the Click event of the MapAddressButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void MapAddressButton_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Handles the Click event of the CallButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void CallButton_Click(object sender, RoutedEventArgs e)
        {
            Button buttonCall = (Button)sender;

            PhoneCallTask phoneCallTask = new PhoneCallTask();
            phoneCallTask.PhoneNumber = (buttonCall.DataContext as CachedContactPhone).Phone;
            phoneCallTask.DisplayName = ViewModels.MainStatic.SelectedContact.Name;
            ViewModels.MainStatic.AddContactToRecent(ViewModels.MainStatic.SelectedContact);
            // Logs the same event name as a call started from the main list.
            FlurryWP7SDK.Api.LogEvent("Call_Main");

            TaskHelper.SafeExec(phoneCallTask.Show);
        }
        /// <summary>
        /// Handles the Click event of the CopyMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void CopyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            string str = null;
            // A phone copies only its number; any other value, such as an e-mail string, copies
            // its ToString text.
            if (item.DataContext is CachedContactPhone)
            {
                str = (item.DataContext as CachedContactPhone).Phone;
            }
            else
            {
                str = item.DataContext.ToString();
            }

            // Clipboard.SetText here runs from a click handler, as the platform requires.
            Clipboard.SetText(str);

        }

    }
}
