/*
 * A full request URL with the headers to send along with it.
 */
using System.Collections.Generic;

namespace Fennotra.Native.Common.Models
{
    public class RequestInfo
    {
        public string Url { get; set; }
        public Dictionary<string, string> Headers { get; set; }
    }
}
