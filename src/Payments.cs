/*
 * The payments a caller makes: by card through the register's bank, in a foreign currency, or by
 * another payment type the register knows.
 */
namespace IntegrationCore
{
    public class BankPayment
    {
        public int AcquirerId { get; set; }
        public int OperationType { get; set; }
        public int Installment { get; set; }
        public decimal PointsToUse { get; set; }
        public int CurrencyCode { get; set; }
        public decimal Amount { get; set; }
    }

    public class ExchangePayment
    {
        public int CurrencyId { get; set; }
        public decimal Amount { get; set; }
    }

    public class OtherPayment
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }
    }
}
