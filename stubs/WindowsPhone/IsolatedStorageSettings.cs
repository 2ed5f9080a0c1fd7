// Stand-in for the phone's IsolatedStorageSettings: one store for the app, kept in the app's own
// isolated storage as a DataContractSerializer dictionary, loaded on first use and written by Save.
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

// The tests empty the store between runs, as a new install would.
[assembly: InternalsVisibleTo("OilCalculator.Tests")]

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "ApplicationSettings.xml";
        static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
        static IsolatedStorageSettings applicationSettings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return applicationSettings ?? (applicationSettings = new IsolatedStorageSettings()); }
        }

        IsolatedStorageSettings()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (!store.FileExists(FileName)) return;
            using (Stream stream = store.OpenFile(FileName, FileMode.Open))
            {
                values = (Dictionary<string, object>)Serializer.ReadObject(stream);
            }
        }

        /// <summary>A new start of the app, or a test that empties the store, loads it again.</summary>
        internal static void Unload()
        {
            applicationSettings = null;
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            if (values.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public void Save()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            using (Stream stream = store.OpenFile(FileName, FileMode.Create))
            {
                Serializer.WriteObject(stream, values);
            }
        }
    }
}
