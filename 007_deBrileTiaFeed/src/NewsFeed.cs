using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using de.BrileTia.UI.Dialogs;

namespace de.BrileTia.Feed
{
    /// <summary>
    /// Per application news feed: the feed URL and the "do not show again" timestamp are kept in
    /// the XML file at <see cref="NewsFeedFilePath"/>, one Application element per application, e.g.
    /// &lt;NewsFeed&gt;&lt;Application Name="NetInfoman" FeedURL="https://..." LastSeen="..." /&gt;&lt;/NewsFeed&gt;.
    /// </summary>
    public static class NewsFeed
    {
        public static string NewsFeedFilePath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BrileTia", "NewsFeed.xml");

        /// <summary>
        /// Opens the news feed dialog of the application unless it has no feed URL or the user
        /// ticked "Do not show again"; returns whether it was shown.
        /// </summary>
        public static bool ShowNewsFeed(string app)
        {
            if (GetFeedURL(app) == null || GetLastSeenTimestamp(app) != null)
                return false;

            new NewsFeedDialogWindow(new DialogSettings(app + " News", false, true, WindowStartupLocation.CenterScreen), app).ShowDialog();
            return true;
        }

        public static string GetFeedURL(string app)
        {
            return (string)FindApplication(Load(), app)?.Attribute("FeedURL");
        }

        public static DateTime? GetLastSeenTimestamp(string app)
        {
            return (DateTime?)FindApplication(Load(), app)?.Attribute("LastSeen");
        }

        /// <summary>
        /// Null removes the stored timestamp.
        /// </summary>
        public static void SetLastSeenTimestamp(string app, DateTime? timestamp)
        {
            XDocument doc = Load();
            XElement element = FindApplication(doc, app);
            if (element == null)
                doc.Root.Add(element = new XElement("Application", new XAttribute("Name", app)));
            element.SetAttributeValue("LastSeen", timestamp);

            Directory.CreateDirectory(Path.GetDirectoryName(NewsFeedFilePath));
            doc.Save(NewsFeedFilePath);
        }

        static XDocument Load()
        {
            return File.Exists(NewsFeedFilePath) ? XDocument.Load(NewsFeedFilePath) : new XDocument(new XElement("NewsFeed"));
        }

        static XElement FindApplication(XDocument doc, string app)
        {
            return doc.Root.Elements("Application").FirstOrDefault(e => (string)e.Attribute("Name") == app);
        }
    }
}
