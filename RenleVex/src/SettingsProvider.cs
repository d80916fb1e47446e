/*
 * Reads and writes settings objects as binary files in isolated storage, with one file for app
 * settings and one for shared settings. Reading creates an empty file when none exists. Writing
 * opens its own user store and writes only to a file that already exists, so a read must come
 * first. Values use a flag-then-value format: the Read...IfExists helpers read a boolean, then the
 * value only if it is true, and return the default when the flag is false or the stream has ended.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace RenleVex
{
    public static class SettingsProvider
    {
        private const string SettingsFileName = "settings.bin";
        private const string SharedSettingsFileName = "sharedsettings.bin";

        public static T ReadSettings<T>(IsolatedStorageFile store) where T : SettingBase, new()
        {
            return ReadSettingsImpl<T>(store, SettingsFileName);
        }

        private static T ReadSettingsImpl<T>(IsolatedStorageFile store, string fileName) where T : SettingBase, new()
        {
            var t = new T();

            if (!store.FileExists(fileName))
            {
                // An empty file lets a new settings object read all its defaults, because every
                // helper returns its default at end of stream.
                using (store.CreateFile(fileName))
                {
                }
            }

            using (var isoFileStream = store.OpenFile(fileName, FileMode.Open, FileAccess.Read))
            using (var isoFile = new BinaryReader(isoFileStream))
            {
                t.Read(isoFile);
            }

            return t;
        }

        public static void WriteSettings<T>(T t) where T : SettingBase, new()
        {
            WriteSettingsImpl(t, SettingsFileName);
        }

        private static void WriteSettingsImpl<T>(T t, string fileName) where T : SettingBase, new()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // If the file was never created, nothing is written and the call returns silently.
                if (store.FileExists(fileName))
                {
                    using (var isoFileStream = store.OpenFile(fileName, FileMode.OpenOrCreate, FileAccess.Write))
                    using (var isoFile = new BinaryWriter(isoFileStream))
                    {
                        t.Write(isoFile);
                    }
                }
            }
        }

        public static long ReadInt64IfExists(this BinaryReader r, long def = 0)
        {
            try
            {
                // A false flag means no value was stored, and the default is returned without
                // reading further.
                if (r.ReadBoolean())
                {
                    return r.ReadInt64();
                }
            }
            catch (EndOfStreamException)
            {
                return def;
            }

            return def;
        }

        public static bool ReadBoolIfExists(this BinaryReader r, bool def = false)
        {
            try
            {
                if (r.ReadBoolean())
                {
                    return r.ReadBoolean();
                }
            }
            catch (EndOfStreamException)
            {
                return def;
            }

            return def;
        }

        public static string ReadStringIfExists(this BinaryReader r, string def = null)
        {
            try
            {
                if (r.ReadBoolean())
                {
                    return r.ReadString();
                }
            }
            catch (EndOfStreamException)
            {
                return def;
            }

            return def;
        }

        public static T ReadSharedSettings<T>(IsolatedStorageFile store)  where T : SettingBase, new()
        {
            return ReadSettingsImpl<T>(store, SharedSettingsFileName);

        }

        public static void WriteSharedSettings<T>(T t) where T : SettingBase, new()
        {
            WriteSettingsImpl(t, SharedSettingsFileName);
        }
    }
}
