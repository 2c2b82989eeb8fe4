/*
 * Runs the open and checkout jobs end to end. Each test prepares files in a HelperRun, starts the
 * helper with a link, waits for a file or a log line, and then passes Finish a key for whatever
 * dialog is left, expecting exit code 0. The asserts check the files written and the helper's log.
 * The last test calls DialogServiceEx.ShowPrompt directly with a NativeWindow owner.
 */
using System.IO;
using System.Windows.Forms;
using Fennotra.Native.Common.Desktop.Services;
using Xunit;

namespace Fennotra.Tests
{
    public class DocumentJobTests
    {
        /// <summary>
        /// These exact bytes are compared after download, so any change to the file in transit
        /// fails the test.
        /// </summary>
        private static readonly byte[] Drawing = { 0x44, 0x57, 0x47, 0x00, 0xff, 0x10, 0x0d, 0x0a };

        [Fact]
        public void OpenLinkDownloadsTheDocumentAndReportsTheOpenAttempt()
        {
            using (var run = new HelperRun())
            {
                File.WriteAllBytes(Path.Combine(run.Files, "plan.dwg"), Drawing);

                var helper = run.Start(run.Link(6, HelperRun.Json(new { FileName = "plan.dwg" })));
                // The test waits for the downloaded file to appear before sending Return, which
                // answers the message box left after the open attempt.
                HelperRun.WaitFor(() => File.Exists(Path.Combine(run.Downloads, "plan.dwg")));
                Assert.Equal(0, HelperRun.Finish(helper, "key Return"));

                Assert.Equal(Drawing, File.ReadAllBytes(Path.Combine(run.Downloads, "plan.dwg")));
                // Mono cannot open a document with its default program; Windows opens it here.
                Assert.Contains("ERROR", run.HelperLog);
                Assert.Contains("StartProcess", run.HelperLog);
            }
        }

        [Fact]
        public void OpenLinkForAMissingDocumentWritesNoFile()
        {
            using (var run = new HelperRun())
            {
                Assert.Equal(0, HelperRun.Finish(run.Start(run.Link(6, HelperRun.Json(new { FileName = "gone.dwg" }))), "key Return"));

                // The served folder has no gone.dwg, so the helper logs the 404 and must leave no
                // file behind.
                Assert.Contains("(404) Not Found", run.HelperLog);
                Assert.False(File.Exists(Path.Combine(run.Downloads, "gone.dwg")));
            }
        }

        [Fact]
        public void CheckoutLinkDownloadsForEditingAndReplacesTheLocalCopyWhenAccepted()
        {
            using (var run = new HelperRun())
            {
                File.WriteAllBytes(Path.Combine(run.Files, "plan.dwg"), Drawing);
                string link = run.Link(5, HelperRun.Json(new { FileName = "plan.dwg" }));
                // Checked-out files are expected in CheckedOut under the downloads folder.
                string checkedOut = Path.Combine(run.Downloads, "CheckedOut", "plan.dwg");

                var helper = run.Start(link);
                HelperRun.WaitFor(() => File.Exists(checkedOut));
                Assert.Equal(0, HelperRun.Finish(helper, "key Return"));
                Assert.Equal(Drawing, File.ReadAllBytes(checkedOut));
                Assert.Contains("StartProcessForEdit", run.HelperLog);

                // The local change makes the second run find an existing copy. Return accepts
                // Replace, so the server's bytes must come back.
                File.WriteAllText(checkedOut, "local change");
                Assert.Equal(0, HelperRun.Finish(run.Start(link), "key Return"));
                Assert.Equal(Drawing, File.ReadAllBytes(checkedOut));
            }
        }

        [Fact]
        public void CheckoutKeepsTheLocalCopyWhenReplacingIsRejected()
        {
            using (var run = new HelperRun())
            {
                File.WriteAllBytes(Path.Combine(run.Files, "plan.dwg"), Drawing);
                string checkedOut = Path.Combine(run.Downloads, "CheckedOut", "plan.dwg");
                Directory.CreateDirectory(Path.GetDirectoryName(checkedOut));
                File.WriteAllText(checkedOut, "local change");

                var helper = run.Start(run.Link(5, HelperRun.Json(new { FileName = "plan.dwg" })));
                HelperRun.WaitFor(() => run.HelperLog.Contains("CheckoutDocument feature is launching."));
                // The two-second pause gives the prompt time to appear after the launch log line.
                // Escape then rejects it, and Return closes the dialog that remains.
                System.Threading.Thread.Sleep(2000);
                HelperRun.Xdotool("key Escape");
                Assert.Equal(0, HelperRun.Finish(helper, "key Return"));

                Assert.Equal("local change", File.ReadAllText(checkedOut));
                Assert.Contains("Kept the local copy", run.HelperLog);
            }
        }

        [Fact]
        public void PromptWithAnOwnerThatIsNotAFormIsShownWithoutIt()
        {
            // NativeWindow is not a Form. The prompt must still appear, and Return on its default
            // button must give OK.
            var answer = new DialogServiceEx().ShowPrompt("plan.dwg is already checked out. Replace it with the server's copy?",
                "Checkout", () => { }, "Replace", () => { }, "Keep", new NativeWindow());
            HelperRun.WaitFor(() =>
            {
                // DoEvents pumps messages on the test thread, so the prompt can show and complete
                // while the loop keeps sending Return.
                Application.DoEvents();
                HelperRun.Xdotool("key Return");
                return answer.IsCompleted;
            });

            Assert.Equal(DialogResult.OK, answer.Result);
        }
    }
}
