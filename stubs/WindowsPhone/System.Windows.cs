// Stand-in for the phone's Silverlight runtime (System.Windows and its namespaces): only the types
// and members that the app and its views use, holding state in memory and drawing nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs { }

    /// <summary>
    /// Empty, unlike the platform's args, which carry ExceptionObject and Handled, so a handler
    /// here can neither see the exception nor mark it handled.
    /// </summary>
    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        internal Panel Parent;
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope = new Dictionary<string, object>();

        public string Name { get; set; }
        /// <summary>
        /// Defaults to 0 here, whereas the platform's Width defaults to NaN, meaning automatic
        /// size.
        /// </summary>
        public double Width { get; set; }

        public object FindName(string name)
        {
            object element;
            return NameScope.TryGetValue(name, out element) ? element : null;
        }
    }

    public class Application
    {
        public static Application Current { get; internal set; }

        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
        }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        public SilverlightHost Host { get; private set; }
        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; private set; }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        internal void RaiseUnhandledException()
        {
            if (UnhandledException != null) UnhandledException(this, new ApplicationUnhandledExceptionEventArgs());
        }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
        public Content Content { get; } = new Content();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class Content
    {
        /// <summary>The phone's portrait screen width.</summary>
        public double ActualWidth { get { return 480; } }
    }
}

namespace System.Windows.Controls
{
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs { }

    public class UIElementCollection : Collection<UIElement>
    {
        readonly Panel owner;

        internal UIElementCollection(Panel owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            // An element already in another panel is added without complaint and its Parent is
            // moved, where the platform throws InvalidOperationException; removing an item does
            // not clear Parent here.
            item.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }

        public UIElementCollection Children { get; private set; }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        string text = "";

        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get { return text; }
            set
            {
                value = value ?? "";
                if (value == text) return;
                text = value;
                if (TextChanged != null) TextChanged(this, new TextChangedEventArgs());
            }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public class RadioButton : ContentControl
    {
        bool? isChecked = false;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (value != true || Parent == null) return;
                // Checking one unchecks the others of its group, the radio buttons of its panel.
                foreach (UIElement sibling in Parent.Children)
                {
                    RadioButton other = sibling as RadioButton;
                    if (other != null && other != this) other.isChecked = false;
                }
            }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        /// <summary>The popups on the screen, drawn over the page in the order they opened.</summary>
        internal static readonly List<Popup> Open = new List<Popup>();
        bool isOpen;

        public UIElement Child { get; set; }
        public double VerticalOffset { get; set; }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                Open.Remove(this);
                if (value) Open.Add(this);
            }
        }
    }
}

namespace System.Windows.Ink
{
    /// <summary>Placeholder: the pages import this namespace and use nothing from it.</summary>
    public class Stroke { }
}

namespace System.Windows.Media.Animation
{
    /// <summary>Placeholder: the pages import this namespace and use nothing from it.</summary>
    public class Storyboard { }
}
