/*
 * Tells the exceptions that must never be turned into a failed licence result: the runtime cannot
 * go on after them.
 */
using System;
using System.Threading;

namespace ObdaRa.Shared.License.Authorization.Utils
{
    internal static class ExceptionHelpers
    {
        public static bool IsFatalException(Exception exception)
        {
            return exception is OutOfMemoryException
                || exception is StackOverflowException
                || exception is ThreadAbortException
                || exception is AccessViolationException;
        }
    }
}
