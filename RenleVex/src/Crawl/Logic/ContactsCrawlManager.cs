/*
 * Reads every phone contact, keeps those with a phone number or email address as CachedContact
 * objects, and writes their pictures and a serialized copy to isolated storage. BeginCrawl starts
 * an asynchronous search and blocks on _event. The SearchCompleted handler rebuilds _contactCache,
 * then calls DumpPictures and UpdateCache while holding SyncLock and the cross-process files
 * mutex. Both helpers read the shared _contactCache, so it must be built first.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Phone.UserData;
using System.IO.IsolatedStorage;
using RenleVex.Serialization;
using System.IO;
using RenleVex.Logic;
using System.Device.Location;

namespace RenleVex.Crawl.Logic
{
    public static class ContactsCrawlManager
    {
        public const string ContactsCacheFileName = "Contacts.bin";

        private static readonly object SyncLock = new object();
        private static CachedContact[] _contactCache = null;
        /// <summary>
        /// Auto-reset, so the WaitOne in BeginCrawl consumes the signal and the next crawl starts
        /// unsignalled.
        /// </summary>
        private static AutoResetEvent _event = new AutoResetEvent(false);

        #region BGA entry points
        public static CachedContact[] BeginCrawl(object state = null)
        {
            // Clears any leftover signal so the WaitOne below returns only when this search
            // completes.
            _event.Reset();
            var contacts = new Contacts();
            contacts.SearchCompleted += (s, e) =>
            {
                // Pick only those contacts that have at least
                // one phone number or email
                // Rebuild
                _contactCache = e.Results
                    .Where(r => r.PhoneNumbers.Any() || r.EmailAddresses.Any())
                    .Select(r => new CachedContact(r))
                    .ToArray();

                lock (SyncLock)
                {
                    // Waits up to IsoFilesMutexTimeout, read as 3 seconds, for other holders of
                    // the same named mutex; disposing the handle releases it only if it was taken.
                    using (var isoFilesMutexHandle = new InterProcessSync.IsoFilesMutexHandle())
                    {
                        // Without the mutex the files are left as they are, and only the returned
                        // cache is new.
                        if (isoFilesMutexHandle.WaitOne(TimeSpan.FromSeconds(BackgroundAgentConstants.IsoFilesMutexTimeout)))
                        {
                            DumpPictures();
                            UpdateCache();
                        }
                    }
                }

                _event.Set();
            };
            // An empty filter with FilterKind.None asks for all contacts.
            contacts.SearchAsync(string.Empty, FilterKind.None, string.Empty);
            // Blocks the caller until the handler sets _event, whether or not the files were
            // written.
            _event.WaitOne();
            return _contactCache;
        }

        private static void UpdateCache()
        {
            using (var fileStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Create replaces any existing Contacts.bin, so the file holds only the
                // latest cache.
                using (var stream = fileStorage.OpenFile(ContactsCacheFileName, FileMode.Create))
                {
                    // Serialize the file with the contact cache
                    SilverlightSerializer.Serialize(_contactCache, stream);
                }
            }
        }

        public static void DumpPictures()
        {
            using (var fileStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!fileStorage.DirectoryExists("Pictures"))
                {
                    fileStorage.CreateDirectory("Pictures");
                }
                // Needs _contactCache set by a finished search; hands the open store to each
                // contact to write its own picture.
                foreach (var c in _contactCache)
                {
                    c.DumpPicture(fileStorage);
                }
            }
        }
        #endregion
    }
}
