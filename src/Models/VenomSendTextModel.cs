/*
 * Text-send payload pairing chat id and text with message, reference and reply identifiers.
 */
using System;

namespace OpenWa.Models;

[Serializable]
public class VenomSendTextModel{
    public string ChatId { get; set; }

    public string Text { get; set; }

    public string MsgId { get; set; }

    public string RefId { get; set; }

    public string ReplyMessageId { get; set; }
}
