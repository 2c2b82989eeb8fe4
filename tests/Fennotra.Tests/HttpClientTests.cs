/*
 * Calls the client and the hub service directly against the stub server with a refused credential.
 * The refusal should surface first as an HttpRequestException carrying "(401) Unauthorized".
 * HubService should then report the same failure as an error response instead of throwing.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Fennotra.Hybrid.WebHandlers;
using Fennotra.Native.BusinessLayer.Models;
using Fennotra.Native.BusinessLayer.Services;
using Fennotra.Native.Common.Constants;
using Fennotra.Native.Common.Utilities;
using Fennotra.Native.Services;
using Xunit;

namespace Fennotra.Tests
{
    public class HttpClientTests
    {
        [Fact]
        public async Task RefusedPostThrowsWithTheStatusAndTheHubReportsItAsAnError()
        {
            using (var run = new HelperRun())
            {
                var client = new JDHttpClient($"http://127.0.0.1:{run.Port}", "wrong", "ann", "1", "WINDOWS",
                    new HttpClientWrapper(new HttpClient()));

                var refusal = await Assert.ThrowsAsync<HttpRequestException>(() => client.JDPost(AppSettings.SetNativeAppStatusURL + "/k", null));
                Assert.Equal("(401) Unauthorized", refusal.Message);

                HubResponse response = await new HubService(client, new SerializationUtilities())
                    .UpdatePrintDocumentsStatus(new PrintDocumentsStatus { DocsIds = new[] { 1L }, Status = "Printed" });
                Assert.True(response.Error);
                Assert.Equal("(401) Unauthorized", response.Message);
                // An empty server log is expected, because neither refused call is recorded there.
                Assert.Empty(run.ServerLog);
            }
        }
    }
}
