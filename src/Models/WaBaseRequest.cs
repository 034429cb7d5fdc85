/*
 * Shared base for send requests, holding a chat id plus message, reference and reply ids.
 */
namespace OpenWa.Models;

public class WaBaseRequest
{
    public string ChatId { get; set; }

    public string MsgId { get; set; }

    public string RefId { get; set; }

    public string ReplyMessageId { get; set; }
}
