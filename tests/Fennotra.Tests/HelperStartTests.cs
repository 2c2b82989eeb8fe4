/*
 * Covers how the helper starts. With no argument, or with a link that has no parameters, it is
 * expected to show an installed-check message and wait. Action 3 with a key should post two
 * statuses and log. An unknown action should exit with 0. A leading "debug" argument is expected
 * to turn on DEBUG lines, with the token masked in the logged link.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Fennotra.Tests
{
    public class HelperStartTests
    {
        [Theory]
        [InlineData(new object[] { new string[0] })]
        [InlineData(new object[] { new[] { "jda://test" } })]
        public void InstalledCheckWaitsOnItsMessageThenExitsZero(string[] args)
        {
            using (var run = new HelperRun())
            {
                var helper = run.Start(args);
                // If the helper hasn't exited after 4 s, the message box is holding it. Return
                // then dismisses the box, and the exit code must be 0.
                Assert.False(helper.WaitForExit(4000), "The message box should hold the helper.");
                Assert.Equal(0, HelperRun.Finish(helper, "key Return"));
            }
        }

        [Fact]
        public void InstallLinkPostsBothStatusesAndLogsWithTheTokenMasked()
        {
            using (var run = new HelperRun())
            {
                // Two status posts are expected: one under the link's token and one under the key
                // given in the link.
                Assert.Equal(0, HelperRun.Finish(run.Start("debug", run.Link(3, "&key=abc123"))));

                Assert.Contains("NativeApp/SetNativeAppStatus/" + HelperRun.Token, run.ServerLog);
                Assert.Contains("NativeApp/SetNativeAppStatus/abc123", run.ServerLog);
                Assert.Contains("DEBUG jda://?Url=", run.HelperLog);
                Assert.Contains("Token=***&", run.HelperLog);
                Assert.DoesNotContain(HelperRun.Token, run.HelperLog);
            }

            // The same link without "debug" should produce the INFO launch line and no DEBUG lines
            // at all.
            using (var run = new HelperRun())
            {
                Assert.Equal(0, HelperRun.Finish(run.Start(run.Link(3, "&key=abc123"))));

                Assert.Contains("INFO CheckApplicationInstalled feature is launching.", run.HelperLog);
                Assert.DoesNotContain("DEBUG", run.HelperLog);
            }
        }

        [Fact]
        public void UnknownActionExitsZero()
        {
            using (var run = new HelperRun())
            {
                Assert.Equal(0, HelperRun.Finish(run.Start(run.Link(99))));
                // The downloads folder staying absent shows that the unknown action did no
                // download work.
                Assert.False(Directory.Exists(run.Downloads));
            }
        }
    }
}
