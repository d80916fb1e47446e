using System;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Scheduler;
using RenleVex;
using RenleVex.Crawl.Logic;
using RenleVex.Logic;

namespace Dialer.UpdateCacheAndIcon
{
    public partial class ScheduledAgent : Microsoft.Phone.Scheduler.ScheduledTaskAgent
    {
        private static bool _classInitialized;

        /// <summary>
        /// Agents share one static flag, so the unhandled-exception handler is attached once per
        /// process even if the agent class is constructed again.
        /// </summary>
        public ScheduledAgent()
        {
            if (!_classInitialized)
            {
                _classInitialized = true;

                // The handler is attached on the dispatcher thread, where Application.Current is
                // reached.
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    Application.Current.UnhandledException += ScheduledAgent_UnhandledException;
                });
            }
        }

        /// Code to execute on Unhandled Exceptions
        private void ScheduledAgent_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        protected override void OnInvoke(ScheduledTask task)
        {
            if (task is PeriodicTask) // the periodic agent will do our work
            {
                if (!InterProcessSync.CheckIfAppRunning())
                    DoWork();
            }

#if DEBUG
            // In debug builds, for every task type, the agent is relaunched about 60 seconds later
            // to ease testing.
            ScheduledActionService.LaunchForTest(task.Name, TimeSpan.FromSeconds(60));
#endif

            // Must run on every path that returns normally, or the system treats the run as not
            // completed.
            NotifyComplete();
        }

        private void DoWork()
        {
            SharedSettings settings;
            using (var settingsHandle = new InterProcessSync.SettingsMutexHandle())
            {
                // Without the mutex within MutexTimeout, this run leaves the settings and the
                // cache alone.
                if (!settingsHandle.WaitOne(TimeSpan.FromSeconds(BackgroundAgentConstants.MutexTimeout)))
                    return;
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    settings = SettingsProvider.ReadSharedSettings<SharedSettings>(store);
                    // A run within the last two hours skips both the crawl and the settings write.
                    if (settings.LastAgentRun > DateTime.Now.AddHours(-2)) // we're good
                        return;
                }
            }

            // Called with null, so no completion callback is passed; the refresh time below is
            // recorded right after the call returns.
            ContactsCrawlManager.BeginCrawl(null);

            // The settings are read again under the mutex, so changes the app made in between
            // are kept.
            using (var settingsHandle = new InterProcessSync.SettingsMutexHandle())
            {
                if (settingsHandle.WaitOne(TimeSpan.FromSeconds(BackgroundAgentConstants.MutexTimeout)))
                {
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        settings = SettingsProvider.ReadSharedSettings<SharedSettings>(store);
                    }
                    settings.LastRefreshTime = settings.LastAgentRun = DateTime.Now;
                    SettingsProvider.WriteSharedSettings(settings);
                }
            }

            LiveTileManager.UpdateLiveTile();
        }
    }
}
