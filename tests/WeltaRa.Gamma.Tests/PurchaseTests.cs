/*
 * Two xUnit scenarios drive a simulated phone through the app's purchase flows: each step presses
 * a control or key, then names the text expected on screen next, and a store that refuses every
 * purchase is checked through Phone.Recorded.
 */
using Xunit;

namespace WeltaRa.Gamma.Tests
{
    public class PurchaseTests
    {
        [Fact]
        public void ASecondAddWithinTwoHoursOffersUnlimitedConversionWhichTheStoreRefuses()
        {
            using var phone = new Phone();
            phone.Convert(Phone.Pdf("Name Qty"));
            phone.Tap("LATER", "table.xlsx");
            // The first conversion is still fresh, so Add shows the remaining wait rather than
            // starting a second conversion.
            phone.Tap("Add", "Wait for: 1 hours, 59 minutes");
            phone.Tap("Purchase ($2.99)", "Failed to make the purchase");
            phone.Tap("OK", "--- ConfirmPurchase ---");
            // The product id and its result are separated by a tab.
            Phone.Recorded("unlimited_conversion\tFalse");
            phone.Type("back", "--- PDF to Excel ---");
            // The wait still applies, so the add button leads straight back to the purchase
            // prompt.
            phone.Tap("(ic_add_white_24dp)", "--- ConfirmPurchase ---");
        }

        [Fact]
        public void ThePurchasePageListsTheProductsTheStoreRefusesThemAndTheMenuLeadsOn()
        {
            using var phone = new Phone();
            phone.Type("menu", "--- Menu ---");
            phone.Tap("Purchase", "You don't have any purchased items.");
            Assert.Contains("[1] Unlimited Conversion | Convert your files without waiting | $2.99", phone.Screen);
            Assert.Contains("[2] Remove Ads | No more ads in the app | $0.99", phone.Screen);
            // A refused purchase shows the failure message, and OK returns to the purchase page.
            phone.Tap("Remove Ads", "Failed to make the purchase");
            phone.Tap("OK", "--- Purchase ---");
            Phone.Recorded("remove_ads\tFalse");
            phone.Type("menu", "--- Menu ---");
            phone.Tap("Explore", "Opens https://play.google.com/store/apps/developer?id=Weltara");
            phone.Type("menu", "--- Menu ---");
            phone.Tap("Rate", "Opens https://play.google.com/store/apps/details?id=com.weltara.gamma");
            phone.Type("menu", "--- Menu ---");
            phone.Tap("Home", "--- PDF to Excel ---");
        }
    }
}
