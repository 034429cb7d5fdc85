/*
 * Exception raised when a REST call fails, carrying the network status, when one is known, with
 * the message and cause.
 */
using System;
using System.Net;

namespace OpenWa
{
    [Serializable]
    public class ApiException : Exception
    {
        public WebExceptionStatus? Status { get; }

        public ApiException(WebExceptionStatus? status, string message, Exception innerException) : base(message, innerException)
        {
            Status = status;
        }
    }
}
