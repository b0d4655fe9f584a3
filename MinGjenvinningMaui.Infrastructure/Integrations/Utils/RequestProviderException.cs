/*
 * Exception for failed HTTP responses; it carries the response body as its message.
 */
using System.Net;

namespace MinGjenvinningMaui.Infrastructure.Integrations.Utils
{
    public class RequestProviderException : Exception
    {
        public RequestProviderException()
        {

        }

        /// <summary>
        /// The status code is accepted, but only the message reaches the base exception.
        /// </summary>
        public RequestProviderException(HttpStatusCode statusCode, string message)
            : base(message)
        {

        }

        public RequestProviderException(string message, Exception exception)
            : base(message, exception)
        {

        }
    }
}
