/*
 * Shows an app's news feed page in a browser inside a dialog. The constructor reads the stored
 * timestamp to set the checkbox and starts loading the page. Load completion hides the loading
 * indicator, and closing writes the timestamp back.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using de.BrileTia.UI.Dialogs;
using System.Windows;
using de.BrileTia.UI.SaveWindowState;
using de.BrileTia.UI.Controls;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Xml.XPath;
using de.BrileTia.Metro.Controls;

namespace de.BrileTia.Feed
{
    /// <summary>
    /// Interaction logic for NewsFeedDialogWindow.xaml
    /// </summary>
    internal partial class NewsFeedDialogWindow : DialogBase, ISaveWindowStatesSpecialPath
    {
        private string app;

        public NewsFeedDialogWindow(IDialogSettings settings, string app) : base(settings)
        {
            InitializeComponent();
            this.app = app;
            // Any stored timestamp, whatever its value, counts as an earlier opt-out, so the box
            // starts checked.
            this.doNotShowAgain.IsChecked = NewsFeed.GetLastSeenTimestamp(app) != null;  
            // Uri's constructor throws if the feed URL is null or not absolute.
            this.browser.Navigate(new Uri(NewsFeed.GetFeedURL(app)));   
        }

        public string GetDirectoryPath(ISaveWindowStatesSerializer serialier)
        {
            // Window state is saved in the same directory as the feed file.
            return System.IO.Path.GetDirectoryName(NewsFeed.NewsFeedFilePath);
        }

        private void Browser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            this.loadingControl.Show = false;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void DialogBase_Closed(object sender, EventArgs e)
        {
            // IsChecked is a nullable bool, so only an explicit true stores the current time.
            // False or null stores no timestamp, which leaves the box unchecked next time.
            NewsFeed.SetLastSeenTimestamp(app, this.doNotShowAgain.IsChecked == true ? DateTime.Now : default(DateTime?));
        }
    }
}
