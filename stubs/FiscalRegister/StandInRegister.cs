/*
 * A stand-in for the fiscal cash register, a device that is not rebuilt here. It listens on
 * 127.0.0.1, serves one connection at a time, and does the register's plain work on each request
 * as SeparatedSale lays it out: it keeps one open document (its type, sold lines, subtotal, paid
 * total and the messages kept for its end), sends what it prints as one printed-lines frame, asks
 * the app before a card payment whose prompt flag is set, and answers with the error code,
 * subtotal, paid total and text it computed. The frames are those of shared/PROTOCOL.md.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IntegrationCore;

namespace FiscalRegister
{
    /// <summary>
    /// Imitates the fiscal register on the loopback address. A background thread accepts one
    /// connection at a time and reads one request frame, and Execute dispatches on its first byte
    /// to handlers that change the open document's lines, subtotal and paid total. Handle then
    /// sends what was collected in printed as a single lines frame, only when the request
    /// succeeded, and then the answer frame. A Reader consumes the body and throws on a short or
    /// overlong request, which becomes InvalidMessageLen. The document is reset only after the
    /// answer goes out, once a payment covers the subtotal or the document is voided.
    /// </summary>
    public class StandInRegister : IDisposable
    {
        private static readonly string[] DocumentNames =
        {
            "RECEIPT", "INVOICE", "E-INVOICE", "E-ARCHIVE", "FOOD CHECK", "ADVANCE", "SERVICE",
            "RETURN TICKET", "EXPENSE BILL", "FISCAL INVOICE", "SELF-EMPLOYMENT RECEIPT", "E-TICKET"
        };

        private TcpListener listener;
        private bool documentOpen;
        private bool documentEnds;
        private List<SoldLine> lines = new List<SoldLine>();
        private decimal subtotal;
        private decimal paid;
        private List<string> keptMessages = new List<string>();
        private List<string> printed = new List<string>();
        private string answerText = "";

        public int Port { get; private set; }

        /// <summary>
        /// Port 0 takes a free port, which Port then tells.
        /// </summary>
        public StandInRegister(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Stopped by Dispose.
                    return;
                }
                using (client)
                {
                    try
                    {
                        Handle(client.GetStream());
                    }
                    catch (IOException)
                    {
                        // The app went away; the next connection is served as usual.
                    }
                }
            }
        }

        private void Handle(NetworkStream stream)
        {
            byte[] request = ReadFrame(stream);
            if (request == null)
            {
                return;
            }
            printed.Clear();
            answerText = "";
            documentEnds = false;
            FcrError error;
            try
            {
                error = Execute(new Reader(request), stream);
            }
            catch (InvalidDataException)
            {
                error = FcrError.InvalidMessageLen;
            }

            if (error == FcrError.None && printed.Count > 0)
            {
                List<byte> frame = new List<byte>();
                frame.Add(0x03);
                frame.AddRange(UtilGMP.ConvertIntToBCD(printed.Count, 1));
                foreach (string line in printed)
                {
                    AddText(frame, line);
                }
                WriteFrame(stream, frame.ToArray());
            }

            List<byte> answer = new List<byte>();
            answer.Add(0x01);
            answer.AddRange(UtilGMP.ConvertIntToBCD((int)error, 3));
            answer.AddRange(UtilGMP.ConvertDecimalToBCD(subtotal, 2, 6));
            answer.AddRange(UtilGMP.ConvertDecimalToBCD(paid, 2, 6));
            AddText(answer, answerText);
            WriteFrame(stream, answer.ToArray());

            if (documentEnds)
            {
                documentOpen = false;
                lines.Clear();
                keptMessages.Clear();
                subtotal = 0;
                paid = 0;
            }
        }

        private FcrError Execute(Reader r, NetworkStream stream)
        {
            byte command = r.Byte();
            if (command == 0x00)
            {
                return Start(r);
            }
            if (!(command >= 0x01 && command <= 0x07) && !(command >= 0x0a && command <= 0x0d) &&
                command != 0x21 && command != 0x22)
            {
                return FcrError.InvalidMessagePacket;
            }
            if (!documentOpen)
            {
                return FcrError.SalesNotFound;
            }

            switch (command)
            {
                case 0x01:
                case 0x02:
                    return Sell(r, command == 0x01);
                case 0x03:
                case 0x04:
                    return Adjust(r, command == 0x04);
                case 0x05:
                    return Void(r);
                case 0x06:
                    r.End();
                    if (lines.Count == 0)
                    {
                        return FcrError.InvalidItemsCounter;
                    }
                    SoldLine last = lines[lines.Count - 1];
                    lines.RemoveAt(lines.Count - 1);
                    subtotal -= last.Amount;
                    printed.Add("CORRECTION " + last.Name + " " + Money(-last.Amount));
                    return FcrError.None;
                case 0x07:
                    r.End();
                    printed.Add("SUBTOTAL " + Money(subtotal));
                    return FcrError.None;
                case 0x21:
                    bool keep = r.Byte() == 0x01;
                    int count = r.Bcd(1);
                    List<string> messages = new List<string>();
                    for (int i = 0; i < count; i++)
                    {
                        messages.Add(r.LengthText());
                    }
                    r.End();
                    (keep ? keptMessages : printed).AddRange(messages);
                    return FcrError.None;
                case 0x22:
                    r.End();
                    answerText = Random.Shared.Next(100000, 1000000).ToString(CultureInfo.InvariantCulture);
                    return FcrError.None;
                default:
                    return Pay(r, command, stream);
            }
        }

        /// <summary>
        /// 00 xx: opens a document of StartDocType xx and prints its fields.
        /// </summary>
        private FcrError Start(Reader r)
        {
            int type = r.Byte();
            if (documentOpen)
            {
                return FcrError.SaleAlreadyStarted;
            }
            if (type >= DocumentNames.Length)
            {
                return FcrError.InvalidMessagePacket;
            }
            printed.Add(DocumentNames[type]);
            decimal amount = 0;
            switch (type)
            {
                case 1:
                    Field("SERIAL", r.Text(6));
                    Field("SEQUENCE", r.Text(13));
                    Field("SSN/VTN", r.Text(11));
                    break;
                case 2:
                case 3:
                case 4:
                    Field("SSN/VTN", r.Text(11));
                    break;
                case 5:
                    Field("NAME", r.Text(20));
                    Field("SURNAME", r.Text(20));
                    Field("TITLE", r.Text(20));
                    Field("SSN/VTN", r.Text(11));
                    amount = r.Amount(6);
                    Field("AMOUNT", Money(amount));
                    break;
                case 6:
                    amount = r.Amount(6);
                    Field("AMOUNT", Money(amount));
                    Field("SERIAL", r.RawLengthText());
                    Field("FIRM", r.RawLengthText());
                    break;
                case 7:
                    Field("CODE", r.RawLengthText());
                    break;
                case 8:
                    Person(r);
                    if (r.Byte() == 0x01)
                    {
                        Field("DOC SERIAL", r.Text(6));
                        Field("DOC NO", r.Text(13));
                        Field("DOC DATE", r.Date());
                    }
                    if (r.Byte() == 0x01)
                    {
                        Field("BATCH", r.Bcd(3).ToString(CultureInfo.InvariantCulture));
                        Field("STAN", r.Bcd(3).ToString(CultureInfo.InvariantCulture));
                        Field("REF NO", r.Text(12));
                    }
                    break;
                case 9:
                case 10:
                    Person(r);
                    Field("TAX OFFICE", r.Text(20));
                    Field("SSN/VTN", r.Text(11));
                    if (type == 9 && r.Byte() == 0x01)
                    {
                        Field("WAYBILL SERIAL", r.Text(6));
                        Field("WAYBILL NO", r.Text(13));
                        Field("WAYBILL DATE", r.Date());
                        if (r.Byte() == 0x01)
                        {
                            Field("DELIVERY DATE", r.Date());
                        }
                    }
                    break;
                case 11:
                    Field("SESSION", r.Date() + " " + r.Time());
                    foreach (string label in new[] { "FILM", "PROVINCE", "BOROUGH", "ETTN", "CINEMA", "SALOON" })
                    {
                        Field(label, r.Text(20));
                    }
                    Field("SEAT", r.Bcd(3).ToString(CultureInfo.InvariantCulture));
                    Field("ORIGIN", r.Byte().ToString(CultureInfo.InvariantCulture));
                    break;
            }
            r.End();
            documentOpen = true;
            subtotal = amount;
            return FcrError.None;
        }

        /// <summary>
        /// 01 (PLU records) and 02 (section records): each adds quantity x unit price.
        /// </summary>
        private FcrError Sell(Reader r, bool byPlu)
        {
            int count = r.Bcd(1);
            List<SoldLine> sold = new List<SoldLine>();
            for (int i = 0; i < count; i++)
            {
                SoldLine line = new SoldLine();
                line.Kind = byPlu ? SaleItemType.SaleByPluNo : SaleItemType.SectionSale;
                string barcode = "";
                if (!byPlu)
                {
                    line.Id = r.Bcd(1);
                    line.Name = "SECTION " + line.Id;
                }
                else
                {
                    byte operation = r.Byte();
                    if (operation == 0x00)
                    {
                        line.Id = r.Bcd(3);
                        line.Name = "PLU " + line.Id;
                    }
                    else if (operation >= 0xFA && operation <= 0xFD)
                    {
                        // FA/FB without a barcode, FC/FD with one; FA/FC weighable.
                        line.Kind = SaleItemType.NewPluSale;
                        line.Name = r.LengthText();
                        line.Id = r.Bcd(1);
                        if (operation == 0xFC || operation == 0xFD)
                        {
                            barcode = " " + r.LengthText();
                        }
                    }
                    else
                    {
                        return FcrError.InvalidMessagePacket;
                    }
                }
                line.Quantity = r.Quantity();
                line.Price = r.Amount(6);
                line.Amount = Math.Round(line.Quantity * line.Price, 2);
                line.Printed = line.Name + barcode + " " + Number(line.Quantity) + " x " + Money(line.Price) + " = " + Money(line.Amount);
                sold.Add(line);
            }
            r.End();
            foreach (SoldLine line in sold)
            {
                lines.Add(line);
                subtotal += line.Amount;
                printed.Add(line.Printed);
            }
            return FcrError.None;
        }

        /// <summary>
        /// 03 discount, 04 surcharge; then 1 for the subtotal or 0 for the last line, and 1 for
        /// an amount or 0 for a percent.
        /// </summary>
        private FcrError Adjust(Reader r, bool isSurcharge)
        {
            bool onSubtotal = r.Byte() == 0x01;
            bool byAmount = r.Byte() == 0x01;
            decimal value = r.Amount(6);
            r.End();
            if (!onSubtotal && lines.Count == 0)
            {
                return FcrError.InvalidItemAdjustment;
            }
            decimal baseAmount = onSubtotal ? subtotal : lines[lines.Count - 1].Amount;
            decimal change = byAmount ? value : Math.Round(baseAmount * value / 100, 2);
            if (!isSurcharge)
            {
                change = -change;
            }
            if (!onSubtotal)
            {
                lines[lines.Count - 1].Amount += change;
            }
            subtotal += change;
            printed.Add((isSurcharge ? "SURCHARGE " : "DISCOUNT ") + (byAmount ? "" : "%" + Number(value) + " ") + Money(change));
            return FcrError.None;
        }

        /// <summary>
        /// 05 01 PLU (a name after the id: the new-PLU line of that name), 05 02 section, 05 07
        /// the whole document.
        /// </summary>
        private FcrError Void(Reader r)
        {
            byte type = r.Byte();
            if (type == 0x07)
            {
                r.End();
                printed.Add("DOCUMENT VOIDED");
                documentEnds = true;
                return FcrError.None;
            }
            if (type != 0x01 && type != 0x02)
            {
                return FcrError.InvalidMessagePacket;
            }
            int id = r.Bcd(3);
            string name = type == 0x01 && r.Remaining > 3 ? r.LengthText() : null;
            decimal quantity = r.Quantity();
            r.End();

            SaleItemType kind = type == 0x02 ? SaleItemType.SectionSale : name == null ? SaleItemType.SaleByPluNo : SaleItemType.NewPluSale;
            SoldLine line = lines.LastOrDefault(l => l.Kind == kind && l.Quantity >= quantity &&
                (kind == SaleItemType.NewPluSale ? l.Name == name : l.Id == id));
            if (line == null)
            {
                return type == 0x02 ? FcrError.InvalidSection : FcrError.InvalidPlu;
            }
            decimal amount = Math.Round(quantity * line.Price, 2);
            line.Quantity -= quantity;
            line.Amount -= amount;
            subtotal -= amount;
            printed.Add("VOID " + line.Name + " " + Number(quantity) + " x " + Money(line.Price) + " = " + Money(-amount));
            return FcrError.None;
        }

        /// <summary>
        /// 0a cash, 0b card, 0c exchange, 0d other payment: each amount adds to the paid total,
        /// and the document ends once that reaches the subtotal.
        /// </summary>
        private FcrError Pay(Reader r, byte command, NetworkStream stream)
        {
            string[] labels = { "CASH", "CARD", "EXCHANGE", "OTHER" };
            string label = labels[command - 0x0a];
            int count = r.Bcd(1);
            List<decimal> amounts = new List<decimal>();
            for (int i = 0; i < count; i++)
            {
                if (command == 0x0b)
                {
                    // Acquirer id, operation type, installment, points to use, currency code.
                    r.Bcd(2);
                    r.Bcd(1);
                    r.Bcd(1);
                    r.Amount(6);
                    r.Bcd(2);
                }
                else if (command != 0x0a)
                {
                    // The currency or payment type id.
                    r.Bcd(1);
                }
                amounts.Add(r.Amount(6));
            }
            bool ask = command == 0x0b && r.Byte() == 0x01;
            r.End();
            if (ask && Ask(stream, RequestPromtType.REQ_BOOLEAN, "CARD PAYMENT " + Money(amounts.Sum()) + "?") != "1")
            {
                return FcrError.BankOperationUnsuccessfull;
            }

            foreach (decimal amount in amounts)
            {
                paid += amount;
                printed.Add(label + " " + Money(amount));
            }
            if (paid >= subtotal)
            {
                printed.Add("CHANGE " + Money(paid - subtotal));
                printed.AddRange(keptMessages);
                documentEnds = true;
            }
            return FcrError.None;
        }

        /// <summary>
        /// Sends a prompt frame and returns the app's answer.
        /// </summary>
        private string Ask(NetworkStream stream, RequestPromtType type, string text)
        {
            List<byte> frame = new List<byte>();
            frame.Add(0x02);
            frame.Add((byte)type);
            AddText(frame, text);
            WriteFrame(stream, frame.ToArray());
            byte[] answer = ReadFrame(stream);
            if (answer == null)
            {
                return "";
            }
            return new Reader(answer).LengthText();
        }

        private void Person(Reader r)
        {
            foreach (string label in new[] { "NAME", "SURNAME", "TITLE", "ADDRESS", "ADDRESS", "ADDRESS" })
            {
                Field(label, r.Text(20));
            }
        }

        private void Field(string label, string value)
        {
            printed.Add(label + ": " + value);
        }

        private static string Money(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string Number(decimal value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private static void AddText(List<byte> data, string text)
        {
            data.AddRange(UtilGMP.ConvertIntToBCD(text.Length, 1));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(text));
        }

        private static void WriteFrame(NetworkStream stream, byte[] body)
        {
            byte[] frame = new byte[body.Length + 2];
            frame[0] = (byte)(body.Length >> 8);
            frame[1] = (byte)body.Length;
            body.CopyTo(frame, 2);
            stream.Write(frame, 0, frame.Length);
        }

        private static byte[] ReadFrame(NetworkStream stream)
        {
            byte[] header = new byte[2];
            if (stream.ReadAtLeast(header, 2, false) < 2)
            {
                return null;
            }
            byte[] body = new byte[(header[0] << 8) | header[1]];
            if (stream.ReadAtLeast(body, body.Length, false) < body.Length)
            {
                return null;
            }
            return body;
        }

        private class SoldLine
        {
            public SaleItemType Kind;
            public int Id;
            public string Name;
            public decimal Quantity;
            public decimal Price;
            public decimal Amount;
            public string Printed;
        }

        /// <summary>
        /// Steps through a request; reading past its end, or leaving bytes unread at End, throws
        /// InvalidDataException, which answers InvalidMessageLen.
        /// </summary>
        private class Reader
        {
            private byte[] data;
            private int index;

            public Reader(byte[] data)
            {
                this.data = data;
            }

            public int Remaining
            {
                get { return data.Length - index; }
            }

            public byte Byte()
            {
                return data[Take(1)];
            }

            public int Bcd(int len)
            {
                return UtilGMP.ConvertBcdToInt(data, Take(len), len);
            }

            public decimal Amount(int len)
            {
                return UtilGMP.ConvertBcdToDecimal(data, Take(len), len, 2);
            }

            public decimal Quantity()
            {
                return UtilGMP.ConvertBcdToDecimal(data, Take(3), 3, 3);
            }

            /// <summary>
            /// Fixed-width text, its NUL padding dropped.
            /// </summary>
            public string Text(int len)
            {
                return UtilGMP.DefaultEncoding.GetString(data, Take(len), len).TrimEnd('\0');
            }

            public string LengthText()
            {
                return Text(Bcd(1));
            }

            public string RawLengthText()
            {
                return Text(Byte());
            }

            public string Date()
            {
                return Bcd(1).ToString("00") + "." + Bcd(1).ToString("00") + "." + Bcd(1).ToString("00");
            }

            public string Time()
            {
                return Bcd(1).ToString("00") + ":" + Bcd(1).ToString("00") + ":" + Bcd(1).ToString("00");
            }

            public void End()
            {
                if (index != data.Length)
                {
                    throw new InvalidDataException();
                }
            }

            private int Take(int len)
            {
                if (index + len > data.Length)
                {
                    throw new InvalidDataException();
                }
                index += len;
                return index - len;
            }
        }
    }
}
