using System;

namespace OpenWa.Models
{
    /// <summary>
    /// O objeto encapsula a chamada da api e tenta recuperar os dados do retorno da requisição, neste caso retorna a lista de contatos 
    /// do dispositivo que está sendo usado na instância .
    /// Tipo do conteúdo de resposta da chamada de getAllContacts
    /// </summary>
    [Serializable]
    public class ChatContactResponse : OpenWaResponse<ChatContactModel[]>
    {
    }
}
