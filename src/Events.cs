/*
 * Declares the callback signatures for debug text, lists of printed lines, and operator prompts
 * that are answered with a response.
 */
using System.Collections.Generic;

namespace IntegrationCore
{
    public delegate void DebugEventHandler(string debugData);
    public delegate void TlvEventHandler(List<string> lines);
    public delegate ResponsePrompt PromtEventHandler(RequestPrompt requestPromt);
}
