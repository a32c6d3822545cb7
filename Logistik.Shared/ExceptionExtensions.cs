/*
 * Finds the message of the deepest inner exception. For example, A wrapping B wrapping C gives C's
 * message.
 */
using System;

namespace Logistik.Shared
{
    public static class ExceptionExtensions
    {
        public static string GetInnerExceptionMessage(this Exception exception)
        {
            // Walks InnerException until none is left. A null exception throws here.
            while (exception.InnerException != null)
                exception = exception.InnerException;

            return exception.Message;
        }
    }
}
