/*
 * Response whose typed Data is a QrModel, the result type of GetQrAsync.
 */
using System;

namespace OpenWa.Models;

[Serializable]
public class QrResponse : OpenWaResponse<QrModel> { }
