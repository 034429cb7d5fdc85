/*
 * Contact-card request keeping ChatId and Vcard in Args, keyed by their nameof names.
 */
using System;
using Newtonsoft.Json;

namespace OpenWa.Models;
[Serializable]
public class SendVCardModel : OpenWaRequest
{
    /// <summary>
    /// Setting both keys here keeps the getters from throwing on a missing dictionary entry.
    /// </summary>
    public SendVCardModel(string to, string content)
    {
        ChatId = to;
      Vcard = content;
    }

    [JsonIgnore]
    public string ChatId
    {
        get { return (string)Args[nameof(ChatId)]; }
        set { Args[nameof(ChatId)] = value; }
    }
    [JsonIgnore]
    public string Vcard
    {
        get { return (string)Args[nameof(Vcard)]; }
        set { Args[nameof(Vcard)] = value; }
    }
}
