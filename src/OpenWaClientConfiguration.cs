using System.Collections.Generic;

namespace OpenWa
{
    public class OpenWaClientConfiguration
    {
        /// <summary>
        /// Client-wide timeout in milliseconds, applied as MaxTimeout on the RestClient.
        /// </summary>
        public int Timeout { get; set; } = 10000;

        /// <summary>
        /// The Request Timeout in milliseconds
        /// </summary>
        public int RequestTimeout { get; set; } = 10000;

        /// <summary>
        /// Keys are the endpoint names passed to the request builders, e.g. "sendText".
        /// </summary>
        public IDictionary<string, int> MethodsTimeout { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// A null dictionary or missing name yields defaultTimeout, which the request builders pass
        /// as RequestTimeout.
        /// </summary>
        public int GetMethodTimeout(string methodName, int defaultTimeout = 10000)
        {
            if (MethodsTimeout is not null && MethodsTimeout.ContainsKey(methodName))
            {
                return MethodsTimeout[methodName];
            }

            return defaultTimeout;
        }
        /// <summary>
        /// A mutable shared field; clients built without a configuration all read it.
        /// </summary>
        public static OpenWaClientConfiguration Instance = new OpenWaClientConfiguration();
    }
}
