/*
 * Turns a link's query string into a Command: the first five pairs fill fixed fields by position,
 * later pairs go into Data, and any failure yields null.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.BusinessLayer.Models;
using Fennotra.Native.BusinessLayer.Models.Enums;

namespace Fennotra.Native.BusinessLayer.Services
{
    public class CommandParser : ICommandParser
    {
        /// <summary>
        /// Reads "jda://?Url=..&amp;ApiVersion=..&amp;Token=..&amp;Action=..&amp;ParameterFromServer=..&amp;key=value.."
        /// by position; each pair after the fifth goes into Data.
        /// </summary>
        public Command GetCommand(string queryStr)
        {
            try
            {
                // Only positions count, so the key names of the first five pairs are never
                // checked; a repeated key keeps one position, with its values comma-joined.
                var keyValues = HttpUtility.ParseQueryString(queryStr);

                // Fewer than five pairs, a non-numeric Action or a non-boolean ParameterFromServer
                // throws into the catch; an undefined number such as 99 is still cast to
                // CommandAction.
                Command command = new Command
                {
                    Url = keyValues.Get(0),
                    ApiVersion = keyValues.Get(1),
                    Token = keyValues.Get(2),
                    Action = (CommandAction)int.Parse(keyValues.Get(3)),
                    ParameterFromServer = bool.Parse(keyValues.Get(4)),
                    Data = new Dictionary<string, string>()
                };

                for (int i = 5; i < keyValues.AllKeys.Length; i++)
                {
                    command.Data[keyValues.GetKey(i)] = keyValues.Get(i);
                }

                return command;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
