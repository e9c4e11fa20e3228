/*
 * The lines a caller sells and voids: a sale by stored PLU, by section or of a new PLU described
 * inline, and the line to take back. Texts start empty, as SeparatedSale reads their length.
 */
namespace IntegrationCore
{
    public class TransactionItem
    {
        public SaleItemType ItemType { get; set; }
        public int PluNo { get; set; }
        public int SectionId { get; set; }
        public string ProductName { get; set; } = "";
        public string ProductBarcode { get; set; } = "";
        public bool IsWeighable { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
    }

    public class ItemCancel
    {
        public SaleItemType ItemType { get; set; }
        /// <summary>
        /// The PLU number, or the section id of a section line.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// The name of a new-PLU line.
        /// </summary>
        public string Name { get; set; } = "";
        public decimal Quantity { get; set; }
    }
}
