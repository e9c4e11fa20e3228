/*
 * The rules and error paths the jobs rest on: what comes back when there is no core, no
 * register, no open document, no such sold line, or a card payment the app declines.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using IntegrationCore;
using Xunit;

namespace IntegrationCore.Tests
{
    public class RuleTests : RegisterTest
    {
        [Fact]
        public async Task Connect_FailsWithoutCoreOrWithoutRegister()
        {
            // With no core, CreateInstance throws a plain Exception carrying this message.
            Exception error = Assert.Throws<Exception>(delegate { SeparatedSale.CreateInstance(null); });
            Assert.Equal("Core Api Instance not created", error.Message);

            register.Dispose();
            // With the register gone, the failure comes back as an error code rather than an
            // exception.
            Assert.Equal(FcrError.OpenSocketFail, sale.StartReceipt().ErrorCode);

            // Port 0 lets the system pick the port, which is read back from LocalEndpoint. The
            // listener accepts one connection and closes it at once, so connecting succeeds but no
            // reply ever comes; that gives CommError, which differs from OpenSocketFail.
            TcpListener closing = new TcpListener(IPAddress.Loopback, 0);
            closing.Start();
            Task closed = Task.Run(delegate { closing.AcceptTcpClient().Close(); });
            CoreApi cut = new CoreApi("127.0.0.1", ((IPEndPoint)closing.LocalEndpoint).Port);
            Assert.Equal(FcrError.CommError, SeparatedSale.CreateInstance(cut).StartReceipt().ErrorCode);
            // Awaiting the accept before stopping the listener means the connection is always
            // taken before the listener is torn down.
            await closed;
            closing.Stop();
        }

        [Fact]
        public void CommandWithoutOpenDocument_AnswersAnError()
        {
            Assert.Equal(FcrError.SalesNotFound, sale.GetSummary().ErrorCode);
            Assert.Equal(FcrError.SalesNotFound, sale.PayByCash(5m).ErrorCode);
            // A rejected command prints nothing.
            Assert.Empty(printed);
        }

        [Fact]
        public void VoidItem_NeverSold_AnswersAnError()
        {
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 4m));
            ItemCancel cancel = new ItemCancel();
            cancel.ItemType = SaleItemType.SaleByPluNo;
            cancel.Id = 1;
            cancel.Quantity = 1;
            // Only section 1 was sold, so voiding PLU 1 answers InvalidPlu.
            Assert.Equal(FcrError.InvalidPlu, sale.VoidItem(cancel).ErrorCode);
            cancel.ItemType = SaleItemType.SectionSale;
            // Section 1 was sold with quantity 1, so voiding 2 of it answers InvalidSection.
            cancel.Quantity = 2;
            Assert.Equal(FcrError.InvalidSection, sale.VoidItem(cancel).ErrorCode);
            // Neither failed void changes the 4.00 subtotal.
            Assert.Equal(4m, sale.GetSummary().Subtotal);
        }

        [Fact]
        public void CardPayment_DeclinedAtThePrompt_IsNotPaid()
        {
            // The answer lacks the "1" the job test gives, which counts as declining the card.
            core.PromtHandler = delegate (RequestPrompt prompt) { return new ResponsePrompt(); };
            BankPayment card = new BankPayment();
            card.Amount = 20m;
            sale.StartReceipt();
            sale.SaleSection(Item(SaleItemType.SectionSale, 1, 1, 20m));
            SeparatedResponse response = sale.PayByCredit(card, true);
            Assert.Equal(FcrError.BankOperationUnsuccessfull, response.ErrorCode);
            // The declined payment is not added to PaidTotal.
            Assert.Equal(0m, sale.GetSummary().PaidTotal);
        }
    }
}
