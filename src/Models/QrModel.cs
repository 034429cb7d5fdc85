/*
 * QR payload holding a base64 image, a URL code, and the current and last status strings.
 */
using System;

namespace OpenWa.Models;

[Serializable]
public class QrModel
{
    public string Base64Image { get; set; }
    public string UrlCode { get; set; }
    public string Status { get; set; }
    public string LastStatus { get; set; }
}
