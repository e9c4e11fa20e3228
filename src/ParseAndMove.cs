/*
 * Reads fields from a device reply buffer. Each helper decodes len bytes from index through
 * UtilGMP, as text, packed-decimal or integer, and returns the next read position in outIndex, so
 * successive calls step through one reply.
 */
using System.Text;

namespace IntegrationCore
{
    public class ParseAndMove
    {
        #region command methods

        internal static string GetString(byte[] detail, int index, int len, out int outIndex)
        {
            string d = UtilGMP.DefaultEncoding.GetString(detail, index, len);
            // The cursor moves by len whatever the decoded length; for example, index 4 and len 10
            // give outIndex 14.
            outIndex = index + len;
            return d;
        }

        internal static decimal ConvertBcdToDecimal(byte[] detail, int index, int len, int decCount, out int outIndex)
        {
            decimal d = UtilGMP.ConvertBcdToDecimal(detail, index, len, decCount);
            outIndex = index + len;
            return d;

        }

        internal static int ConvertBcdToInt(byte[] detail, int index, int len, out int outIndex)
        {
            int d = UtilGMP.ConvertBcdToInt(detail, index, len);
            outIndex = index + len;
            return d;
        }

        #endregion
    }
}
