/*
 * Contact-card payload naming the target chat, the contact id and the contact name.
 */
namespace OpenWa.Models;

public class VenomSendVCardModel
{
    public string ChatId { get; set; }

    public string ContactsId { get; set; }

    public string Name { get; set; }
}
