// Sends a text through a gateway the way a caller of the library does:
// dotnet run --project example -- <gateway url> <number> <text> [venom]
using OpenWa;

if (args.Length < 3)
{
    Console.WriteLine("usage: dotnet run --project example -- <gateway url> <number> <text> [venom]");
    return 1;
}

var client = OpenWaClientFactory.Instance.Create(args[0], null, null, args.Length > 3 && args[3] == "venom");

Console.WriteLine($"connected: {await client.IsConnectedAsync()}");
Console.WriteLine($"sent: {await client.SendTextAsync(args[1], args[2], null, null, null)}");

var contacts = await client.GetAllContactsAsync();
Console.WriteLine(contacts.IsSuccess ? $"contacts: {contacts.Data.Length}" : $"contacts: {contacts.GetError()}");
foreach (var contact in contacts.Data ?? [])
{
    Console.WriteLine($"  {contact.Id} {contact.Name}");
}

return 0;
