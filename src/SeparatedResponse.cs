/*
 * What the register answered to one request: its error code, the open document's subtotal and
 * paid total, and a text (GetToken's token). A transport failure or a call refused before sending
 * carries only its error code.
 */
namespace IntegrationCore
{
    public class SeparatedResponse
    {
        public FcrError ErrorCode { get; private set; }
        public decimal Subtotal { get; private set; }
        public decimal PaidTotal { get; private set; }
        public string Text { get; private set; } = "";

        public SeparatedResponse()
        {
        }

        /// <summary>
        /// Reads an answer frame's body: 0x01, the error code (3-byte BCD), subtotal and paid
        /// total (6-byte BCD, 2 decimals), then a text with a 1-byte BCD length.
        /// </summary>
        internal SeparatedResponse(byte[] answer)
        {
            int index = 1;
            ErrorCode = (FcrError)ParseAndMove.ConvertBcdToInt(answer, index, 3, out index);
            Subtotal = ParseAndMove.ConvertBcdToDecimal(answer, index, 6, 2, out index);
            PaidTotal = ParseAndMove.ConvertBcdToDecimal(answer, index, 6, 2, out index);
            int textLength = ParseAndMove.ConvertBcdToInt(answer, index, 1, out index);
            Text = ParseAndMove.GetString(answer, index, textLength, out index);
        }

        public void SetResponseError(FcrError error)
        {
            ErrorCode = error;
        }
    }
}
