/*
 * The caller's part, in short: points a CoreApi at the register given by address and port,
 * prints the lines the register prints, and runs one receipt: a start, two sales, the subtotal
 * and a cash payment.
 */
using System;
using System.Collections.Generic;
using IntegrationCore;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            CoreApi core = new CoreApi(args[0], int.Parse(args[1]));
            core.TlvHandler = delegate (List<string> lines)
            {
                foreach (string line in lines)
                {
                    Console.WriteLine("  " + line);
                }
            };
            SeparatedSale sale = SeparatedSale.CreateInstance(core);

            Report("start", sale.StartReceipt());

            TransactionItem bread = new TransactionItem();
            bread.ItemType = SaleItemType.NewPluSale;
            bread.ProductName = "BREAD";
            bread.SectionId = 1;
            bread.Quantity = 2;
            bread.UnitPrice = 7.50m;
            Report("sale", sale.SaleProduct(bread));

            TransactionItem water = new TransactionItem();
            water.ItemType = SaleItemType.SectionSale;
            water.SectionId = 2;
            water.Quantity = 3;
            water.UnitPrice = 1.25m;
            Report("sale", sale.SaleSection(water));

            Report("subtotal", sale.GetSummary());
            Report("payment", sale.PayByCash(20m));
        }

        private static void Report(string step, SeparatedResponse response)
        {
            Console.WriteLine(step + ": " + response.ErrorCode + ", subtotal " + response.Subtotal + ", paid " + response.PaidTotal);
        }
    }
}
