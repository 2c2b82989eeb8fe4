using Fennotra.Native.BusinessLayer.Models;

namespace Fennotra.Native.BusinessLayer.Interfaces
{
    public interface ICommandParser
    {
        /// <summary>
        /// Null for a link it cannot read.
        /// </summary>
        Command GetCommand(string queryStr);
    }
}
