/*
 * Checks the export action (link action 2). The helper is expected to extract the served zip into
 * the directory named in the link and then open that directory. If the directory can't be written,
 * it should log a refusal and open nothing. Both tests end the helper by pressing Escape in the
 * "Export Files" form.
 */
using System.IO;
using Xunit;

namespace Fennotra.Tests
{
    public class ExportJobTests
    {
        [Fact]
        public void ExportLinkExtractsTheZipIntoTheDirectoryAndOpensIt()
        {
            using (var run = new HelperRun())
            {
                run.Zip("export.zip", "a.txt", "b.txt");
                // The space in the folder name checks that a directory with spaces survives both
                // the link and the quoted start command.
                string directory = Path.Combine(run.Root, "chosen folder");
                Directory.CreateDirectory(directory);

                var helper = run.Start(run.Link(2, $"&fileName=export.zip&directory={directory}"));
                // The form stays open after the export, so the test waits until the
                // directory-opening log has a line before it quits the form.
                HelperRun.WaitFor(() => run.ExplorerLog.Length > 0);
                Assert.Equal(0, HelperRun.Finish(helper, HelperRun.QuitForm("Export Files")));

                Assert.Equal("content of a.txt", File.ReadAllText(Path.Combine(directory, "a.txt")));
                Assert.Equal("content of b.txt", File.ReadAllText(Path.Combine(directory, "b.txt")));
                Assert.Equal(new[] { directory }, run.ExplorerLog);
                Assert.Contains("Exported 2 file(s)", run.HelperLog);
            }
        }

        [Fact]
        public void DirectoryWithoutWriteAccessIsReportedAndNothingOpened()
        {
            using (var run = new HelperRun())
            {
                run.Zip("export.zip", "a.txt");

                // Not even root may create files in /proc.
                var helper = run.Start(run.Link(2, "&fileName=export.zip&directory=/proc"));
                // Polls for the refusal message instead of sleeping for a fixed time, then quits
                // the form the same way.
                HelperRun.WaitFor(() => run.HelperLog.Contains("Don't have write access."));
                Assert.Equal(0, HelperRun.Finish(helper, HelperRun.QuitForm("Export Files")));

                Assert.Empty(run.ExplorerLog);
            }
        }
    }
}
