using Fennotra.Native.BusinessLayer.Models.Enums;
using Fennotra.Native.BusinessLayer.Services;
using Xunit;

namespace Fennotra.Tests
{
    public class CommandParserTests
    {
        [Fact]
        public void ReadsTheFirstFiveValuesByPositionAndTheRestIntoData()
        {
            // The query values are URL-encoded, and the asserts expect %3A, %2F, %5C and %20
            // decoded, and Action=2 read as ExportZippedDocument.
            var command = new CommandParser().GetCommand(
                "jda://?Url=http%3A%2F%2Fhost%2Fapi%2F&ApiVersion=2&Token=t0k&Action=2&ParameterFromServer=True&fileName=a%20b.zip&directory=C%3A%5CDocs");

            Assert.Equal("http://host/api/", command.Url);
            Assert.Equal("2", command.ApiVersion);
            Assert.Equal("t0k", command.Token);
            Assert.Equal(CommandAction.ExportZippedDocument, command.Action);
            Assert.True(command.ParameterFromServer);
            // Only the two parameters after the first five land in Data, keyed by their names as
            // written in the link.
            Assert.Equal(2, command.Data.Count);
            Assert.Equal("a b.zip", command.Data["fileName"]);
            Assert.Equal(@"C:\Docs", command.Data["directory"]);
        }

        /// <summary>
        /// The cases are a link with no query, one whose Action is not a number, and one with
        /// Action=7 and ParameterFromServer=yes.
        /// </summary>
        [Theory]
        [InlineData("jda://test")]
        [InlineData("jda://?Url=u&ApiVersion=1&Token=t&Action=print&ParameterFromServer=false")]
        [InlineData("jda://?Url=u&ApiVersion=1&Token=t&Action=7&ParameterFromServer=yes")]
        public void UnreadableLinkGivesNoCommand(string link)
        {
            Assert.Null(new CommandParser().GetCommand(link));
        }
    }
}
