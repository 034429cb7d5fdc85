/*
 * Adds a group flag plus pushname and short name to the base contact.
 */
using System;

namespace OpenWa.Models;

[Serializable]
public class ChatContactModel: ChatContactBaseModel{
    public bool IsGroup { get; set; }
    public string Pushname { get; set; }
    public string ShortName { get; set; }
}
