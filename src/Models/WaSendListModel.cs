/*
 * List message request carrying button text, title, footer, body and sections on top of the base
 * fields. Each Section has a title and a list of Rows, and each Row has a title and a description.
 */
using System;
using System.Collections.Generic;

namespace OpenWa.Models;

[Serializable]
public  class WaSendListModel : WaBaseRequest
{
    public string ButtonText { get; set; }

    public List<Section> Sections { get; set; }

    public string Title { get; set; }

    public string Footer { get; set; }

    public string Body { get; set; }
}

[Serializable]
public class Section
{
    public string Title { get; set; }

    public List<Row> Rows { get; set; }
}

[Serializable]
public class Row
{
    public string Description { get; set; }
    
    public string Title { get; set; }
}
