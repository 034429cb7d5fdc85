/*
 * Serializable button data: optional id, title and payload, all nullable strings.
 */
using System;

namespace OpenWa.Models
{
    [Serializable]
    public class ButtonContent
    {
        public string? Id { get; set; }
        public string? Title { get; set; }
        public string? Payload { get; set; }
    }
}
