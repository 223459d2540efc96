/*
 * Checks that NewsFeed keeps a last-seen timestamp per application name in the XML feed file it is
 * pointed at. It also checks that this leaves an existing application's FeedURL as it was, and
 * that setting null removes the timestamp.
 */
using System;
using System.IO;
using de.BrileTia.Feed;
using Xunit;

namespace NetInfoman.Tests.Feed
{
    public class NewsFeedTests
    {
        [Fact]
        public void LastSeenTimestampIsStoredPerApplicationInTheFeedFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The path is assigned on the class before the folder exists, so every NewsFeed call
            // below works on this temporary file.
            NewsFeed.NewsFeedFilePath = Path.Combine(dir, "NewsFeed.xml");
            try
            {
                Directory.CreateDirectory(dir);
                // Only application B exists in the file, and it has a URL but no timestamp, so A
                // must be added by SetLastSeenTimestamp.
                File.WriteAllText(NewsFeed.NewsFeedFilePath,
                    "<NewsFeed><Application Name=\"B\" FeedURL=\"http://localhost/b\" /></NewsFeed>");
                DateTime seen = new DateTime(2026, 12, 18, 11, 30, 5, 123);

                NewsFeed.SetLastSeenTimestamp("A", seen);
                NewsFeed.SetLastSeenTimestamp("B", null);

                Assert.Equal(seen, NewsFeed.GetLastSeenTimestamp("A"));
                Assert.Null(NewsFeed.GetLastSeenTimestamp("B"));
                Assert.Equal("http://localhost/b", NewsFeed.GetFeedURL("B"));
                // A was created through a timestamp only, so it has no FeedURL and the lookup
                // yields null.
                Assert.Null(NewsFeed.GetFeedURL("A"));

                NewsFeed.SetLastSeenTimestamp("A", null);
                Assert.Null(NewsFeed.GetLastSeenTimestamp("A"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
