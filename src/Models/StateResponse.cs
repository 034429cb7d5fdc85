/*
 * Response typing Data as StateModel, which holds status, sub-status, details and a WhatsApp state
 * string.
 */
using System;

namespace OpenWa.Models;

[Serializable]
public class StateResponse : OpenWaResponse<StateModel> { }

[Serializable]
public class StateModel
{
    public string Status { get; set; }

    public string SubStatus { get; set; }

    public string SubStatusDetails { get; set; }

     public string WaState { get; set; }
}
