/*
 * Button message request adding a button list, title and footer to the base request fields.
 */
using System;
using System.Collections.Generic;

namespace OpenWa.Models;

[Serializable]
public class WaSendButtonModel : WaBaseRequest
{
    public List<ButtonContent> Buttons { get; set; }

    public string Title { get; set; }

    public string Footer { get; set; }
}
