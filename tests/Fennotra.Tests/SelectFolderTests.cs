/*
 * Opens the folder dialog with action 1, waits for its launch line in the log, then accepts it
 * with Return or cancels it with Escape. Accepting should post the default Downloads path to the
 * hub as a JSON string. Cancelling should post nothing.
 */
using Xunit;

namespace Fennotra.Tests
{
    public class SelectFolderTests
    {
        [Fact]
        public void AcceptedFolderGoesToTheHub()
        {
            using (var run = new HelperRun())
            {
                var helper = run.Start(run.Link(1));
                // Keys are sent only after the feature has logged its launch, so they reach the
                // dialog and not an earlier state.
                HelperRun.WaitFor(() => run.HelperLog.Contains("SelectFolder feature is launching."));

                Assert.Equal(0, HelperRun.Finish(helper, "key Return"));

                Assert.Contains($"Hub/SelectedFolder \"{run.Downloads}\"", run.ServerLog);
            }
        }

        [Fact]
        public void CancelledDialogPostsNothing()
        {
            using (var run = new HelperRun())
            {
                var helper = run.Start(run.Link(1));
                HelperRun.WaitFor(() => run.HelperLog.Contains("SelectFolder feature is launching."));

                Assert.Equal(0, HelperRun.Finish(helper, "key Escape"));

                Assert.DoesNotContain(run.ServerLog, line => line.StartsWith("Hub/"));
            }
        }
    }
}
