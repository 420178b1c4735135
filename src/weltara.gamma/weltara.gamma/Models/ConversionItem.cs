/*
 * One purchasable product as listed on the purchase screen and built by CartViewModel; Price holds
 * the store's localized price text.
 */
namespace WeltaRa.Gamma.Models
{
    public class ConversionItem
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }
        public ConversionType ConversionType { get; set; }
        public ConversionStatus ConversionStatus { get; set; }
    }
}
