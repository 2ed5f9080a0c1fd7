// Stand-in for the phone itself: starts the app as the phone does, shows its screen as text and
// carries out typed commands (type NAME TEXT, tap NAME, back), one a line.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone
{
    public static class PhoneHost
    {
        internal static TextWriter Output = Console.Out;
        internal static PhoneApplicationFrame Frame;

        /// <summary>
        /// Creates the app, raises Launching and opens the manifest's start page, then prints the
        /// screen after each command; at the end of input the app closes as with Back.
        /// </summary>
        public static void Run(Func<Application> createApp, TextReader input, TextWriter output)
        {
            // Each run is a new start of the app: nothing of an earlier run stays but the stored settings.
            Output = output;
            Frame = null;
            Application.Current = null;
            PhoneApplicationService.Current = null;
            Popup.Open.Clear();
            IsolatedStorageSettings.Unload();
            try
            {
                Application app = createApp();
                PhoneApplicationService.Current.RaiseLaunching();
                Frame.Service.Navigate(new Uri("/" + DefaultTask(app), UriKind.Relative));
                PrintScreen();
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    if (!Carry(line.TrimEnd('\r'))) return;
                    PrintScreen();
                }
                Close();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException) e = e.InnerException;
                // As on the phone, an exception that the app lets through ends it.
                if (Application.Current != null) Application.Current.RaiseUnhandledException();
                Output.WriteLine("The app stopped on " + e.GetType().Name + ": " + e.Message);
            }
            finally
            {
                // The app's memory ends with it; what was not saved is lost.
                IsolatedStorageSettings.Unload();
            }
        }

        static string DefaultTask(Application app)
        {
            using (Stream manifest = app.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"))
            {
                return XElement.Load(manifest).Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
            }
        }

        static bool Carry(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 3);
            if (words[0] == "back" && words.Length == 1) return PressBack();
            if (words[0] == "type" && words.Length > 1)
            {
                TextBox textBox = Find(words[1]) as TextBox;
                if (textBox != null) textBox.Text = words.Length > 2 ? words[2] : "";
                else Output.WriteLine("There is no text box named " + words[1] + " on the screen.");
            }
            else if (words[0] == "tap" && words.Length == 2)
            {
                object element = Find(words[1]);
                if (element is Button) ((Button)element).RaiseClick();
                else if (element is RadioButton) ((RadioButton)element).IsChecked = true;
                else Output.WriteLine("There is no button named " + words[1] + " on the screen.");
            }
            else Output.WriteLine("Unknown command: " + line + " (the commands: type NAME TEXT, tap NAME, back)");
            return true;
        }

        /// <summary>The visible element of that name, looked for first in the open popups.</summary>
        static FrameworkElement Find(string name)
        {
            IEnumerable<UIElement> popups = Popup.Open.AsEnumerable().Reverse().SelectMany(p => Visible(p.Child));
            return popups.Concat(Visible(Application.Current.RootVisual)).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name);
        }

        /// <summary>The hardware Back key: the page may cancel it; with nothing to go back to, the app closes.</summary>
        static bool PressBack()
        {
            CancelEventArgs e = new CancelEventArgs();
            ((PhoneApplicationPage)Frame.Content).PressBackKey(e);
            if (e.Cancel) return true;
            if (!Frame.Service.CanGoBack)
            {
                Close();
                return false;
            }
            Frame.Service.GoBack();
            return true;
        }

        static void Close()
        {
            PhoneApplicationService.Current.Close();
            Output.WriteLine("The app closed.");
        }

        static IEnumerable<UIElement> Visible(UIElement element)
        {
            if (element == null || element.Visibility == Visibility.Collapsed) yield break;
            yield return element;
            IEnumerable<UIElement> children = element is Panel ? ((Panel)element).Children
                : element is ContentControl ? new[] { ((ContentControl)element).Content as UIElement } : new UIElement[0];
            foreach (UIElement child in children.SelectMany(Visible))
            {
                yield return child;
            }
        }

        static void PrintScreen()
        {
            IEnumerable<UIElement> screen = Visible(Application.Current.RootVisual);
            foreach (Popup popup in Popup.Open)
            {
                screen = screen.Concat(new UIElement[] { popup }).Concat(Visible(popup.Child));
            }
            foreach (string line in screen.Select(Describe).Where(l => !string.IsNullOrEmpty(l)))
            {
                Output.WriteLine(line.Replace("\r\n", "\n"));
            }
            Output.WriteLine();
        }

        static string Describe(UIElement element)
        {
            if (element is PhoneApplicationPage) return "=== " + element.GetType().Name + " ===";
            if (element is Popup) return "--- popup ---";
            if (element is TextBlock) return ((TextBlock)element).Text;
            if (element is TextBox) return ((TextBox)element).Name + ": [" + ((TextBox)element).Text + "]";
            if (element is RadioButton)
            {
                RadioButton radio = (RadioButton)element;
                return (radio.IsChecked == true ? "(o) " : "( ) ") + radio.Content + " (" + radio.Name + ")";
            }
            if (element is Button) return "[" + ((Button)element).Content + "] (" + ((Button)element).Name + ")";
            return null;
        }
    }
}
