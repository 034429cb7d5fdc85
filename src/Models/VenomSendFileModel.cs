/*
 * File-send payload holding the target chat, file path, file name and caption, plus message,
 * reference and reply identifiers.
 */
using System;

namespace OpenWa.Models;
[Serializable]
public class VenomSendFileModel
{
    public string MsgId { get; set; }

    public string RefId { get; set; }

    public string ReplyMessageId { get; set; }

    public string ChatId { get; set; }

    public string Path { get; set; }

    public string FileName { get; set; }

    public string Caption { get; set; }
}
