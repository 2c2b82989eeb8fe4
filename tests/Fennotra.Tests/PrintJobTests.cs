/*
 * Checks the print action (link action 7). The helper is expected to extract the served zip under
 * Downloads/Print and copy printsettings.txt beside each spooled document. It should then post a
 * status for each document, using the number before the underscore in the file name as its id.
 * Settings that aren't valid JSON should cancel the batch with a single status. A wrong token
 * should stop everything before any hub post.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Fennotra.Tests
{
    public class PrintJobTests
    {
        [Fact]
        public void PrintLinkPrintsEachDocumentAndPostsItsStatus()
        {
            using (var run = new HelperRun())
            {
                run.Zip("print.zip", "101_plan.txt", "102_spec.txt");
                Directory.CreateDirectory(run.App);
                // The expected result is that these settings are copied unchanged beside each
                // spooled file as name.settings.
                File.WriteAllText(Path.Combine(run.App, "printsettings.txt"), "{\"copies\":2}");

                Assert.Equal(0, HelperRun.Finish(run.Start("debug", run.Link(7, "&fileName=print.zip"))));

                foreach (string name in new[] { "101_plan.txt", "102_spec.txt" })
                {
                    Assert.True(File.Exists(Path.Combine(run.Downloads, "Print", name)));
                    Assert.Equal("content of " + name, File.ReadAllText(Path.Combine(run.App, "spool", name)));
                    Assert.Equal("{\"copies\":2}", File.ReadAllText(Path.Combine(run.App, "spool", name + ".settings")));
                    Assert.Contains($"{name} => Printed {name}", run.HelperLog);
                }

                // The id 101 comes from the "101_" prefix of the entry name, and each document
                // gets its own post.
                Assert.Contains("Hub/UpdatePrintDocumentsStatus {\"DocsIds\":[101],\"Status\":\"Printed 101_plan.txt\"}", run.ServerLog);
                Assert.Contains("Hub/UpdatePrintDocumentsStatus {\"DocsIds\":[102],\"Status\":\"Printed 102_spec.txt\"}", run.ServerLog);
            }
        }

        [Fact]
        public void SettingsThatAreNotJsonPostOneStatusForAllDocumentsIncludingOneWithoutDocId()
        {
            using (var run = new HelperRun())
            {
                // "notes.txt" has no numeric prefix, so its id is expected as 0. The regex accepts
                // either order of the two ids in the single post.
                run.Zip("print.zip", "101_plan.txt", "notes.txt");

                // No printsettings.txt is written here. The expected outcome is one "PrintSettings
                // - Cancelled" status covering both documents and no spool folder.
                Assert.Equal(0, HelperRun.Finish(run.Start(run.Link(7, "&fileName=print.zip"))));

                var statuses = run.ServerLog.Where(line => line.StartsWith("Hub/UpdatePrintDocumentsStatus")).ToArray();
                Assert.Single(statuses);
                Assert.Matches("\"DocsIds\":\\[(101,0|0,101)\\],\"Status\":\"PrintSettings - Cancelled\"", statuses[0]);
                Assert.False(Directory.Exists(Path.Combine(run.App, "spool")));
            }
        }

        [Fact]
        public void WrongTokenPrintsNothingAndLogsTheRefusal()
        {
            using (var run = new HelperRun())
            {
                run.Zip("print.zip", "101_plan.txt");

                Assert.Equal(0, HelperRun.Finish(run.Start(run.Link(7, "&fileName=print.zip", token: "wrong"))));

                Assert.DoesNotContain(run.ServerLog, line => line.StartsWith("Hub/"));
                Assert.False(Directory.Exists(Path.Combine(run.App, "spool")));
                // The refusal is expected in the helper's own log, since the server log shows no
                // hub lines.
                Assert.Contains("(401) Unauthorized", run.HelperLog);
            }
        }
    }
}
