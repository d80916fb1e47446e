using System;
using System.Threading;

namespace RenleVex.Logic
{
    /// <summary>
    /// Named mutexes are seen by both the app and the background task, so each name must be the
    /// same in both.
    /// </summary>
    public static class InterProcessSync
    {
        private const string AppName = "Dialer";
        private const string IsoSettingsMutexName = AppName + "_{49EFE523-4249-4370-AB91-DC13900CC43A}";
        private const string IsoFilesMutexName = AppName + "_{EA72D6B3-67DB-49AA-B111-95A348E30761}";
        private const string AppIsRunningMutexName = AppName + "_{29530F52-ABC4-4092-AD27-37BF052A80A6}";

        private static Mutex _appMutex = null;

        public static void StartAppMutex()
        {
            _appMutex = new Mutex(false, AppIsRunningMutexName);
            // Waits at most 1 ms; a mutex not taken is not kept, as there is nothing to release.
            if (!_appMutex.WaitOne(1))
            {
                _appMutex = null;
            }
        }

        public static void StopAppMutex()
        {
            if (_appMutex != null)
            { 
                _appMutex.ReleaseMutex();
            }
        }

        public static bool CheckIfAppRunning()
        {
            bool ret = true;
            var checkMutex = new Mutex(false, AppIsRunningMutexName);
            // If the mutex can't be taken within 1 ms, another holder has it and the app counts as
            // running. If it is taken, it is freed at once.
            if (checkMutex.WaitOne(1))
            {
                ret = false;
                checkMutex.ReleaseMutex();
            }
            checkMutex.Dispose();
            return ret;
        }

        public abstract class DisposableMutexHandle : IDisposable
        {
            private Mutex _mutex;
            private bool _owned;
            public DisposableMutexHandle(string mutexName)
            {
                this._mutex = new Mutex(false, mutexName);
            }

            /// <summary>
            /// Tells whether the mutex was taken; if not, the caller must leave the shared files alone.
            /// </summary>
            public bool WaitOne(TimeSpan time)
            {
                return _owned = _mutex.WaitOne(time);
            }

            /// <summary>
            /// ReleaseMutex needs ownership, so only a mutex that WaitOne took on the same thread
            /// is released. The handle is closed either way.
            /// </summary>
            public void Dispose()
            {
                if (_owned)
                {
                    _mutex.ReleaseMutex();
                }
                _mutex.Dispose();
            }
        }

        public class SettingsMutexHandle : DisposableMutexHandle
        {
            public SettingsMutexHandle() : base(IsoSettingsMutexName) { }
        }

        public class IsoFilesMutexHandle : DisposableMutexHandle
        {
            public IsoFilesMutexHandle() : base(IsoFilesMutexName) { }
        }
    }
}
