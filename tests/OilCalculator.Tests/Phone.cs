using System;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone;
using Xunit;

// The phone stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OilCalculator.Tests
{
    /// <summary>Starts the app through the phone stand-in as Main does, typing the given commands.</summary>
    static class Phone
    {
        public static string[] Run(params string[] commands)
        {
            StringWriter output = new StringWriter();
            PhoneHost.Run(() => new App(), new StringReader(string.Join("\n", commands)), output);
            // Each screen ends with an empty line.
            return output.ToString().Split("\n\n");
        }

        public static void EmptyStore()
        {
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
            IsolatedStorageSettings.Unload();
        }

        public static void StoreFirstLaunch(DateTime date)
        {
            EmptyStore();
            IsolatedStorageSettings.ApplicationSettings.Add("FirstLaunchDate", date);
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }
}
