/*
 * Response envelope with a success flag, raw response text, an optional error and state, plus a
 * generic subclass adding typed Data.
 */
using System;

namespace OpenWa.Models
{
    [Serializable]
    public class OpenWaResponse<TData> : OpenWaResponse
    {
        public TData Data { get; set; }
    }

    [Serializable]
    public class OpenWaResponse
    {
        public bool Success { get; set; }

        public string Response { get; set; }

        public bool? NoConnection { get; set; }

        public OpenWaError Error { get; set; }

        public StateModel Status { get; set; }

        /// <summary>
        /// Passes only when the flag is set, no error object exists, and Response is null or begins
        /// with "true"; for example Response "trueX" passes but "false" fails.
        /// </summary>
        public bool IsSuccess => Success && Error == null && (Response == null || Response.StartsWith("true"));

        /// <summary>
        /// Only when Success is false, matches "no whatsapp" in any letter case or exactly "404".
        /// </summary>
        public bool NoWhatsapp => !Success && (Response?.ToLower() == "no whatsapp" || Response == "404" );

        public override string ToString()
        {
            return IsSuccess
                ? Response
                : $"Success: {Success}, Response: {Response}\r\n{Error}";
        }

        public string GetError()
        {
            return Error != null
                ? $"Response: {Response}, Error: {Error}"
                : "Response: " + Response;
        }
    }

    [Serializable]
    public class OpenWaError
    {
        public string Message { get; set; }

        public override string ToString() => Message;
    }
}
