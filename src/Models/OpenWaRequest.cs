/*
 * Abstract request base whose subclasses read and write their values through a keyed Args
 * dictionary created empty in the constructor.
 */
using System;
using System.Collections.Generic;

namespace OpenWa.Models;

[Serializable]
public abstract class OpenWaRequest
{
    public IDictionary<string, object> Args { get; protected set; }

    protected OpenWaRequest()
    {
        Args = new Dictionary<string, object>();
    }
}
