/*
 * Declares the asynchronous operations of a WhatsApp client. These cover connection and
 * business-account checks, refresh and restart, and sending text, contact cards, files, lists,
 * buttons and stickers. They also cover reading groups, contacts, state, the QR code and a
 * screenshot. Most calls resolve to OpenWaResponse or one of its typed subclasses.
 */
using System.Threading.Tasks;
using OpenWa.Models;

namespace OpenWa
{
    public interface IWhatsappClient
    {
        Task<OpenWaResponse> IsConnectedAsync();

        Task<OpenWaResponse> IsBusinessAsync();

        Task<OpenWaResponse> RefreshAsync();

        Task<OpenWaResponse> RestartAsync();

        /// <summary>
        /// The msgId, refId and replyMessageId parameters recur across the send methods and match
        /// the fields of WaBaseRequest and the Venom payload models.
        /// </summary>
        Task<OpenWaResponse> SendTextAsync(string to, string content, string msgId, string refId, string replyMessageId);

        Task<OpenWaResponse> SendVCardAsync(
            string to, string vcard, string contactMobile, string contactName, string msgId, string refId, string replyMessageId);

        Task<OpenWaResponse> ReceiverHasAccountAsync(string receiverMobile);

        Task<OpenWaResponse<string>> GetScreenshotAsync();

        Task<ChatGroupResponse> GetAllGroupsAsync();

        Task<ChatContactResponse> GetAllContactsAsync();

        Task<OpenWaResponse> SendFileAsync(string to, string path, string filename, string caption, string msgId, string refId, string replyMessageId);
        Task<OpenWaResponse> SendListAsync(WaSendListModel model);
        
        Task<OpenWaResponse> SendButtonsAsync(WaSendButtonModel model);
        Task<OpenWaResponse> SendImageAsStickerAsync(string to, string path ,string msgId, string refId, string replyMessageId);
        
        Task<StateResponse> GetStateAsync();
        
        Task<QrResponse> GetQrAsync();
    }
}
