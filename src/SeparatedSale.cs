/*
 * Builds byte-coded commands for a fiscal cash register and sends each one through a single
 * CoreApi instance, returning whatever SeparatedResponse the core produces. CreateInstance must
 * run first: it stores the CoreApi in a static instance, and GetInstance hands that instance back
 * later. Each public method fills a byte list in the same way. It adds one or two leading command
 * bytes, then the fields in a fixed order: text is padded with NUL characters or cut to a fixed
 * width, or else sent with a length prefix; numbers and amounts go through the UtilGMP BCD
 * converters; optional blocks are introduced by a 0x01 or 0x00 flag byte. The methods that take a
 * List write a count and then one record per element (the payment lists count and send only the
 * amounts they accept), and the single-item methods wrap their argument in a one-element list and
 * call the List version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace IntegrationCore
{
    /// <summary>
    /// Keeps no document state of its own, so the order of calls (start a document, sell, pay, set
    /// footer messages) is followed only by the register that receives the bytes.
    /// </summary>
    public class SeparatedSale
    {
        /// <summary>
        /// Shared by every caller of GetInstance. Each successful CreateInstance call replaces it,
        /// while references taken earlier keep the object they already had.
        /// </summary>
        private static SeparatedSale thisInstance;
        /// <summary>
        /// Every command in this class goes through this object. Only the constructor sets it.
        /// </summary>
        private CoreApi coreApiInstance;

        /// <summary>
        /// Private, so instances come only from CreateInstance, which rejects a null CoreApi before
        /// this runs.
        /// </summary>
        private SeparatedSale(CoreApi apiInstance)
        {
            coreApiInstance = apiInstance;
        }

        /// <summary>
        /// Builds a new instance on every call rather than reusing the stored one, so calling it
        /// twice with different cores switches GetInstance to the second core.
        /// </summary>
        public static SeparatedSale CreateInstance(CoreApi coreApiInstance)
        {
            if (coreApiInstance != null)
            {
                thisInstance = new SeparatedSale(coreApiInstance);
            }
            else
            {
                // Thrown as a plain Exception. When this happens the stored instance is left as it
                // was, either null or the one from an earlier successful call.
                throw new Exception("Core Api Instance not created");
            }

            return thisInstance;
        }

        /// <summary>
        /// Returns null until CreateInstance has succeeded at least once, because the static field
        /// starts out null.
        /// </summary>
        public static SeparatedSale GetInstance()
        {
            return thisInstance;
        }

        //BaslaFis 0,0
        public SeparatedResponse StartReceipt()
        {
            // Carries no fields: the whole request is the two command bytes 0x00 0x00.
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_RECEIPT);

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaFat 0,1
        public SeparatedResponse StartInvoice(String serial, String sequence, String ssnNumber)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_INVOICE);

            // Each text field is fixed at a number of characters: shorter input is padded with NUL
            // characters and longer input is cut. For example, "AB" becomes "AB" followed by four
            // NULs, and "ABCDEFGH" becomes "ABCDEF". A null argument throws on .Length before
            // anything is sent.
            if (serial.Length < 6)
            {
                serial = serial.PadRight(6, '\0');	// Pad right with 0x00 up to 6 chars
            }
            else
            {
                serial = serial.Substring(0, 6);
            }

            // The same rule at 13 characters: a 5-character sequence gets 8 trailing NULs.
            if (sequence.Length < 13)
            {
                sequence = sequence.PadRight(13, '\0');	// Pad right with 0x00 up to 13 chars
            }
            else
            {
                sequence = sequence.Substring(0, 13);
            }

            if (ssnNumber.Length < 11)
            {
                ssnNumber = ssnNumber.PadRight(11, '\0');	// Pad right with 0x00 up to 11 chars
            }
            else
            {
                ssnNumber = ssnNumber.Substring(0, 11);
            }

            // The fields go out in the order serial, sequence, SSN, which makes 6 + 13 + 11 = 30
            // characters after the two command bytes.
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(serial));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(sequence));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(ssnNumber));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaFatFis 0,9
        public SeparatedResponse StartFiscalInvoice(FiscalInvoice fiscalInvoice)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_FISCAL_INVOICE);
            // All ten strings are read from fiscalInvoice up front. If any of them is null, the
            // .Length checks below throw before the request is built.
            string name = fiscalInvoice.Name;
            string surname = fiscalInvoice.Surname;
            string title = fiscalInvoice.Title;
            string taxAdmin = fiscalInvoice.TaxAdmin;
            string ssnNumber = fiscalInvoice.SSNNumber;
            string address1 = fiscalInvoice.Address1;
            string address2 = fiscalInvoice.Address2;
            string address3 = fiscalInvoice.Address3;
            string waybillSerial = fiscalInvoice.WaybillSerial;
            string waybillNo = fiscalInvoice.WaybillNo;

            // Name, surname, title, tax office and the three address lines are each fixed at 20
            // characters, and the SSN/VTN field at 11. For example, a 25-character name keeps its
            // first 20 characters.
            if (name.Length < 20)
            {
                name = name.PadRight(20, '\0');	// at least 20 characters
            }
            else
            {
                name = name.Substring(0, 20);
            }

            if (surname.Length < 20)
            {
                surname = surname.PadRight(20, '\0');
            }
            else
            {
                surname = surname.Substring(0, 20);
            }

            if (title.Length < 20)
            {
                title = title.PadRight(20, '\x0'); // at least 20 bytes
            }
            else
            {
                title = title.Substring(0, 20);
            }

            if (taxAdmin.Length < 20)
            {
                taxAdmin = taxAdmin.PadRight(20, '\x0');
            }
            else
            {
                taxAdmin = taxAdmin.Substring(0, 20);
            }

            if (ssnNumber.Length < 11)
            {
                ssnNumber = ssnNumber.PadRight(11, '\x0');	// at least 11 bytes =  10 digit number SSN/VTN + '\0' char
            }
            else
            {
                ssnNumber = ssnNumber.Substring(0, 11);
            }

            if (address1.Length < 20)
            {
                address1 = address1.PadRight(20, '\x0');
            }
            else
            {
                address1 = address1.Substring(0, 20);
            }

            if (address2.Length < 20)
            {
                address2 = address2.PadRight(20, '\x0');
            }
            else
            {
                address2 = address2.Substring(0, 20);
            }

            if (address3.Length < 20)
            {
                address3 = address3.PadRight(20, '\x0');
            }
            else
            {
                address3 = address3.Substring(0, 20);
            }

            // The order sent differs from the padding order above: the address lines come before
            // the tax office and the SSN is last. The register reads these fields by position, so
            // reordering these calls shifts every field.
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(name));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(surname));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(title));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(address1));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(address2));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(address3));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(taxAdmin));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(ssnNumber));

            // The waybill block is sent only when both the serial and the number are non-empty. If
            // either one is empty, a single 0x00 flag goes out instead and the date fields are
            // never read.
            if (waybillSerial.Length != 0 && waybillNo.Length != 0)
            {
                // This 0x01 flag tells the register that serial, number and date follow.
                data.Add(0x01);
                if (waybillSerial.Length < 6)
                {
                    waybillSerial = waybillSerial.PadRight(6, '\0');
                }
                else
                {
                    waybillSerial = waybillSerial.Substring(0, 6);
                }

                if (waybillNo.Length < 13)
                {
                    waybillNo = waybillNo.PadRight(13, '\0');
                }
                else
                {
                    waybillNo = waybillNo.Substring(0, 13);
                }
                data.AddRange(UtilGMP.DefaultEncoding.GetBytes(waybillSerial));
                data.AddRange(UtilGMP.DefaultEncoding.GetBytes(waybillNo));
                // The waybill date follows the two text fields, converted by DateToBCD with false
                // as its second argument.
                data.AddRange(UtilGMP.DateToBCD(fiscalInvoice.WaybillDate,false));

                // A second flag inside the block: 0x01 followed by the delivery date, or a lone
                // 0x00 when there is no delivery time.
                if (fiscalInvoice.IsWaybillWithDeliverTime)
                {
                    data.Add(0x01);
                    data.AddRange(UtilGMP.DateToBCD(fiscalInvoice.WaybillDeliverDate,false));
                }
                else
                {
                    data.Add(0x00);
                }
            }
            else
            {
                data.Add(0x00);
            }

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BASLAEFAToptanciBilgi2 0,2
        public SeparatedResponse StartElectronicInvoice(String ssnNumber)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_E_INVOI);

            // Same 11-character rule as the other SSN fields. For example, a 10-digit number gets
            // one trailing NUL, and a 12-character value loses its last character.
            if (ssnNumber.Length < 11)
            {
                ssnNumber = ssnNumber.PadRight(11, '\x0');	// 11 bytes =  10 digit number SSN/VTN + '\0' char
            }
            else
            {
                ssnNumber = ssnNumber.Substring(0, 11);
            }
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(ssnNumber));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaEFA 0,3
        public SeparatedResponse StartElectronicArchieve(String ssnNumber)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_E_ARCHI);

            if (ssnNumber.Length < 11)
            {
                ssnNumber = ssnNumber.PadRight(11, '\0');	// at least 11 bytes =  10 digit number SSN/VTN + '\0' char
            }
            else
            {
                ssnNumber = ssnNumber.Substring(0, 11);
            }

            // The request is the two command bytes plus exactly 11 characters.
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(ssnNumber));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaGTB 0,4
        public SeparatedResponse StartFoodCheck(String ssnNumber)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_FOODCHK);

            if (ssnNumber.Length < 11)
            {
                ssnNumber = ssnNumber.PadRight(11, '\0');	// at least 11 bytes =  10 digit number SSN/VTN + '\0' char
            }
            else
            {
                ssnNumber = ssnNumber.Substring(0, 11);
            }
            // Same layout as the two SSN-only commands above; only the second command byte, 0x04,
            // differs.
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(ssnNumber));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaOde 0,5
        public SeparatedResponse StartAdvance(String name, String surname, String title, String ssnNumber, decimal amount)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_ADVANCE);

            // Name, surname and title are each fixed at 20 characters and the SSN at 11, in the
            // same way as in the other start commands.
            if (name.Length < 20)
            {
                name = name.PadRight(20, '\0');	// Pad right with 0x00 up to 20 chars
            }
            else
            {
                name = name.Substring(0, 20);
            }

            if (surname.Length < 20)
            {
                surname = surname.PadRight(20, '\0'); // Pad right with 0x00 up to 20 chars
            }
            else
            {
                surname = surname.Substring(0, 20);
            }

            if (title.Length < 20)
            {
                title = title.PadRight(20, '\0'); // Pad right with 0x00 up to 20 chars
            }
            else
            {
                title = title.Substring(0, 20);
            }

            if (ssnNumber.Length < 11)
            {
                ssnNumber = ssnNumber.PadRight(11, '\0');	// at least 11 bytes =  10 digit number SSN/VTN + '\0' char
            }
            else
            {
                ssnNumber = ssnNumber.Substring(0, 11);
            }

            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(name));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(surname));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(title));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(ssnNumber));
            // The advance amount follows the text fields and is converted with the arguments 2 and
            // 6, the same as every money field in this class.
            data.AddRange(UtilGMP.ConvertDecimalToBCD(amount, 2, 6));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaRusum 0,6
        public SeparatedResponse StartService(decimal transferAmount, String serialNr, String firmName)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_TP_BILL);

            // The amount comes first, followed by two length-prefixed strings rather than
            // fixed-width ones.
            data.AddRange(UtilGMP.ConvertDecimalToBCD(transferAmount, 2, 6));
            // The prefix is the raw character count cast to byte, unlike the BCD length prefixes
            // in the sale commands. In the default unchecked context, a 300-character value is
            // announced as 44.
            data.Add((byte)serialNr.Length);
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(serialNr));
            // The firm name is written in the same way as the serial: a single length byte, then
            // its encoded bytes.
            data.Add((byte)firmName.Length);
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(firmName));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaIade 0,7
        public SeparatedResponse StartReturnTicket(String rezervationCode)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_RETURN_TICKET);

            // The reservation code is the only field: a raw byte length followed by the encoded
            // text.
            data.Add((byte)rezervationCode.Length);
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(rezervationCode));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaGider 0,8
        public SeparatedResponse StartExpenseBill()
        {
            //not yet put into effect
            SeparatedResponse response = new SeparatedResponse();
            // Returns an error response without contacting the core at all, so this overload never
            // reaches the register. The overload that takes an ExpenseBill sends the same command
            // bytes with data.
            response.SetResponseError(FcrError.InvalidSeparatedParameter);
            return response;
        }
        //SahisFisiAc 0,10
        public SeparatedResponse StartSelfEmploymentReceipt(SelfEmploymentReceipt serReceipt)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            // Uses command bytes 0x00 0x0a. The padding and field layout match StartFiscalInvoice
            // up to the SSN.
            data.Add((byte)StartDocType.STRT_DOC_SELF_EMPLOYMENT_RECEIPT);
            string name = serReceipt.Name;
            string surname = serReceipt.Surname;
            string title = serReceipt.Title;
            string taxAdmin = serReceipt.TaxAdmin;
            string vatSSN = serReceipt.VatSSN;
            string address1 = serReceipt.Address1;
            string address2 = serReceipt.Address2;
            string address3 = serReceipt.Address3;


            // Each of these fields is fixed at 20 characters, except vatSSN, which is fixed at 11.
            if (name.Length < 20)
            {
                name = name.PadRight(20, '\0');	// at least 20 characters
            }
            else
            {
                name = name.Substring(0, 20);
            }

            if (surname.Length < 20)
            {
                surname = surname.PadRight(20, '\0');
            }
            else
            {
                surname = surname.Substring(0, 20);
            }

            if (title.Length < 20)
            {
                title = title.PadRight(20, '\x0'); // at least 20 bytes
            }
            else
            {
                title = title.Substring(0, 20);
            }

            if (taxAdmin.Length < 20)
            {
                taxAdmin = taxAdmin.PadRight(20, '\x0');
            }
            else
            {
                taxAdmin = taxAdmin.Substring(0, 20);
            }

            if (vatSSN.Length < 11)
            {
                vatSSN = vatSSN.PadRight(11, '\x0');	// at least 11 bytes =  10 digit number SSN/VTN + '\0' char
            }
            else
            {
                vatSSN = vatSSN.Substring(0, 11);
            }

            if (address1.Length < 20)
            {
                address1 = address1.PadRight(20, '\x0');
            }
            else
            {
                address1 = address1.Substring(0, 20);
            }

            if (address2.Length < 20)
            {
                address2 = address2.PadRight(20, '\x0');
            }
            else
            {
                address2 = address2.Substring(0, 20);
            }

            if (address3.Length < 20)
            {
                address3 = address3.PadRight(20, '\x0');
            }
            else
            {
                address3 = address3.Substring(0, 20);
            }

            // Same wire order as the fiscal invoice: name, surname, title, the three address
            // lines, tax office, then VAT/SSN.
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(name));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(surname));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(title));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(address1));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(address2));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(address3));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(taxAdmin));
            // Nothing follows the VAT/SSN field; there is no optional block and no flag byte.
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(vatSSN));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaGiderFis 0,8
        public SeparatedResponse StartExpenseBill(ExpenseBill expenseBill)
        {
            List<byte> data = new List<byte>();
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_EXPENSE_BILL);
            string name = expenseBill.Name;
            string surname = expenseBill.Surname;
            string title = expenseBill.Title;
            string address1 = expenseBill.Address1;
            string address2 = expenseBill.Address2;
            string address3 = expenseBill.Address3;
            string relatedDocSerial = expenseBill.RelatedDocSerial;
            string relatedDocNo = expenseBill.RelatedDocNo;
            // Reading BankOpts here means a null BankOpts throws even for an expense bill without
            // a bank operation.
            string refNo = expenseBill.BankOpts.ReferenceNr;

            // Unlike the text fields, the reference number is padded on the left with the digit
            // character '0' rather than NUL. For example, "345" becomes "000000000345", while a
            // 15-character value keeps its first 12 characters.
            if (refNo.Length < 12)
            {
                refNo = refNo.PadLeft(12, '0');
            }
            else
            {
                refNo = refNo.Substring(0, 12);
            }
            // The name, surname, title and address lines are each fixed at 20 characters. This
            // command has no tax office or SSN fields.
            if (name.Length < 20)
            {
                name = name.PadRight(20, '\0');	// at least 20 characters
            }
            else
            {
                name = name.Substring(0, 20);
            }

            if (surname.Length < 20)
            {
                surname = surname.PadRight(20, '\0');
            }
            else
            {
                surname = surname.Substring(0, 20);
            }

            if (title.Length < 20)
            {
                title = title.PadRight(20, '\x0'); // at least 20 bytes
            }
            else
            {
                title = title.Substring(0, 20);
            }

            if (address1.Length < 20)
            {
                address1 = address1.PadRight(20, '\x0');
            }
            else
            {
                address1 = address1.Substring(0, 20);
            }

            if (address2.Length < 20)
            {
                address2 = address2.PadRight(20, '\x0');
            }
            else
            {
                address2 = address2.Substring(0, 20);
            }

            if (address3.Length < 20)
            {
                address3 = address3.PadRight(20, '\x0');
            }
            else
            {
                address3 = address3.Substring(0, 20);
            }

            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(name));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(surname));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(title));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(address1));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(address2));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(address3));

            // The related-document block follows the same rule as the waybill block: it is sent
            // only when both the serial and the number are non-empty, and otherwise a single 0x00
            // flag is sent.
            if (relatedDocSerial.Length != 0 && relatedDocNo.Length != 0)
            {
                data.Add(0x01);
                if (relatedDocSerial.Length < 6)
                {
                    relatedDocSerial = relatedDocSerial.PadRight(6, '\0');
                }
                else
                {
                    relatedDocSerial = relatedDocSerial.Substring(0, 6);
                }

                if (relatedDocNo.Length < 13)
                {
                    relatedDocNo = relatedDocNo.PadRight(13, '\0');
                }
                else
                {
                    relatedDocNo = relatedDocNo.Substring(0, 13);
                }
                data.AddRange(UtilGMP.DefaultEncoding.GetBytes(relatedDocSerial));
                data.AddRange(UtilGMP.DefaultEncoding.GetBytes(relatedDocNo));
                // After the serial (6) and the number (13) comes the document date, converted by
                // DateToBCD with false. There is no delivery-time flag here.
                data.AddRange(UtilGMP.DateToBCD(expenseBill.RelatedDocDate,false));

            }
            else
            {
                data.Add(0x00);
            }

            // The bank block is sent only when OperationType is not zero. It holds the batch
            // number and STAN, each as 3-byte BCD, then the 12-character reference number.
            if (expenseBill.BankOpts.OperationType != 0)
            {
                data.Add(0x01);
                data.AddRange(UtilGMP.ConvertIntToBCD(expenseBill.BankOpts.BatchNo, 3));
                data.AddRange(UtilGMP.ConvertIntToBCD(expenseBill.BankOpts.StanNo, 3));
                data.AddRange(UtilGMP.DefaultEncoding.GetBytes(refNo));

            }
            else
            {
                // A zero operation type sends only this flag, so the padded refNo computed above
                // is not used in that case.
                data.Add(0x00);
            }

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //eTicket 0,11
        public SeparatedResponse StartETicket(ETicket eTicket)
        {
            // All six text fields are read before the command bytes are added. A null one throws
            // at its .Length check.
            List<byte> data = new List<byte>();
            string filmName = eTicket.FilmName;
            string province = eTicket.Province;
            string borough = eTicket.Borough;
            string ettn = eTicket.Ettn;
            string cinemaName = eTicket.CinemaName;
            string SaloonName = eTicket.SaloonName;
            data.Add(0x00);
            data.Add((byte)StartDocType.STRT_DOC_E_TICKET);

            // Film name, province, borough and ETTN are each fixed at 20 characters before they
            // are appended.
            if (filmName.Length < 20)
            {
                filmName = filmName.PadRight(20, '\0');	// Pad right with 0x00 up to 20 chars
            }
            else
            {
                filmName = filmName.Substring(0, 20);
            }

            if (province.Length < 20)
            {
                province = province.PadRight(20, '\0');
            }
            else
            {
                province = province.Substring(0, 20);
            }

            if (borough.Length < 20)
            {
                borough = borough.PadRight(20, '\0');
            }
            else
            {
                borough = borough.Substring(0, 20);
            }

            if (ettn.Length < 20)
            {
                ettn = ettn.PadRight(20, '\0');
            }
            else
            {
                ettn = ettn.Substring(0, 20);
            }

            // The session date and time come before all the text fields. DateToBCD receives false
            // and TimeToBCD receives true as their second arguments.
            data.AddRange(UtilGMP.DateToBCD(eTicket.SessionDate,false));
            data.AddRange(UtilGMP.TimeToBCD(eTicket.SessionTime,true));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(filmName));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(province));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(borough));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(ettn));

            // Cinema and saloon names are padded only after the first four texts have been
            // appended. Their wire position is after the ETTN, which is why these steps come
            // later.
            if (cinemaName.Length < 20)
            {
                cinemaName = cinemaName.PadRight(20, '\0');
            }
            else
            {
                cinemaName = cinemaName.Substring(0, 20);
            }

            if (SaloonName.Length < 20)
            {
                SaloonName = SaloonName.PadRight(20, '\0');
            }
            else
            {
                SaloonName = SaloonName.Substring(0, 20);
            }

            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(cinemaName));
            data.AddRange(UtilGMP.DefaultEncoding.GetBytes(SaloonName));
            // The seat number goes out as 3-byte BCD, and the film origin as a single byte from
            // its value cast to byte.
            data.AddRange(UtilGMP.ConvertIntToBCD(eTicket.SeatNo, 3));
            data.Add((byte)eTicket.FilmOrigin);

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }//BaslaSat 1,0
        //BaslaSatisOzel 1,1
        public SeparatedResponse SaleProducts(List<TransactionItem> items)
        {
            // Sends the items as one request with command byte 0x01, then a one-byte BCD count,
            // then one record per item.
            List<byte> data = new List<byte>();
            byte header = (byte)CmdSeparatedSale.TRNS_ITEM_PLUSALE;
            data.Add(header);
            int i;
            int count = items.Count;
            // The count goes out as one BCD byte. For example, three items produce the BCD form of
            // 3.
            data.AddRange(UtilGMP.ConvertIntToBCD(count, 1));
            for (i = 0; i < count; i++)
            {
                TransactionItem item = items[i];
                // Only NewPluSale items describe the product inline. Every other item type is sent
                // as a reference to a stored PLU number.
                if (item.ItemType == SaleItemType.NewPluSale)
                {
                    bool hasBarcode = item.ProductBarcode.Length > 0;
                    byte operationType = 0;
                    // The operation byte encodes both flags: weighable with barcode is 0xFC,
                    // weighable without barcode 0xFA, not weighable with barcode 0xFD, and not
                    // weighable without barcode 0xFB.
                    if (item.IsWeighable)
                    {
                        operationType = hasBarcode ? (byte)0xFC : (byte)0xFA;
                    }
                    else
                    {
                        operationType = hasBarcode ? (byte)0xFD : (byte)0xFB;
                    }

                    data.Add(operationType);
                    string name = item.ProductName;
                    // The name is sent with its character count as a one-byte BCD prefix, followed
                    // by the section id as one BCD byte.
                    data.AddRange(UtilGMP.ConvertIntToBCD(name.Length, 1));
                    data.AddRange(UtilGMP.DefaultEncoding.GetBytes(name));
                    data.AddRange(UtilGMP.ConvertIntToBCD(item.SectionId, 1));

                    // The barcode and its one-byte BCD length are sent only when the barcode is
                    // non-empty. The operation byte above already tells the register whether to
                    // expect them.
                    if (item.ProductBarcode.Length > 0)
                    {
                        String barcode = item.ProductBarcode;
                        data.AddRange(UtilGMP.ConvertIntToBCD(barcode.Length, 1));
                        data.AddRange(UtilGMP.DefaultEncoding.GetBytes(barcode));
                    }
                }
                else
                {
                    // A 0x00 operation byte marks a stored-PLU sale, and the PLU number follows as
                    // 3-byte BCD.
                    data.Add(0x00);
                    data.AddRange(UtilGMP.ConvertIntToBCD(item.PluNo, 3));
                }

                // Every record ends with the quantity, converted with 3 and 3, and the unit price,
                // converted with 2 and 6, whichever branch produced the front of the record.
                data.AddRange(UtilGMP.ConvertDecimalToBCD(item.Quantity, 3, 3));
                data.AddRange(UtilGMP.ConvertDecimalToBCD(item.UnitPrice, 2, 6));
            }

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaSatisOzel 1,2
        public SeparatedResponse SaleSections(List<TransactionItem> items)
        {
            // Command byte 0x02 and a one-byte BCD count, then for each item only its section id,
            // quantity and unit price.
            List<byte> data = new List<byte>();
            byte header = (byte)CmdSeparatedSale.TRNS_ITEM_SECSALE;
            data.Add(header);
            int i;
            int count = items.Count;
            data.AddRange(UtilGMP.ConvertIntToBCD(count, 1));
            for (i = 0; i < count; i++)
            {
                TransactionItem item = items[i];
                data.AddRange(UtilGMP.ConvertIntToBCD(item.SectionId, 1));

                data.AddRange(UtilGMP.ConvertDecimalToBCD(item.Quantity, 3, 3));
                data.AddRange(UtilGMP.ConvertDecimalToBCD(item.UnitPrice, 2, 6));
            }

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BaslaSatis tek plu 0,1 
        public SeparatedResponse SaleProduct(TransactionItem trnsItem)
        {
            // Wraps the single item so it follows exactly the same encoding path as a list with
            // one element.
            List<TransactionItem> items = new List<TransactionItem>();
            items.Add(trnsItem);
            return SaleProducts(items);
        }
        //BaslaSatis tek plu 0,2?
        public SeparatedResponse SaleSection(TransactionItem trnsItem)
        {
            // A single section sale goes out as a 0x02 request whose count is 1.
            List<TransactionItem> items = new List<TransactionItem>();
            items.Add(trnsItem);
            return SaleSections(items);
        }
        //OdemeNakit 1.10
        public SeparatedResponse PayCashes(List<decimal> amounts)
        {
            List<byte> data = new List<byte>();
            // Command byte 0x0a, a one-byte BCD count, then the cash amounts, each converted with
            // 2 and 6.
            byte header = (byte)CmdSeparatedSale.TRNS_ITEM_PAYCASH;
            data.Add(header);
            int i;
            int count = amounts.Count;
            data.AddRange(UtilGMP.ConvertIntToBCD(amounts.Count(a => a > 0), 1));
            for (i = 0; i < count; i++)
            {
                if (amounts[i] > 0)
                {
                    data.AddRange(UtilGMP.ConvertDecimalToBCD(amounts[i], 2, 6));
                }
            }

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        public SeparatedResponse PayByCash(decimal amount)
        {
            // A single cash payment is sent as a one-element list through PayCashes.
            List<decimal> amounts = new List<decimal>();
            amounts.Add(amount);
            return PayCashes(amounts);
        }
        //OdemeAraToplam 1,08
        public SeparatedResponse ApplyAdjustment(bool isSubtotal, bool isAmount, bool isSurcharge, decimal userValue)
        {
            List<byte> data = new List<byte>();
            // The first byte selects the command: 0x04 for a surcharge and 0x03 for a discount.
            // The subtotal and amount flags follow as 0x01 or 0x00.
            data.Add(isSurcharge ? (byte)CmdSeparatedSale.TRNS_ITEM_SURCHARGE : (byte)CmdSeparatedSale.TRNS_ITEM_DISCOUNT);

            data.Add(isSubtotal ? (byte)0x01 : (byte)0x00);
            data.Add(isAmount ? (byte)0x01 : (byte)0x00);
            // For example, a discount on the subtotal given as an amount sends 0x03 0x01 0x01,
            // then the value converted with 2 and 6.
            data.AddRange(UtilGMP.ConvertDecimalToBCD(userValue, 2, 6));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //OdemeKredi 1,11
        public SeparatedResponse PayByCredits(List<BankPayment> payments, bool promtOnRetailApp)
        {
            // Each card record holds the acquirer id (2-byte BCD), operation type (1), installment
            // (1), points to use, currency code (2) and amount, in that order.
            List<byte> data = new List<byte>();
            byte header = (byte)CmdSeparatedSale.TRNS_ITEM_PAYCRD;
            data.Add(header);
            int i;
            int count = payments.Count;

            data.AddRange(UtilGMP.ConvertIntToBCD(payments.Count(p => p.Amount >= 0), 1));
            for(i = 0; i < count; i++)
            {
                if (payments[i].Amount >= 0)
                {
                    data.AddRange(UtilGMP.ConvertIntToBCD(payments[i].AcquirerId, 2));
                    data.AddRange(UtilGMP.ConvertIntToBCD(payments[i].OperationType, 1));
                    data.AddRange(UtilGMP.ConvertIntToBCD(payments[i].Installment, 1));
                    data.AddRange(UtilGMP.ConvertDecimalToBCD(payments[i].PointsToUse, 2, 6));
                    data.AddRange(UtilGMP.ConvertIntToBCD(payments[i].CurrencyCode, 2));
                    data.AddRange(UtilGMP.ConvertDecimalToBCD(payments[i].Amount, 2, 6));
                }
            }

            // The prompt flag is a single trailing byte after all the records, sent once per
            // request and not once per payment.
            data.Add(promtOnRetailApp?((byte)0x01):((byte)0x00));

            // The only method here that calls SendSeparatedRequest, with true as its second
            // argument, instead of SeparatedRequest.
            SeparatedResponse response = coreApiInstance.SendSeparatedRequest(data.ToArray(), true);
            return response;
        }
        public SeparatedResponse PayByCredit(BankPayment bankPay, bool promtOnRetailApp)
        {
            // One card payment becomes a one-element list, with the same prompt flag passed
            // through.
            List<BankPayment> existPayments = new List<BankPayment>();
            existPayments.Add(bankPay);
            return PayByCredits(existPayments, promtOnRetailApp);
        }
        //OdemeDoviz 1,12
        public SeparatedResponse PayByExchnages(List<ExchangePayment> payments)
        {
            // Command byte 0x0c and a one-byte BCD count, then for each payment a one-byte BCD
            // currency id and the amount converted with 2 and 6.
            List<byte> data = new List<byte>();
            byte header = (byte)CmdSeparatedSale.TRNS_ITEM_PAYEXC;
            data.Add(header);
            int i;
            int count = payments.Count;

            data.AddRange(UtilGMP.ConvertIntToBCD(payments.Count(p => p.Amount >= 0), 1));
            for (i = 0; i < count; i++)
            {
                if (payments[i].Amount >= 0)
                {
                    data.AddRange(UtilGMP.ConvertIntToBCD(payments[i].CurrencyId, 1));

                    data.AddRange(UtilGMP.ConvertDecimalToBCD(payments[i].Amount, 2, 6));
                }
            }

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        public SeparatedResponse PayByExchnage(ExchangePayment excPayment)
        {
            // A single currency payment is wrapped in a list and sent through PayByExchnages.
            List<ExchangePayment> excPayments = new List<ExchangePayment>();
            excPayments.Add(excPayment);
            return PayByExchnages(excPayments);
        }
        //OdemeDigerOdeme 1,13
        public SeparatedResponse PayByOtherPayments(List<OtherPayment> payments)
        {
            // Command byte 0x0d, with the same record layout as currency payments: a one-byte BCD
            // id followed by the amount.
            List<byte> data = new List<byte>();
            byte header = (byte)CmdSeparatedSale.TRNS_ITEM_PAYOTH;
            data.Add(header);
            int i;
            int count = payments.Count;

            data.AddRange(UtilGMP.ConvertIntToBCD(payments.Count(p => p.Amount >= 0), 1));
            for (i = 0; i < count; i++)
            {
                if (payments[i].Amount >= 0)
                {
                    data.AddRange(UtilGMP.ConvertIntToBCD(payments[i].Id, 1));

                    data.AddRange(UtilGMP.ConvertDecimalToBCD(payments[i].Amount, 2, 6));
                }
            }

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        public SeparatedResponse PayByOtherPayment(OtherPayment otherPayment)
        {
            // A single other-type payment is wrapped in a list and sent through
            // PayByOtherPayments.
            List<OtherPayment> otherPayments = new List<OtherPayment>();
            otherPayments.Add(otherPayment);
            return PayByOtherPayments(otherPayments);
        }
        //FisAlt1Yaz 2,1
        public SeparatedResponse SetMessages(List<String> messages, bool printAfterPayment)
        {
            // Command byte 0x21, the print-after-payment flag, and a one-byte BCD message count,
            // in that order.
            List<byte> data = new List<byte>();
            byte header = (byte)CmdSeparatedSale.TRNS_ITEM_LINE;
            data.Add(header);
            data.Add(printAfterPayment ? (byte)0x01 : (byte)0x00);
            data.AddRange(UtilGMP.ConvertIntToBCD(messages.Count, 1));

            int i;
            for (i = 0; i < messages.Count; i++)
            {
                // Each message is prefixed with its character count as one BCD byte and is not
                // padded or cut. For example, "THANKS" is sent as the BCD form of 6 followed by
                // six bytes of text.
                data.AddRange(UtilGMP.ConvertIntToBCD(messages[i].Length, 1));
                data.AddRange(UtilGMP.DefaultEncoding.GetBytes(messages[i]));
            }

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //FisAraToplam 0,7
        public SeparatedResponse GetSummary()
        {
            // The whole request is the single byte 0x07.
            List<byte> data = new List<byte>();
            byte header = (byte)CmdSeparatedSale.TRNS_ITEM_SUBTOTAL;

            data.Add(header);
            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //IptalSatir 0,5
        public SeparatedResponse VoidItem(ItemCancel itemCancel)
        {
            List<byte> data = new List<byte>();
            // Command byte 0x05, followed by a type byte: 0x02 for a section line, and 0x01 for
            // both stored-PLU and new-PLU lines.
            data.Add((byte)CmdSeparatedSale.TRNS_ITEM_VOIDSALE);
            switch (itemCancel.ItemType)
            {
                case SaleItemType.SectionSale:
                    data.Add((byte)CmdSeparatedSale.TRNS_ITEM_SECSALE);
                    break;
                case SaleItemType.SaleByPluNo:
                    data.Add((byte)CmdSeparatedSale.TRNS_ITEM_PLUSALE);
                    break;
                case SaleItemType.NewPluSale:
                    data.Add((byte)CmdSeparatedSale.TRNS_ITEM_PLUSALE);
                    break;
            }
            // The id goes out as 3-byte BCD for every line type, including section lines.
            data.AddRange(UtilGMP.ConvertIntToBCD(itemCancel.Id, 3));
            // Only a new-PLU line repeats its name. The length prefix is taken from the name
            // before AdjustText runs.
            if (SaleItemType.NewPluSale == itemCancel.ItemType)
            {
                String name = itemCancel.Name;
                data.AddRange(UtilGMP.ConvertIntToBCD(name.Length, 1));
                name = UtilGMP.AdjustText(name, name.Length);
                data.AddRange(UtilGMP.DefaultEncoding.GetBytes(name));
            }
            // The quantity to void closes the request, converted with 3 and 3 just like sale
            // quantities.
            data.AddRange(UtilGMP.ConvertDecimalToBCD(itemCancel.Quantity, 3, 3));

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //SonAction 0,6
        public SeparatedResponse TryCorrection()
        {
            // The whole request is the single byte 0x06.
            List<byte> data = new List<byte>();
            byte header = (byte)CmdSeparatedSale.TRNS_ITEM_CORRECTION;
            data.Add(header);
            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //BelgeIptal 0,7
        public SeparatedResponse VoidDocument()
        {
            List<byte> data = new List<byte>();
            // Uses command byte 0x05, the same first byte as VoidItem, followed by 0x07 and no
            // other fields.
            data.Add((byte)CmdSeparatedSale.TRNS_ITEM_VOIDSALE);
            data.Add(0x07);

            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;
        }
        //OTPMusteriSiparisSifre 22,13
        public SeparatedResponse GetToken()
        {
            // The whole request is the single byte 0x22.
            List<byte> data = new List<byte>();
            data.Add((byte)CmdSeparatedSale.TRNS_ITEM_TOKEN);
            SeparatedResponse response = coreApiInstance.SeparatedRequest(data.ToArray());
            return response;

        }
    }
}
