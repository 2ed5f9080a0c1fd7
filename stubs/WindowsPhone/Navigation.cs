// Stand-in for the phone's page navigation (System.Windows.Navigation and the frame and page of
// Microsoft.Phone.Controls): pages are built from the app's XAML resources and kept on a back stack.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using Microsoft.Phone;
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    /// <summary>
    /// Carries no Uri, Content or NavigationMode, unlike the platform's NavigationEventArgs, so a
    /// handler cannot learn the page from its arguments.
    /// </summary>
    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }

    /// <summary>
    /// Exposes no Source Uri, unlike the platform's JournalEntry.
    /// </summary>
    public class JournalEntry
    {
        internal PhoneApplicationPage Page;
    }

    public sealed class NavigationService
    {
        readonly PhoneApplicationFrame frame;
        readonly Stack<JournalEntry> backStack = new Stack<JournalEntry>();

        internal NavigationService(PhoneApplicationFrame frame) { this.frame = frame; }

        public bool CanGoBack { get { return backStack.Count > 0; } }

        /// <summary>
        /// Navigates at once and raises Navigated before returning, where the platform navigates
        /// asynchronously and raises Navigated later.
        /// </summary>
        public bool Navigate(Uri source)
        {
            // The page is the x:Class of the app's XAML resource at that path.
            string className = XamlLoader.ClassOf(source);
            if (className == null)
            {
                frame.RaiseNavigationFailed();
                return false;
            }
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(
                Application.Current.GetType().Assembly.GetType(className, true));
            if (frame.Content != null)
            {
                backStack.Push(new JournalEntry { Page = (PhoneApplicationPage)frame.Content });
            }
            Show(page);
            return true;
        }

        public void GoBack()
        {
            JournalEntry entry = backStack.Pop();
            Show(entry.Page);
        }

        public JournalEntry RemoveBackEntry()
        {
            // As on the phone, there must be an entry to remove.
            if (backStack.Count == 0) throw new InvalidOperationException("There are no entries in the back stack.");
            return backStack.Pop();
        }

        void Show(PhoneApplicationPage page)
        {
            page.NavigationService = this;
            frame.Content = page;
            frame.RaiseNavigated();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    using System.Windows.Navigation;

    public class PhoneApplicationFrame : ContentControl
    {
        public PhoneApplicationFrame()
        {
            Service = new NavigationService(this);
            // The phone hosts the frame that the app creates.
            PhoneHost.Frame = this;
        }

        internal NavigationService Service { get; private set; }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        internal void RaiseNavigated()
        {
            if (Navigated != null) Navigated(this, new NavigationEventArgs());
        }

        internal void RaiseNavigationFailed()
        {
            if (NavigationFailed != null) NavigationFailed(this, new NavigationFailedEventArgs());
        }
    }

    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal void PressBackKey(CancelEventArgs e)
        {
            OnBackKeyPress(e);
        }
    }
}
