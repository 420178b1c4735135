using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using WeltaRa.Gamma.IAP;
using Xunit;

namespace WeltaRa.Gamma.Tests
{
    public class MainPageTests
    {
        const string Info = "(ic_info_outline_black_24dp)";

        /// <summary>
        /// Runs Add, or the floating add button when fromFab is true, on a three-row PDF. It then
        /// taps LATER on the screen that Convert waits for, which shows Rate this app, and waits
        /// until table.xlsx is listed.
        /// </summary>
        static Phone Converted(bool fromFab = false)
        {
            var phone = new Phone();
            phone.Convert(Phone.Pdf("Name Qty Price", "Apple 3 1.20", "Pear 5 0.80"), fromFab);
            phone.Tap("LATER", "table.xlsx");
            return phone;
        }

        [Fact]
        public void AddConvertsAPdfIntoAnXlsxThatTheListKeeps()
        {
            string home;
            using (var phone = Converted())
            {
                Assert.Contains("(AdMobView)", phone.Screen);
                using var book = new XLWorkbook(Path.Combine(phone.Folder, "table.xlsx"));
                var sheet = book.Worksheet(1);
                // The server makes one sheet row for each line of words sharing a baseline and one
                // column for each word from left to right. So the PDF's third line "Pear 5 0.80"
                // lands in row 3, with 0.80 in column C.
                Assert.Equal(new[] { "Name", "Qty", "Price", "Pear", "0.80" },
                    new[] { sheet.Cell(1, 1), sheet.Cell(1, 2), sheet.Cell(1, 3), sheet.Cell(3, 1), sheet.Cell(3, 3) }.Select(c => c.GetString()));
                home = phone.DataHome;
            }
            // A second phone on the same data folder starts only after the first is disposed, so
            // the list must come back from storage. A list cell prints as its texts joined by " |
            // ".
            using var again = new Phone(home);
            Assert.Contains("(ic_excel) | table.xlsx | ", again.Screen);
        }

        [Fact]
        public void AddRefusesAFileThatIsNotAPdfAndACancelledPickDoesNothing()
        {
            using var phone = new Phone();
            var notes = Path.Combine(Phone.Temp(), "notes.txt");
            File.WriteAllText(notes, "not a pdf");
            phone.Tap("Add", "Pick a file");
            phone.Type(notes, "Toast: You must select a PDF file");
            // An empty answer to the file prompt cancels the pick, so the main page comes back
            // with no upload started.
            phone.Tap("Add", "Pick a file");
            Assert.DoesNotContain("Uploading", phone.Type("", "--- PDF to Excel ---"));
        }

