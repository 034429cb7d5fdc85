/*
 * Text request storing recipient and content in the inherited Args dictionary.
 */
using System;
using Newtonsoft.Json;

namespace OpenWa.Models;
[Serializable]
public class SendTextModel : OpenWaRequest
{
    public SendTextModel(string to, string content)
    {
        To = to;
      Content = content;
    }

    /// <summary>
    /// JsonIgnore keeps this out of the JSON; the value travels inside Args under the key "To".
    /// </summary>
    [JsonIgnore]
    public string To
    {
        get { return (string)Args["To"]; }
        set { Args["To"] = value; }
    }
    [JsonIgnore]
    public string Content
    {
        get { return (string)Args["Content"]; }
        set { Args["Content"] = value; }
    }
}
