/*
 * Tests the scheduled background agent against a freshly reset phone; each test runs it through
 * Run, which invokes the agent with a periodic task and reports whether it completed. One test
 * checks what a full run leaves behind: the cached contacts, the stored picture, the tile output
 * and the run times in the shared settings. The others check that the agent still completes but
 * writes no contacts cache when it ran recently, or while the app side holds an inter-process
 * mutex, which RunWhileHeld keeps held on a second thread for the whole run.
 */
using System;
using System.IO;
using System.Threading;
using Dialer.UpdateCacheAndIcon;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Scheduler;
using RenleVex;
using RenleVex.Crawl.Logic;
using RenleVex.Logic;
using Xunit;

namespace Dialer.Tests
{
    public class AgentTests
    {
        /// <summary>
        /// Runs the agent as the phone's scheduler does, and tells whether the run completed.
        /// </summary>
        private static bool Run()
        {
            var agent = new ScheduledAgent();
            agent.Invoke(new PeriodicTask("agent"));
            // The result is the agent's IsCompleted flag, read after Invoke returns.
            return agent.IsCompleted;
        }

        [Fact]
        public void PeriodicRunCachesContactsAndPicturesAndPutsOperatorOnTile()
        {
            // There are three contacts: one with a phone and a three-byte picture, one with only
            // an e-mail, and one with neither.
            Phone.Fresh(Phone.Contact("Ann", new[] { "555 010" }, picture: new byte[] { 1, 2, 3 }),
                Phone.Contact("Bob", emails: new[] { "bob@example.org" }), Phone.Contact("Carl"));
            DeviceNetworkInformation.CellularMobileOperator = "Telenor";

            // The run's console output must include the tile line carrying the operator name set
            // just above.
            Assert.Contains("Tile: title Telenor", Phone.Output(() => Assert.True(Run())));

            var cached = Phone.Cache();
            using (var store = Phone.Store())
            {
                // Only the first two are cached, because a contact with no phone and no e-mail is
                // left out.
                Assert.Equal(new[] { "Ann", "Bob" }, Array.ConvertAll(cached, c => c.DisplayName));
                Assert.True(cached[0].HasPicture);
                using (var picture = store.OpenFile(cached[0].PicturePath, FileMode.Open))
                {
                    Assert.Equal(3, picture.Length);
                }
                var settings = SettingsProvider.ReadSharedSettings<SharedSettings>(store);
                Assert.True(settings.LastAgentRun > DateTime.Now.AddMinutes(-1));
                // A full run stamps both times with the same value.
                Assert.Equal(settings.LastAgentRun, settings.LastRefreshTime);
            }
        }

        [Fact]
        public void RunWithinTwoHoursOfTheLastDoesNotCrawl()
        {
            Phone.Fresh(Phone.Contact("Ann", new[] { "555 010" }));
            using (var store = Phone.Store())
            {
                SettingsProvider.ReadSharedSettings<SharedSettings>(store);
            }
            // The last run is set one hour back, so the agent completes but writes no cache.
            SettingsProvider.WriteSharedSettings(new SharedSettings { LastAgentRun = DateTime.Now.AddHours(-1) });

            Assert.True(Run());
            Assert.False(CacheWritten());
        }

        /// <summary>
        /// Runs the agent while another thread, as the app would, holds a mutex from take to release.
        /// </summary>
        private static bool RunWhileHeld(Action take, Action release)
        {
            Phone.Fresh(Phone.Contact("Ann", new[] { "555 010" }));
            var held = new ManualResetEvent(false);
            var done = new ManualResetEvent(false);
            var app = new Thread(() =>
            {
                take();
                held.Set();
                done.WaitOne();
                release();
            });
            app.Start();
            // The main thread waits until the mutex is taken, so the agent runs only while it is
            // held. The thread that took it releases it only after done is set, once the run is
            // over.
            held.WaitOne();

            var completed = Run();
            done.Set();
            app.Join();
            return completed;
        }

        private static bool CacheWritten()
        {
            using (var store = Phone.Store())
            {
                return store.FileExists(ContactsCrawlManager.ContactsCacheFileName);
            }
        }

        [Fact]
        public void RunWhileTheAppHoldsAMutexLeavesTheCacheAloneButCompletes()
        {
            // In each case the agent still completes, but the cache file stays absent.
            Assert.True(RunWhileHeld(InterProcessSync.StartAppMutex, InterProcessSync.StopAppMutex));
            Assert.False(CacheWritten());

            var settings = new InterProcessSync.SettingsMutexHandle();
            // WaitOne with a zero timeout tries to take the settings mutex without waiting.
            Assert.True(RunWhileHeld(() => settings.WaitOne(TimeSpan.Zero), settings.Dispose));
            Assert.False(CacheWritten());

            // The crawl runs, but its files are left to the holder.
            var files = new InterProcessSync.IsoFilesMutexHandle();
            Assert.True(RunWhileHeld(() => files.WaitOne(TimeSpan.Zero), files.Dispose));
            Assert.False(CacheWritten());
        }
    }
}
