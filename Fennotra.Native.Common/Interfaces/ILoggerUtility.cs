/*
 * Writes text at info, debug or error level; Error logs an exception.
 */
using System;

namespace Fennotra.Native.Common.Interfaces
{
    public interface ILoggerUtility
    {
        void LogInfo(string text);
        void LogDebug(string text);
        void LogError(string text);
        void Error(Exception exception);
    }
}
