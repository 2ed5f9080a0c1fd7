// Stand-in for the phone's application service, licence and Marketplace (Microsoft.Phone.Shell,
// .Marketplace and .Tasks): the licence always answers trial, and the Marketplace is one printed line.
using System;
using System.IO.IsolatedStorage;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; internal set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        /// <summary>The app leaves the foreground; the phone saves its settings.</summary>
        internal void Deactivate()
        {
            if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs());
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        internal void Activate()
        {
            if (Activated != null) Activated(this, new ActivatedEventArgs());
        }

        /// <summary>The app ends normally; the phone saves its settings.</summary>
        internal void Close()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        /// <summary>Set by a test alone, to try the bought branch; nothing in the app or the stand-in sets it.</summary>
        public static bool BoughtInTest;

        public bool IsTrial()
        {
            return !BoughtInTest;
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    using Microsoft.Phone.Shell;

    public enum MarketplaceContentType { Applications }

    public sealed class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }
        public string ContentIdentifier { get; set; }

        /// <summary>
        /// Leaves the app for the Marketplace detail page; the user comes back without buying, so the
        /// app is deactivated and then activated again.
        /// </summary>
        public void Show()
        {
            PhoneApplicationService.Current.Deactivate();
            PhoneHost.Output.WriteLine("Marketplace: detail page of " + ContentType + " " + ContentIdentifier);
            PhoneApplicationService.Current.Activate();
        }
    }
}
