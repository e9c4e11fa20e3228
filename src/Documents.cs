/*
 * The fields of the documents that start with customer data: the fiscal invoice, the
 * self-employment receipt, the expense bill with its bank operation, and the e-ticket. Texts start
 * empty and the expense bill's BankOpts as a new object, as SeparatedSale reads them whatever the
 * document holds.
 */
using System;

namespace IntegrationCore
{
    public class FiscalInvoice
    {
        public string Name { get; set; } = "";
        public string Surname { get; set; } = "";
        public string Title { get; set; } = "";
        public string TaxAdmin { get; set; } = "";
        public string SSNNumber { get; set; } = "";
        public string Address1 { get; set; } = "";
        public string Address2 { get; set; } = "";
        public string Address3 { get; set; } = "";
        public string WaybillSerial { get; set; } = "";
        public string WaybillNo { get; set; } = "";
        public DateTime WaybillDate { get; set; }
        public bool IsWaybillWithDeliverTime { get; set; }
        public DateTime WaybillDeliverDate { get; set; }
    }

    public class SelfEmploymentReceipt
    {
        public string Name { get; set; } = "";
        public string Surname { get; set; } = "";
        public string Title { get; set; } = "";
        public string TaxAdmin { get; set; } = "";
        public string VatSSN { get; set; } = "";
        public string Address1 { get; set; } = "";
        public string Address2 { get; set; } = "";
        public string Address3 { get; set; } = "";
    }

    public class ExpenseBill
    {
        public string Name { get; set; } = "";
        public string Surname { get; set; } = "";
        public string Title { get; set; } = "";
        public string Address1 { get; set; } = "";
        public string Address2 { get; set; } = "";
        public string Address3 { get; set; } = "";
        public string RelatedDocSerial { get; set; } = "";
        public string RelatedDocNo { get; set; } = "";
        public DateTime RelatedDocDate { get; set; }
        public BankOperation BankOpts { get; set; } = new BankOperation();
    }

    /// <summary>
    /// An OperationType of 0 means the expense bill carries no bank block.
    /// </summary>
    public class BankOperation
    {
        public int OperationType { get; set; }
        public int BatchNo { get; set; }
        public int StanNo { get; set; }
        public string ReferenceNr { get; set; } = "";
    }

    public class ETicket
    {
        public DateTime SessionDate { get; set; }
        public DateTime SessionTime { get; set; }
        public string FilmName { get; set; } = "";
        public string Province { get; set; } = "";
        public string Borough { get; set; } = "";
        public string Ettn { get; set; } = "";
        public string CinemaName { get; set; } = "";
        public string SaloonName { get; set; } = "";
        public int SeatNo { get; set; }
        public int FilmOrigin { get; set; }
    }
}
