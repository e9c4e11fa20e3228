/*
 * Number and text forms of the register's wire format: packed BCD (two decimal digits a byte,
 * most significant first, zero-filled on the left), amounts scaled by their decimal count, dates
 * and times as BCD, and the single-byte code page in which every text travels.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace IntegrationCore
{
    public static class UtilGMP
    {
        /// <summary>
        /// Windows-1254 (Turkish), so a text's character count is its byte count.
        /// </summary>
        public static readonly Encoding DefaultEncoding = CreateDefaultEncoding();

        private static Encoding CreateDefaultEncoding()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1254);
        }

        /// <summary>
        /// ConvertIntToBCD(1234, 3) gives 00 12 34.
        /// </summary>
        public static byte[] ConvertIntToBCD(int value, int len)
        {
            return ConvertLongToBCD(value, len);
        }

        /// <summary>
        /// The value times 10 to the decCount, rounded, as BCD: ConvertDecimalToBCD(1.5m, 3, 3)
        /// gives 00 15 00.
        /// </summary>
        public static byte[] ConvertDecimalToBCD(decimal value, int decCount, int len)
        {
            for (int i = 0; i < decCount; i++)
            {
                value *= 10;
            }
            return ConvertLongToBCD((long)Math.Round(value, MidpointRounding.AwayFromZero), len);
        }

        public static int ConvertBcdToInt(byte[] bytes, int index, int len)
        {
            return (int)ConvertBcdToLong(bytes, index, len);
        }

        /// <summary>
        /// Keeps decCount decimals, so 2000 read with 2 decimals is 20.00.
        /// </summary>
        public static decimal ConvertBcdToDecimal(byte[] bytes, int index, int len, int decCount)
        {
            decimal value = ConvertBcdToLong(bytes, index, len);
            for (int i = 0; i < decCount; i++)
            {
                value *= 0.1m;
            }
            return value;
        }

        /// <summary>
        /// DD MM YY, or DD MM CC YY when the century is asked for.
        /// </summary>
        public static byte[] DateToBCD(DateTime date, bool withCentury)
        {
            List<byte> data = new List<byte>();
            data.AddRange(ConvertIntToBCD(date.Day, 1));
            data.AddRange(ConvertIntToBCD(date.Month, 1));
            if (withCentury)
            {
                data.AddRange(ConvertIntToBCD(date.Year, 2));
            }
            else
            {
                data.AddRange(ConvertIntToBCD(date.Year % 100, 1));
            }
            return data.ToArray();
        }

        /// <summary>
        /// HH MM SS, or HH MM without the seconds.
        /// </summary>
        public static byte[] TimeToBCD(DateTime time, bool withSeconds)
        {
            List<byte> data = new List<byte>();
            data.AddRange(ConvertIntToBCD(time.Hour, 1));
            data.AddRange(ConvertIntToBCD(time.Minute, 1));
            if (withSeconds)
            {
                data.AddRange(ConvertIntToBCD(time.Second, 1));
            }
            return data.ToArray();
        }

        /// <summary>
        /// Pads with NUL characters or cuts to the width.
        /// </summary>
        public static string AdjustText(string text, int width)
        {
            if (text.Length < width)
            {
                return text.PadRight(width, '\0');
            }
            return text.Substring(0, width);
        }

        private static byte[] ConvertLongToBCD(long value, int len)
        {
            byte[] bcd = new byte[len];
            for (int i = len - 1; i >= 0; i--)
            {
                bcd[i] = (byte)(((value / 10 % 10) << 4) | (value % 10));
                value /= 100;
            }
            return bcd;
        }

        private static long ConvertBcdToLong(byte[] bytes, int index, int len)
        {
            long value = 0;
            for (int i = index; i < index + len; i++)
            {
                value = value * 100 + (bytes[i] >> 4) * 10 + (bytes[i] & 0x0F);
            }
            return value;
        }
    }
}
