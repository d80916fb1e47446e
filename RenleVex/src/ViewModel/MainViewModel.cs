using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using RenleVex.Crawl.Logic;
using RenleVex.Logic;
using RenleVex.Serialization;

namespace RenleVex.ViewModel
{
    public static class ViewModels
    {
        private static readonly Lazy<MainViewModel> Main = new Lazy<MainViewModel>(() => new MainViewModel());

        /// <summary>
        /// The app's main view model, created on first use.
        /// </summary>
        public static MainViewModel MainStatic
        {
            get { return Main.Value; }
        }
    }

    public class MainViewModel
    {
        /// <summary>
        /// Reads the contact cache under the files mutex, as the crawl writes it; with no cache
        /// file, or without the mutex, there are no contacts.
        /// </summary>
        public MainViewModel()
        {
            Contacts = new CachedContact[0];
            Recent = new List<ContactViewModel>();
            using (var isoFilesMutexHandle = new InterProcessSync.IsoFilesMutexHandle())
            {
                var owned = isoFilesMutexHandle.WaitOne(TimeSpan.FromSeconds(BackgroundAgentConstants.IsoFilesMutexTimeout));
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (owned && store.FileExists(ContactsCrawlManager.ContactsCacheFileName))
                    {
                        using (var stream = store.OpenFile(ContactsCrawlManager.ContactsCacheFileName, FileMode.Open, FileAccess.Read))
                        {
                            Contacts = (CachedContact[])SilverlightSerializer.Deserialize(stream);
                        }
                    }
                }
            }
        }

        public CachedContact[] Contacts { get; private set; }

        public bool IsCrawling { get; private set; }

        public ContactViewModel SelectedContact { get; set; }

        /// <summary>
        /// The contacts last called, texted or mailed, the latest first.
        /// </summary>
        public List<ContactViewModel> Recent { get; private set; }

        /// <summary>
        /// Runs the crawl, which blocks, off the UI thread; its result replaces Contacts on the UI
        /// thread, and IsCrawling stays true until then.
        /// </summary>
        public void BeginCrawl()
        {
            IsCrawling = true;
            ThreadPool.QueueUserWorkItem(state =>
            {
                var contacts = ContactsCrawlManager.BeginCrawl(state);
                DispatcherHelper.OnUI(() =>
                {
                    Contacts = contacts;
                    IsCrawling = false;
                });
            });
        }

        public void AddContactToRecent(ContactViewModel contact)
        {
            Recent.RemoveAll(r => r.Contact == contact.Contact);
            Recent.Insert(0, contact);
        }
    }
}
