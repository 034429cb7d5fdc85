using System;

namespace OpenWa.Models
{
    /// <summary>
    /// O objeto encapsula a chamada da api e tenta recuperar os dados do retorno da requisição, neste caso retorna a lista de grupos 
    /// do dispositivo que está sendo usado na instância .
    /// Tipo do conteúdo de resposta da chamada de getAllGroups
    /// </summary>
    [Serializable]
    public class ChatGroupResponse : OpenWaResponse<ChatGroupModel[]>
    {
    }

    /// <summary>
    /// Adds nothing to the base model; group lists get their own type for deserialisation.
    /// </summary>
    [Serializable]
    public class ChatGroupModel : ChatContactBaseModel
    {

    }
}
