/*
 * Checks the mail action (link action 4). Its parameters come either inline as escaped JSON or
 * from the server by a key. The helper is expected to write one folder under app/outbox holding
 * message.txt and any unzipped attachments. message.txt holds a To line, a Subject line, a blank
 * line, then the body.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Fennotra.Tests
{
    public class SendMailTests
    {
        [Fact]
        public void MailLinkHandsRecipientsBodyAndAttachmentsToTheMailProgram()
        {
            using (var run = new HelperRun())
            {
                run.Zip("mail.zip", "report.pdf", "plan.dwg");
                var mail = new
                {
                    Recipients = new[] { "ann@site.test", "bob@site.test" },
                    Subject = "Site plans",
                    Body = "Hello,\nsee the plans.\nRegards",
                    RemoteZippedFileName = "mail.zip"
                };

                // According to the expected text, recipients are joined with "; " on the To line.
                Assert.Equal(0, HelperRun.Finish(run.Start(run.Link(4, HelperRun.Json(mail)))));

                string message = WaitForMessage(run);
                Assert.Equal("To: ann@site.test; bob@site.test\nSubject: Site plans\n\nHello,\nsee the plans.\nRegards",
                    File.ReadAllText(Path.Combine(message, "message.txt")));
                Assert.Equal("content of report.pdf", File.ReadAllText(Path.Combine(message, "report.pdf")));
                Assert.Equal("content of plan.dwg", File.ReadAllText(Path.Combine(message, "plan.dwg")));
            }
        }

        [Fact]
        public void MailFromServerParametersWithoutAttachmentsSendsTheMessageAlone()
        {
            using (var run = new HelperRun())
            {
                // The parameters are placed in the files folder as key42.json. The link then
                // carries only paramKey and ParameterFromServer=True.
                File.WriteAllText(Path.Combine(run.Files, "key42.json"),
                    "{\"Recipients\":[\"ann@site.test\"],\"Subject\":\"Hi\",\"Body\":\"No files\"}");

                Assert.Equal(0, HelperRun.Finish(run.Start(run.Link(4, "&paramKey=key42", fromServer: true))));

                string message = WaitForMessage(run);
                // Without RemoteZippedFileName, message.txt must be the only file in the message
                // folder.
                Assert.Equal(new[] { "message.txt" }, Directory.GetFiles(message).Select(Path.GetFileName));
                Assert.Equal("To: ann@site.test\nSubject: Hi\n\nNo files", File.ReadAllText(Path.Combine(message, "message.txt")));
            }
        }

        private static string WaitForMessage(HelperRun run)
        {
            string outbox = Path.Combine(run.App, "outbox");
            // Polls until some outbox folder holds message.txt. The extra half second lets
            // attachments written alongside it finish, and Single requires exactly one message
            // folder.
            HelperRun.WaitFor(() => Directory.Exists(outbox) && Directory.GetDirectories(outbox)
                                        .Any(dir => File.Exists(Path.Combine(dir, "message.txt"))));
            System.Threading.Thread.Sleep(500);
            return Directory.GetDirectories(outbox).Single();
        }
    }
}
