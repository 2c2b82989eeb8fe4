/*
 * One parsed link: server URL, API version, token, user name, the action to run, whether
 * parameters come from the server, and the remaining key/value pairs.
 */
using System.Collections.Generic;
using Fennotra.Native.BusinessLayer.Models.Enums;

namespace Fennotra.Native.BusinessLayer.Models
{
    public class Command
    {
        public string Url { get; set; }
        public string ApiVersion { get; set; }
        public string Token { get; set; }
        public string UserName { get; set; }
        public CommandAction Action { get; set; }
        public bool ParameterFromServer { get; set; }
        public Dictionary<string, string> Data { get; set; }
    }
}
