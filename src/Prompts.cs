/*
 * A question the register puts to the retail application during a request, and the
 * application's answer; Events.cs' PromtEventHandler turns one into the other.
 */
namespace IntegrationCore
{
    public class RequestPrompt
    {
        public RequestPromtType Type { get; set; }
        public string Text { get; set; } = "";
    }

    public class ResponsePrompt
    {
        /// <summary>
        /// To a REQ_BOOLEAN prompt, "1" is yes.
        /// </summary>
        public string Text { get; set; } = "";
    }
}
