/*
 * Serializable base holding the identifier and display name shared by contact records.
 */
using System;

namespace OpenWa.Models;
[Serializable]
public class ChatContactBaseModel
{
    public string Id { get; set; }
    public string Name { get; set; }
}
