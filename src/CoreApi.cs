/*
 * Carries SeparatedSale's requests to the fiscal cash register over TCP and brings back its
 * answer. Each request is one connection: the request goes out as a frame (2-byte length, high
 * byte first, then the body), and frames are read until the answer, handing printed lines and
 * prompts to the caller's handlers on the way. A transport failure comes back as a
 * SeparatedResponse carrying its FcrError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace IntegrationCore
{
    public class CoreApi
    {
        private const byte FrameAnswer = 0x01;
        private const byte FramePrompt = 0x02;
        private const byte FrameLines = 0x03;
        private const int ReceiveTimeout = 10000;
        /// <summary>
        /// A bank operation waits for the customer at the card reader.
        /// </summary>
        private const int BankReceiveTimeout = 120000;

        private string address;
        private int port;

        /// <summary>
        /// Gets each frame sent or received, as hex.
        /// </summary>
        public DebugEventHandler DebugHandler { get; set; }
        /// <summary>
        /// Gets the lines the register printed.
        /// </summary>
        public TlvEventHandler TlvHandler { get; set; }
        /// <summary>
        /// Answers the register's prompts; without it an empty answer goes back.
        /// </summary>
        public PromtEventHandler PromtHandler { get; set; }

        public CoreApi(string address, int port)
        {
            this.address = address;
            this.port = port;
        }

        public SeparatedResponse SeparatedRequest(byte[] data)
        {
            return SendSeparatedRequest(data, false);
        }

        public SeparatedResponse SendSeparatedRequest(byte[] data, bool isBankOperation)
        {
            SeparatedResponse response = new SeparatedResponse();
            using (TcpClient client = new TcpClient())
            {
                try
                {
                    client.Connect(address, port);
                }
                catch (SocketException)
                {
                    response.SetResponseError(FcrError.OpenSocketFail);
                    return response;
                }

                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = isBankOperation ? BankReceiveTimeout : ReceiveTimeout;
                try
                {
                    WriteFrame(stream, data);
                    while (true)
                    {
                        byte[] body = ReadFrame(stream);
                        if (body == null)
                        {
                            response.SetResponseError(FcrError.CommError);
                            return response;
                        }
                        if (body[0] == FrameAnswer)
                        {
                            return new SeparatedResponse(body);
                        }
                        else if (body[0] == FramePrompt)
                        {
                            AnswerPrompt(stream, body);
                        }
                        else if (body[0] == FrameLines)
                        {
                            HandLines(body);
                        }
                        else
                        {
                            response.SetResponseError(FcrError.UnexpectedMessageId);
                            return response;
                        }
                    }
                }
                catch (IOException e)
                {
                    SocketException socketError = e.InnerException as SocketException;
                    bool timedOut = socketError != null && socketError.SocketErrorCode == SocketError.TimedOut;
                    response.SetResponseError(timedOut ? FcrError.CommReceiveTimeout : FcrError.CommError);
                    return response;
                }
            }
        }

        /// <summary>
        /// A prompt frame: the RequestPromtType as one byte, then the text with a 1-byte BCD
        /// length. The answer goes back as a 1-byte BCD length and the text.
        /// </summary>
        private void AnswerPrompt(NetworkStream stream, byte[] body)
        {
            int index = 2;
            RequestPrompt request = new RequestPrompt();
            request.Type = (RequestPromtType)body[1];
            int length = ParseAndMove.ConvertBcdToInt(body, index, 1, out index);
            request.Text = ParseAndMove.GetString(body, index, length, out index);

            string answer = "";
            if (PromtHandler != null)
            {
                answer = PromtHandler(request).Text;
            }
            List<byte> data = new List<byte>();
            data.AddRange(UtilGMP.ConvertIntToBCD(answer.Length, 1));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(answer));
            WriteFrame(stream, data.ToArray());
        }

        /// <summary>
        /// A printed-lines frame: a 1-byte BCD count, then each line with a 1-byte BCD length.
        /// </summary>
        private void HandLines(byte[] body)
        {
            int index = 1;
            int count = ParseAndMove.ConvertBcdToInt(body, index, 1, out index);
            List<string> lines = new List<string>();
            for (int i = 0; i < count; i++)
            {
                int length = ParseAndMove.ConvertBcdToInt(body, index, 1, out index);
                lines.Add(ParseAndMove.GetString(body, index, length, out index));
            }
            if (TlvHandler != null)
            {
                TlvHandler(lines);
            }
        }

        private void WriteFrame(NetworkStream stream, byte[] body)
        {
            byte[] frame = new byte[body.Length + 2];
            frame[0] = (byte)(body.Length >> 8);
            frame[1] = (byte)body.Length;
            Array.Copy(body, 0, frame, 2, body.Length);
            Debug("SEND", frame);
            stream.Write(frame, 0, frame.Length);
        }

        /// <summary>
        /// Returns null when the register closes the connection inside a frame.
        /// </summary>
        private byte[] ReadFrame(NetworkStream stream)
        {
            byte[] header = new byte[2];
            if (!ReadExact(stream, header))
            {
                return null;
            }
            byte[] body = new byte[(header[0] << 8) | header[1]];
            if (body.Length == 0 || !ReadExact(stream, body))
            {
                return null;
            }
            byte[] frame = new byte[body.Length + 2];
            header.CopyTo(frame, 0);
            body.CopyTo(frame, 2);
            Debug("RECV", frame);
            return body;
        }

        private static bool ReadExact(NetworkStream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = stream.Read(buffer, read, buffer.Length - read);
                if (count == 0)
                {
                    return false;
                }
                read += count;
            }
            return true;
        }

        private void Debug(string direction, byte[] frame)
        {
            if (DebugHandler != null)
            {
                DebugHandler(direction + " " + BitConverter.ToString(frame));
            }
        }
    }
}