        [Fact]
        public void StartingOfflineShowsTheNoInternetAlert()
        {
            // unshare -n starts the program in a network namespace of its own, where only a
            // loopback interface exists, so the connectivity check finds no network. XDG_DATA_HOME
            // gives it a fresh data folder.
            var start = new ProcessStartInfo("unshare", $"-n dotnet \"{typeof(Desktop.Program).Assembly.Location}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.Environment["XDG_DATA_HOME"] = Phone.Temp();
            using var process = Process.Start(start);
            // Closing standard input ends the device's input, so the program quits and ReadToEnd
            // can return.
            process.StandardInput.Close();
            Assert.Contains("--- No Internet Connection ---", process.StandardOutput.ReadToEnd());
        }

        [Fact]
        public void AFileOpensAndItsDrawerSharesAndDeletesAndBackClosesTheDrawerThenTheApp()
        {
            using var phone = Converted(true);
            // Tapping the cell opens the file, which the desktop FileService prints as "Opens" and
            // the path.
            phone.Tap("(ic_excel) | table.xlsx", "Opens " + Path.Combine(phone.Folder, "table.xlsx"));
            phone.Tap(Info, "| Share");
            // back with the drawer open closes it without leaving the page.
            Assert.DoesNotContain("| Share", phone.Type("back", "--- PDF to Excel ---"));
            phone.Tap(Info, "| Share");
            phone.Tap("(ic_share_black_24dp) | Share", "Shares " + Path.Combine(phone.Folder, "table.xlsx"));
            phone.Tap(Info, "| Delete");
            Assert.DoesNotContain("table.xlsx", phone.Tap("(ic_delete_black_24dp) | Delete", "--- PDF to Excel ---"));
            phone.Type("back", "Are you sure you want to quit the app?");
            phone.Tap("No", "--- PDF to Excel ---");
            phone.Type("back", "Are you sure you want to quit the app?");
            // Yes ends the app, so any finished output will do. Closed then waits up to ten
            // seconds for the device thread to end.
            phone.Tap("Yes", "");
            Assert.True(phone.Closed);
        }

        [Fact]
        public void RenameTakesANewNameButNotAnEmptyOrTakenOneNorAMissingFile()
        {
            using var phone = Converted();
            phone.Tap(Info, "| Rename");
            phone.Tap("(ic_edit_black_24dp) | Rename", "Entry: table");
            // Number finds the entry's tap number, and "N text" types the text into that entry.
            phone.Type(phone.Number("Entry") + " Fruits", "Entry: Fruits");
            phone.Tap("OK", "(ic_excel) | Fruits.xlsx");
            Assert.True(File.Exists(Path.Combine(phone.Folder, "Fruits.xlsx")));
            phone.Tap(Info, "| Rename");
            phone.Tap("(ic_edit_black_24dp) | Rename", "Entry: Fruits");
            // Typing "N " sets the entry to an empty text, because the split leaves an empty rest
            // rather than null. The screen then shows "Entry: " at the end of a line.
            phone.Type(phone.Number("Entry") + " ", "Entry: \n");
            Assert.DoesNotContain("Toast", phone.Tap("OK", "--- RenamePage ---"));
            phone.Type(phone.Number("Entry") + " Fruits", "Entry: Fruits");
            phone.Tap("OK", "Toast: Filename already exists.");
            // Deleting the file outside the app makes the next rename find it missing.
            File.Delete(Path.Combine(phone.Folder, "Fruits.xlsx"));
            phone.Type(phone.Number("Entry") + " Other", "Entry: Other");
            phone.Tap("OK", "Toast: File not found");
        }

        [Fact]
        public void ClearAllDeletesTheFilesAndTheListOnlyAfterYes()
        {
            using var phone = Converted();
            phone.Tap("Clear all", "Are you sure you want to delete all converted files?");
            // No keeps the list; only Yes empties both the list and the folder.
            Assert.Contains("table.xlsx", phone.Tap("No", "--- PDF to Excel ---"));
            phone.Tap("Clear all", "Are you sure you want to delete all converted files?");
            Assert.DoesNotContain("table.xlsx", phone.Tap("Yes", "--- PDF to Excel ---"));
            Assert.Empty(Directory.GetFiles(phone.Folder));
        }

        [Fact]
        public void RetryConvertsAFailedFileAgainAndTheRatePopupRates()
        {
            using var phone = new Phone();
            var pdf = Path.Combine(Phone.Temp(), "table.pdf");
            // A text file named table.pdf makes the server's PDF parse throw, so the conversion
            // answers null and the list shows the failure. refresh keeps screens coming while the
            // upload runs.
            File.WriteAllText(pdf, "not really a pdf");
            phone.Tap("Add", "Pick a file");
            phone.Type(pdf, "(ic_pdf) | table.pdf | Conversion failed", true);
            // Overwriting the same path with a real PDF lets Retry succeed on the same list entry.
            File.Copy(Phone.Pdf("Name Qty"), pdf, true);
            phone.Tap(Info, "| Retry");
            phone.Tap("(ic_refresh_black_24dp) | Retry", "Rate this app", true);
            // The store link carries the package name that the desktop Device reports.
            phone.Tap("RATE NOW", "Opens https://play.google.com/store/apps/details?id=com.weltara.gamma");
        }

        [Fact]
        public async Task NoPurchasePassesTheStoreSignatureCheck()
        {
            // A made-up signature must not verify for this product id.
            Assert.False(await new IAPVerify().VerifyPurchase("{\"productId\":\"unlimited_conversion\"}", "c2lnbmF0dXJl"));
        }
    }
}
