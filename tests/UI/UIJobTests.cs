/*
 * Tests for a UI support library: window state written to a file and read back, lookup of compiled
 * resources, commands that move items in a list, live filtered views, a lazy loader that runs in
 * the background, and searchable item lists. Each test builds its own objects and temporary files,
 * so no state is shared between tests. The window-state tests delete their files in finally
 * blocks, and the background tests wait on events or short sleeps before they assert.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using de.BrileTia.UI;
using de.BrileTia.UI.Resources;
using de.BrileTia.UI.SaveWindowState;
using de.BrileTia.UI.SaveWindowState.PredefinedElements;
using Xunit;

namespace NetInfoman.Tests.UI
{
    public class UIJobTests
    {
        /// <summary>
        /// Marked serializable so the binary serializer can store it as the Additional payload of a
        /// state object.
        /// </summary>
        [Serializable]
        public class SearchSettings
        {
            public int Limit;
            public string Text;
        }

        [Fact]
        public void WindowState_IsWrittenToFileAndReadBack()
        {
            // A fresh GUID folder has no WStates subfolder yet, so this test passes only if
            // SaveToFile creates missing directories.
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var serializer = new BinarySaveWindowStatesSerializer();
            var file = Path.Combine(dir, "WStates", "Ns.Window" + serializer.FileExtension);
            try
            {
                var state = new StateObject { Left = 10, Top = 20, Width = 300, Height = 200, WindowState = 2, Additional = new SearchSettings { Limit = 50, Text = "Schraube" } };
                state.Elements.Add(new BoolValueStateElement { ID = "menu", Value = false });

                state.SaveToFile(file, serializer);
                var read = StateObject.LoadFromFile(file, serializer);

                // The literal 10.0 makes this a double array, so the four coordinates are compared
                // as doubles.
                Assert.Equal(new[] { 10.0, 20, 300, 200 }, new[] { read.Left, read.Top, read.Width, read.Height });
                Assert.Equal(2, read.WindowState);
                var element = Assert.IsType<BoolValueStateElement>(Assert.Single(read.Elements));
                Assert.Equal("menu", element.ID);
                Assert.False(element.Value);
                var settings = Assert.IsType<SearchSettings>(read.Additional);
                Assert.Equal(50, settings.Limit);
                Assert.Equal("Schraube", settings.Text);
            }
            finally
            {
                // Deletes the whole GUID folder, including the WStates subfolder created by the
                // save.
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void WindowState_FileWithAForeignTypeIsRefused()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
            var serializer = new BinarySaveWindowStatesSerializer();
            try
            {
                // Version is not one of the types the loader expects, so loading this file back
                // has to raise SerializationException.
                new StateObject { Width = 300, Additional = new Version(1, 2) }.SaveToFile(file, serializer);

                Assert.Throws<SerializationException>(() => StateObject.LoadFromFile(file, serializer));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ResourceHelper_FindsCompiledXamlOfAnAssembly()
        {
            // The predicate receives the resource file name and the key inside it, and exactly one
            // entry has to match both.
            var streams = ResourceHelper.GetResourceStreams(typeof(StateObject).Assembly, (file, key) => file == "LSDOTNETUI.g.resources" && key == "themes/generic.baml").ToList();

            Assert.True(Assert.Single(streams).Length > 0);
            Assert.Empty(ResourceHelper.GetResourceStreams(typeof(StateObject).Assembly, (file, key) => key == "missing.baml"));
        }

        [Fact]
        public void MoveCommand_MovesWithinBoundsAndStopsAtTheEdges()
        {
            var list = new ObservableCollection<string> { "a", "b", "c", "d" };
            // Moving "c" (index 2) down by 2 would give index 4, past the end, so it stops at
            // index 3, the last index; "d" (index 2) moved up by 1 then lands at index 1.
            var down = new ObservableCollectionMoveCommand<string>(2, () => list);
            var up = new ObservableCollectionMoveCommand<string>(-1, () => list);

            down.Execute("c");
            Assert.Equal(new[] { "a", "b", "d", "c" }, list);
            Assert.False(down.CanExecute("c"));
            Assert.False(up.CanExecute("a"));
            up.Execute("d");
            Assert.Equal(new[] { "a", "d", "b", "c" }, list);
            // An offset of zero is refused when the command is built.
            Assert.Throws<ArgumentException>(() => new ObservableCollectionMoveCommand<string>(0, () => list));
        }

        [Fact]
        public void FilterHelper_FollowsTheSourceCollection()
        {
            var source = new ObservableCollection<int> { 1, 2, 3, 4 };
            var even = new ObservableCollectionFilterHelper<int>(source, i => i % 2 == 0);

            source.Add(6);
            source.Add(7);
            source.Remove(2);

            // Trace: the view starts as {2,4}, adding 6 gives {2,4,6}, 7 fails the predicate, and
            // removing 2 leaves {4,6}.
            Assert.Equal(new[] { 4, 6 }, even);
        }

        [Fact]
        public void FilterHelper_ClearingTheSourceEmptiesTheView()
        {
            var source = new ObservableCollection<int> { 1, 2, 4 };
            var even = new ObservableCollectionFilterHelper<int>(source, i => i % 2 == 0);

            source.Clear();

            Assert.Empty(even);
        }

        [Fact]
        public void MoveCommand_IgnoresAnItemNoLongerInTheList()
        {
            var list = new ObservableCollection<string> { "a", "b" };

            // "x" is not in the list, so Execute leaves the list unchanged and throws nothing.
            new ObservableCollectionMoveCommand<string>(1, () => list).Execute("x");

            Assert.Equal(new[] { "a", "b" }, list);
        }

        [Fact]
        public void AsyncLazy_FailedLoadIsNotStartedAgainByItsOwnNotification()
        {
            int loads = 0;
            var lazy = new AsyncLazy<string>(() => { Interlocked.Increment(ref loads); throw new IOException("offline"); });
            // A handler is attached so that the change notification raised by the failed load
            // actually has a subscriber.
            lazy.ItemChanged += (sender, item, itemIsLoaded, isLoading, exception) => { };

            Assert.Throws<AggregateException>(() => lazy.WaitForValue());
            // Gives any restarted load time to run before the call count is checked; the count
            // must still be one.
            Thread.Sleep(300);

            Assert.Equal(1, loads);
        }

        public class Part : INotifyPropertyChanged
        {
            /// <summary>
            /// The event is declared to satisfy the interface and is never raised here.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            public string Name;
            public override string ToString() => Name;
        }

        [Fact]
        public void SearchableList_FiltersBySearchTextIgnoringCase()
        {
            var list = new EnumerableSearchableItemsList<Part, int>(new[] { "Schraube M4", "Mutter", "schraube M6" }.Select(n => new Part { Name = n }));

            Assert.Equal(3, list.Items.Count);
            list.SearchText = "SCHRAUBE";
            Assert.Equal(new[] { "Schraube M4", "schraube M6" }, list.Items.Select(p => p.Name));
            // The filter shrinks Items but leaves TotalItemCount at the full count of three.
            Assert.Equal(3, list.TotalItemCount);
        }

        class SlowSearch : SearchableItemsList<Part, int>
        {
            /// <summary>
            /// OldStarted tells the test that the "old" search is running, and OldMayEnd holds that
            /// search until the test releases it.
            /// </summary>
            public readonly ManualResetEventSlim OldStarted = new ManualResetEventSlim(), OldMayEnd = new ManualResetEventSlim();

            protected override ObservableCollection<Part> LoadItems(CancellationToken token, out long totalItemsCount)
            {
                var text = SearchText;
                // The search text is read once, so each load returns a part named after the text
                // it started with.
                if (text == "old") { OldStarted.Set(); OldMayEnd.Wait(); }
                totalItemsCount = 1;
                return new ObservableCollection<Part> { new Part { Name = text } };
            }

            protected override void OnLoadError(Exception ex) { }
        }

        [Fact]
        public void SearchableList_AnOlderSearchFinishingLateKeepsTheNewerResults()
        {
            var list = new SlowSearch { SearchText = "old" };
            // The "old" load is still blocked, so Items stays empty right after the search text is
            // set.
            Assert.Empty(list.Items);
            list.OldStarted.Wait();
            list.SearchText = "new";
            // Waits up to five seconds for the "new" results while the "old" search is still held.
            Assert.True(SpinWait.SpinUntil(() => list.Items.FirstOrDefault()?.Name == "new", 5000));

            list.OldMayEnd.Set();
            // Lets the released "old" search finish before the test checks that its late result
            // did not replace the newer one.
            Thread.Sleep(300);

            Assert.Equal("new", Assert.Single(list.Items).Name);
        }

    }
}
