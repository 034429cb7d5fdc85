/*
 * Creates an IWhatsappClient for a base URL, choosing VenomClient when isVenom is true and
 * OpenWaClient otherwise.
 */
namespace OpenWa
{
    public class OpenWaClientFactory
    {
        /// <summary>
        /// Each access returns a new factory.
        /// </summary>
        public static OpenWaClientFactory Instance => new OpenWaClientFactory();

        public IWhatsappClient Create(string baseUrl, string? apiKey = null, OpenWaClientConfiguration? configuration = null, bool isVenom = false) => isVenom ? new VenomClient(baseUrl, apiKey, configuration) : new OpenWaClient(baseUrl, apiKey, configuration);
    }
}
