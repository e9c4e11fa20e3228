/*
 * One test for each job of shared/JOBS.md: each runs SeparatedSale through CoreApi against the
 * stand-in register, started in process on a free loopback port, and checks what the register
 * computed or printed from the test's own input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FiscalRegister;
using IntegrationCore;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IntegrationCore.Tests
{
    /// <summary>
    /// Each test gets its own stand-in register and a SeparatedSale joined to it as a caller
    /// joins them, with the printed lines gathered.
    /// </summary>
    public abstract class RegisterTest : IDisposable
    {
        /// <summary>
        /// Passing 0 and reading Port back afterwards lets every test use whatever loopback port
        /// its own register was given, so tests never contend for a fixed port.
        /// </summary>
        protected StandInRegister register = new StandInRegister(0);
        protected CoreApi core;
        protected SeparatedSale sale;
        /// <summary>
        /// Collects every line the register prints during the test, across all calls; tests clear
        /// it when a check must see only later output.
        /// </summary>
        protected List<string> printed = new List<string>();

        protected RegisterTest()
        {
            core = new CoreApi("127.0.0.1", register.Port);
            // Lines are appended rather than replaced, so AssertPrinted can pass on a line printed
            // by an earlier call in the same test.
            core.TlvHandler = delegate (List<string> lines) { printed.AddRange(lines); };
            // A new instance is created in each test's constructor, and the Connect test shows
            // GetInstance returns this same object. That makes the instance shared state across
            // tests, which is why the assembly runs tests one at a time.
            sale = SeparatedSale.CreateInstance(core);
        }

        /// <summary>
        /// xUnit builds a fresh test object per test and calls Dispose after it, so each register
        /// lives for exactly one test.
        /// </summary>
        public void Dispose()
        {
            register.Dispose();
        }

        /// <summary>
        /// First requires a None error code, then checks that each given line appears exactly
        /// somewhere in everything printed so far, in any order. Extra printed lines do not fail
        /// the check.
        /// </summary>
        protected void AssertPrinted(SeparatedResponse response, params string[] lines)
        {
            Assert.Equal(FcrError.None, response.ErrorCode);
            foreach (string line in lines)
            {
                Assert.Contains(line, printed);
            }
        }

        /// <summary>
        /// PluNo and SectionId get the same id, so one helper builds both PLU lines and section
        /// lines.
        /// </summary>
        protected static TransactionItem Item(SaleItemType type, int id, decimal quantity, decimal price)
        {
            TransactionItem item = new TransactionItem();
            item.ItemType = type;
            item.PluNo = id;
            item.SectionId = id;
            item.Quantity = quantity;
            item.UnitPrice = price;
            return item;
        }
    }

    public class JobTests : RegisterTest
    {
        [Fact]
        public void Connect_GivesTheInstanceThatReachesTheRegister()
        {
            // Assert.Same shows GetInstance hands back the object CreateInstance built in the
            // constructor, not a new one.
            Assert.Same(sale, SeparatedSale.GetInstance());
            AssertPrinted(SeparatedSale.GetInstance().StartReceipt(), "RECEIPT");
        }

        [Fact]
        public void StartReceipt_OpensAReceipt()
        {
            AssertPrinted(sale.StartReceipt(), "RECEIPT");
            // Only one document may be open at a time: a second StartReceipt on the open receipt
            // answers SaleAlreadyStarted.
            Assert.Equal(FcrError.SaleAlreadyStarted, sale.StartReceipt().ErrorCode);
        }

        [Fact]
        public void StartInvoice_PrintsItsFields()
        {
            AssertPrinted(sale.StartInvoice("AB", "12345", "1234567890"), "INVOICE", "SERIAL: AB", "SEQUENCE: 12345", "SSN/VTN: 1234567890");
        }

        [Fact]
        public void StartFiscalInvoice_PrintsCustomerAndWaybillWhenGiven()
        {
            FiscalInvoice invoice = new FiscalInvoice();
            invoice.Name = "AYSE";
            invoice.Address3 = "ANKARA";
            invoice.TaxAdmin = "CANKAYA";
            invoice.SSNNumber = "9876543210";
            invoice.WaybillSerial = "WB";
            invoice.WaybillNo = "778";
            invoice.WaybillDate = new DateTime(2026, 3, 5);
            invoice.IsWaybillWithDeliverTime = true;
            invoice.WaybillDeliverDate = new DateTime(2026, 3, 7);
            AssertPrinted(sale.StartFiscalInvoice(invoice), "NAME: AYSE", "ADDRESS: ANKARA", "TAX OFFICE: CANKAYA",
                "SSN/VTN: 9876543210", "WAYBILL SERIAL: WB", "WAYBILL NO: 778", "WAYBILL DATE: 05.03.26", "DELIVERY DATE: 07.03.26");

            // The first invoice must be voided so the second StartFiscalInvoice can open. The
            // printed lines are cleared so the waybill check below sees only the second invoice's
            // output.
            sale.VoidDocument();
            printed.Clear();
            // With WaybillNo empty, no WAYBILL line prints at all, even though the waybill serial
            // and dates are still set.
            invoice.WaybillNo = "";
            AssertPrinted(sale.StartFiscalInvoice(invoice), "NAME: AYSE");
            Assert.DoesNotContain(printed, line => line.StartsWith("WAYBILL"));
        }

        [Fact]
        public void StartElectronicInvoice_PrintsSsn()
        {
            AssertPrinted(sale.StartElectronicInvoice("1111111111"), "E-INVOICE", "SSN/VTN: 1111111111");
        }

        [Fact]
        public void StartElectronicArchieve_PrintsSsn()
        {
            AssertPrinted(sale.StartElectronicArchieve("2222222222"), "E-ARCHIVE", "SSN/VTN: 2222222222");
        }

        [Fact]
        public void StartFoodCheck_PrintsSsn()
        {
            AssertPrinted(sale.StartFoodCheck("3333333333"), "FOOD CHECK", "SSN/VTN: 3333333333");
        }

        [Fact]
        public void StartAdvance_AmountIsTheSubtotal()
        {
            SeparatedResponse response = sale.StartAdvance("ALI", "VELI", "MR", "4444444444", 150.25m);
            AssertPrinted(response, "ADVANCE", "NAME: ALI", "SURNAME: VELI", "TITLE: MR", "SSN/VTN: 4444444444");
            // The amount given to StartAdvance comes back as the document's subtotal.
            Assert.Equal(150.25m, response.Subtotal);
        }

        [Fact]
        public void StartService_AmountIsTheSubtotal()
        {
            SeparatedResponse response = sale.StartService(80.5m, "SN-1", "ACME");
            AssertPrinted(response, "SERVICE", "SERIAL: SN-1", "FIRM: ACME");
            Assert.Equal(80.5m, response.Subtotal);
        }

        [Fact]
        public void StartReturnTicket_PrintsTheCode()
        {
            AssertPrinted(sale.StartReturnTicket("PNR123"), "RETURN TICKET", "CODE: PNR123");
        }

        [Fact]
        public void StartExpenseBill_PrintsItsBlocks_AndWithoutDataSendsNothing()
        {
            ExpenseBill bill = new ExpenseBill();
            bill.Name = "MEHMET";
            bill.RelatedDocSerial = "RD";
            bill.RelatedDocNo = "55";
            bill.RelatedDocDate = new DateTime(2026, 1, 31);
            bill.BankOpts.OperationType = 1;
            bill.BankOpts.BatchNo = 12;
            bill.BankOpts.StanNo = 345;
            bill.BankOpts.ReferenceNr = "345";
            // The reference number is printed zero-padded to twelve digits, so "345" appears as
            // "000000000345".
            AssertPrinted(sale.StartExpenseBill(bill), "EXPENSE BILL", "NAME: MEHMET", "DOC SERIAL: RD", "DOC NO: 55",
                "DOC DATE: 31.01.26", "BATCH: 12", "STAN: 345", "REF NO: 000000000345");

            List<string> sent = new List<string>();
            // The debug handler is hooked up only now, so it records just what the parameterless
            // call below sends.
            core.DebugHandler = delegate (string text) { sent.Add(text); };
            // The first expense bill is still open, yet the error is InvalidSeparatedParameter,
            // not SaleAlreadyStarted. With nothing recorded as sent, the missing bill is rejected
            // before any frame goes out.
            Assert.Equal(FcrError.InvalidSeparatedParameter, sale.StartExpenseBill().ErrorCode);
            Assert.Empty(sent);
        }

        [Fact]
        public void StartSelfEmploymentReceipt_PrintsItsFields()
        {
            SelfEmploymentReceipt receipt = new SelfEmploymentReceipt();
            receipt.Surname = "KAYA";
            receipt.Address1 = "IZMIR";
            receipt.TaxAdmin = "KONAK";
            receipt.VatSSN = "5555555555";
            AssertPrinted(sale.StartSelfEmploymentReceipt(receipt), "SELF-EMPLOYMENT RECEIPT", "SURNAME: KAYA", "ADDRESS: IZMIR",
                "TAX OFFICE: KONAK", "SSN/VTN: 5555555555");
        }

        [Fact]
        public void StartETicket_PrintsSessionTextsSeatAndOrigin()
        {
            ETicket ticket = new ETicket();
            ticket.SessionDate = new DateTime(2026, 12, 24);
            // Only the time of day of SessionTime reaches the printed SESSION line, where it
            // follows SessionDate's day.
            ticket.SessionTime = new DateTime(1, 1, 1, 20, 30, 15);
            ticket.FilmName = "FILM";
            ticket.Ettn = "ETTN-9";
            ticket.SaloonName = "SALON 3";
            ticket.SeatNo = 42;
            ticket.FilmOrigin = 2;
            AssertPrinted(sale.StartETicket(ticket), "E-TICKET", "SESSION: 24.12.26 20:30:15", "FILM: FILM", "ETTN: ETTN-9",
                "SALOON: SALON 3", "SEAT: 42", "ORIGIN: 2");
        }

        [Fact]
        public void SaleProducts_AddQuantityTimesPrice()
        {
            sale.StartReceipt();
            TransactionItem weighed = Item(SaleItemType.NewPluSale, 3, 0.5m, 10m);
            weighed.ProductName = "CHEESE";
            weighed.ProductBarcode = "8690001";
            weighed.IsWeighable = true;
            TransactionItem unit = Item(SaleItemType.NewPluSale, 4, 1, 2.25m);
            unit.ProductName = "PEN";
            // The lines are 2 x 3.50 = 7.00 for PLU 7, 0.5 x 10.00 = 5.00 for the weighed line and
            // 1 x 2.25 = 2.25 for the pen, which sum to 14.25. Only lines with a name print it,
            // and the barcode is printed only where it is set.
            SeparatedResponse response = sale.SaleProducts(new List<TransactionItem> { Item(SaleItemType.SaleByPluNo, 7, 2, 3.5m), weighed, unit });
            AssertPrinted(response, "PLU 7 2 x 3.50 = 7.00", "CHEESE 8690001 0.5 x 10.00 = 5.00", "PEN 1 x 2.25 = 2.25");
            Assert.Equal(14.25m, response.Subtotal);
            // The subtotal runs over the whole receipt, not per call: adding 1 x 1.00 takes 14.25
            // to 15.25.
            Assert.Equal(15.25m, sale.SaleProduct(Item(SaleItemType.SaleByPluNo, 8, 1, 1m)).Subtotal);
        }

        [Fact]
        public void SaleSections_AddQuantityTimesPrice()
        {
            sale.StartReceipt();
            SeparatedResponse response = sale.SaleSections(new List<TransactionItem> { Item(SaleItemType.SectionSale, 1, 3, 1.25m), Item(SaleItemType.SectionSale, 2, 1, 4m) });
            AssertPrinted(response, "SECTION 1 3 x 1.25 = 3.75");
            // 3 x 1.25 = 3.75 plus 1 x 4.00 gives 7.75.
            Assert.Equal(7.75m, response.Subtotal);
            // The subtotal comes back at two decimals: 7.75 + 0.333 = 8.083 is returned as 8.08.
            Assert.Equal(8.08m, sale.SaleSection(Item(SaleItemType.SectionSale, 5, 0.333m, 1m)).Subtotal);
        }

        [Fact]
        public void ApplyAdjustment_OnSubtotalOrLastItem_ByAmountOrPercent()
        {
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 100m));
            // A 10.00 discount on the 100.00 line leaves 90.
            Assert.Equal(90m, sale.ApplyAdjustment(true, true, false, 10m).Subtotal);
            // The 5% surcharge prints as 5.00, which is 5% of the 100.00 line rather than of the
            // 90.00 subtotal, and it takes the subtotal from 90 to 95.
            SeparatedResponse response = sale.ApplyAdjustment(false, false, true, 5m);
            AssertPrinted(response, "DISCOUNT -10.00", "SURCHARGE %5 5.00");
            Assert.Equal(95m, response.Subtotal);
        }

        [Fact]
        public void GetSummary_AnswersTheSubtotal()
        {
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 2, 6m));
            SeparatedResponse response = sale.GetSummary();
            AssertPrinted(response, "SUBTOTAL 12.00");
            Assert.Equal(12m, response.Subtotal);
        }

        [Fact]
        public void PayCashes_EndTheDocumentOncePaid()
        {
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 30m));
            // 10 paid against a 30.00 receipt leaves the document open.
            Assert.Equal(10m, sale.PayByCash(10m).PaidTotal);
            // PaidTotal accumulates over both calls: 10 + 10 + 0 + 15 = 35. The zero entry adds
            // nothing, and the change is 35 - 30 = 5.00.
            SeparatedResponse response = sale.PayCashes(new List<decimal> { 10m, 0m, 15m });
            AssertPrinted(response, "CASH 15.00", "CHANGE 5.00");
            Assert.Equal(35m, response.PaidTotal);
            // Paying in full closes the receipt, so a new one can start without
            // SaleAlreadyStarted.
            Assert.Equal(FcrError.None, sale.StartReceipt().ErrorCode);
        }

        [Fact]
        public void PayByCredits_AddToPaid_AndAskTheAppWhenPromptIsOn()
        {
            List<RequestPrompt> asked = new List<RequestPrompt>();
            // The handler answers "1" and logs every prompt, so the test can count how often the
            // app is asked.
            core.PromtHandler = delegate (RequestPrompt prompt)
            {
                asked.Add(prompt);
                ResponsePrompt answer = new ResponsePrompt();
                answer.Text = "1";
                return answer;
            };
            BankPayment card = new BankPayment();
            card.Amount = 20m;
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 50m));
            // With the prompt flag off, no prompt reaches the handler.
            Assert.Equal(20m, sale.PayByCredits(new List<BankPayment> { card }, false).PaidTotal);
            Assert.Empty(asked);
            SeparatedResponse response = sale.PayByCredit(card, true);
            AssertPrinted(response, "CARD 20.00");
            // Both 20.00 card payments count, 20 + 20 = 40, and the 50.00 receipt stays open.
            Assert.Equal(40m, response.PaidTotal);
            // Only the call with the prompt flag on asks, and it asks exactly once, with a boolean
            // request.
            Assert.Equal(RequestPromtType.REQ_BOOLEAN, Assert.Single(asked).Type);
        }

        [Fact]
        public void PayByExchnages_AddToPaid()
        {
            ExchangePayment euro = new ExchangePayment();
            euro.CurrencyId = 2;
            euro.Amount = 5m;
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 50m));
            ExchangePayment refund = new ExchangePayment();
            refund.Amount = -1m;
            // Two 5.00 payments give 10, so the -1 entry neither adds to nor subtracts from
            // PaidTotal.
            Assert.Equal(10m, sale.PayByExchnages(new List<ExchangePayment> { euro, refund, euro }).PaidTotal);
            AssertPrinted(sale.PayByExchnage(euro), "EXCHANGE 5.00");
        }

        [Fact]
        public void PayByOtherPayments_AddToPaid()
        {
            OtherPayment voucher = new OtherPayment();
            voucher.Id = 3;
            voucher.Amount = 7m;
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 50m));
            // The same voucher given twice counts twice: 7 + 7 = 14.
            Assert.Equal(14m, sale.PayByOtherPayments(new List<OtherPayment> { voucher, voucher }).PaidTotal);
            AssertPrinted(sale.PayByOtherPayment(voucher), "OTHER 7.00");
        }

        [Fact]
        public void SetMessages_PrintNowOrAtTheEnd()
        {
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 5m));
            // With the flag off, the message prints at once.
            AssertPrinted(sale.SetMessages(new List<string> { "NOW" }, false), "NOW");
            printed.Clear();
            sale.SetMessages(new List<string> { "THANKS", "BYE" }, true);
            // With the flag on, nothing prints yet; the messages are held until the document ends.
            Assert.Empty(printed);
            // Paying the full 5.00 closes the receipt, and the held messages print then.
            AssertPrinted(sale.PayByCash(5m), "THANKS", "BYE");
        }

        [Fact]
        public void VoidItem_TakesOffQuantityTimesPrice()
        {
            // This line has id 0 and is later voided by its name.
            TransactionItem pen = Item(SaleItemType.NewPluSale, 0, 2, 1.5m);
            pen.ProductName = "PEN";
            sale.StartReceipt();
            // Sold so far: 3 x 2.00 = 6.00 for PLU 7 and 2 x 1.50 = 3.00 for the pen, then 10.00
            // for section 4, a subtotal of 19.00.
            sale.SaleProducts(new List<TransactionItem> { Item(SaleItemType.SaleByPluNo, 7, 3, 2m), pen });
            sale.SaleSection(Item(SaleItemType.SectionSale, 4, 1, 10m));

            ItemCancel cancel = new ItemCancel();
            cancel.ItemType = SaleItemType.SaleByPluNo;
            cancel.Id = 7;
            cancel.Quantity = 1;
            // Voiding one unit of PLU 7 takes off 2.00: 19 - 2 = 17.
            Assert.Equal(17m, sale.VoidItem(cancel).Subtotal);
            cancel.ItemType = SaleItemType.NewPluSale;
            cancel.Name = "PEN";
            // Id is still 7 here, which does not match the pen's 0, so the match is by Name. One
            // pen at 1.50 comes off: 17 - 1.5 = 15.5.
            Assert.Equal(15.5m, sale.VoidItem(cancel).Subtotal);
            cancel.ItemType = SaleItemType.SectionSale;
            cancel.Id = 4;
            SeparatedResponse response = sale.VoidItem(cancel);
            AssertPrinted(response, "VOID SECTION 4 1 x 10.00 = -10.00");
            // Voiding section 4 takes off 10.00: 15.5 - 10 = 5.5.
            Assert.Equal(5.5m, response.Subtotal);
        }

        [Fact]
        public void TryCorrection_TakesBackTheLastLine()
        {
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 4m));
            sale.SaleSection(Item(SaleItemType.SectionSale, 2, 2, 3m));
            SeparatedResponse response = sale.TryCorrection();
            AssertPrinted(response, "CORRECTION SECTION 2 -6.00");
            // Only the last line, 2 x 3.00 = 6.00, is taken back, so the subtotal goes from 10 to
            // 4.
            Assert.Equal(4m, response.Subtotal);
        }

        [Fact]
        public void VoidDocument_VoidsAndCloses()
        {
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 4m));
            AssertPrinted(sale.VoidDocument(), "DOCUMENT VOIDED");
            // Voiding also closes the document, so a new receipt opens and starts from a subtotal
            // of 0.
            Assert.Equal(FcrError.None, sale.StartReceipt().ErrorCode);
            Assert.Equal(0m, sale.GetSummary().Subtotal);
        }

        [Fact]
        public void GetToken_AnswersANewToken()
        {
            sale.StartReceipt();
            SeparatedResponse response = sale.GetToken();
            Assert.Equal(FcrError.None, response.ErrorCode);
            // The token is checked only for shape, six digits, and only with a receipt open.
            Assert.Matches("^[0-9]{6}$", response.Text);
        }

        [Fact]
        public void Callbacks_DebugShowsEachFrameAsHex()
        {
            List<string> frames = new List<string>();
            core.DebugHandler = delegate (string text) { frames.Add(text); };
            sale.StartReceipt();
            sale.SaleProduct(Item(SaleItemType.SaleByPluNo, 1234, 1.5m, 12.34m));
            // Frames are picked by their position in the debug stream, so any debug message added
            // or removed before the sale shifts these indexes.
            Assert.Equal("SEND 00-0F-01-01-00-00-12-34-00-15-00-00-00-00-00-12-34", frames[3]);
            Assert.StartsWith("RECV 00-11-01-00-00-00-00-00-00-00-18-51", frames[5]);
        }

        [Fact]
        public void Example_RunsOneReceipt()
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured so the example's printed text can be checked; the finally
            // restores the console even when the example throws.
            Console.SetOut(output);
            try
            {
                // The example runs against this test's register on its own port.
                Example.Program.Main(new[] { "127.0.0.1", register.Port.ToString() });
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("BREAD 2 x 7.50 = 15.00", output.ToString());
            // The 18.75 subtotal includes the 15.00 of bread printed above.
            Assert.Contains("subtotal: None, subtotal 18.75", output.ToString());
            // The change follows from the 20.00 paid: 20 - 18.75 = 1.25.
            Assert.Contains("CHANGE 1.25", output.ToString());
            Assert.Contains("payment: None, subtotal 18.75, paid 20.00", output.ToString());
        }
    }
}
