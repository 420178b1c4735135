// Stands in for the converter service (www.converter.example) that the app uploads to, converts on, downloads from and records purchases on.
using ClosedXML.Excel;
using UglyToad.PdfPig;

Program.Build(args).Run();

public partial class Program
{
    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var dir = app.Configuration["DATA_DIR"];
        if (string.IsNullOrEmpty(dir))
        {
            dir = Path.Combine(Path.GetTempPath(), "ConverterServer");
        }
        Directory.CreateDirectory(dir);
        string P(string name) => Path.Combine(dir, Path.GetFileName(name ?? ""));
        double Y(UglyToad.PdfPig.Content.Word w) => w.Letters[0].StartBaseLine.Y;
        var m = app.MapGroup("/Micro");
        m.MapPost("/UploadFile", async (HttpRequest req) =>
        {
            var file = (await req.ReadFormAsync()).Files.FirstOrDefault();
            if (file == null)
            {
                return Results.BadRequest();
            }
            var name = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
            using (var s = File.Create(P(name)))
            {
                await file.CopyToAsync(s);
            }
            return Results.Json(name);
        }).DisableAntiforgery();
        m.MapGet("/ConvertFile", (string fileName, string outputType) =>
        {
            try
            {
                using var pdf = PdfDocument.Open(P(fileName));
                using var wb = new XLWorkbook();
                var ws = wb.AddWorksheet("Sheet1");
                var row = 1;
                foreach (var page in pdf.GetPages())
                {
                    var lines = new List<List<UglyToad.PdfPig.Content.Word>>();
                    foreach (var w in page.GetWords().OrderByDescending(Y))
                    {
                        var line = lines.LastOrDefault();
                        if (line != null && Math.Abs(Y(line[0]) - Y(w)) <= Math.Max(line[0].BoundingBox.Height, 1) / 2)
                        {
                            line.Add(w);
                        }
                        else
                        {
                            lines.Add(new() { w });
                        }
                    }
                    foreach (var line in lines)
                    {
                        var col = 1;
                        foreach (var w in line.OrderBy(w => w.BoundingBox.Left))
                        {
                            ws.Cell(row, col++).Value = w.Text;
                        }
                        row++;
                    }
                }
                var name = Guid.NewGuid().ToString("N") + "." + Path.GetFileName(outputType ?? "xlsx").TrimStart('.');
                using (var s = File.Create(P(name)))
                {
                    wb.SaveAs(s);
                }
                return Results.Json(name);
            }
            catch (Exception)
            {
                return Results.Text("null", "application/json");
            }
        });
        m.MapGet("/DownloadFile", (string fileName) => File.Exists(P(fileName)) ? Results.File(P(fileName), "application/octet-stream") : Results.NotFound());
        m.MapGet("/InsertPurchase", (string platform, string deviceId, string model, string version, string appName, string appVersion, string item, string status) =>
        {
            var f = Path.Combine(dir, "purchases.txt");
            lock (typeof(Program))
            {
                File.AppendAllText(f, string.Join('\t', platform, deviceId, model, version, appName, appVersion, item, status, DateTime.UtcNow.ToString("o")) + "\n");
                return Results.Json(File.ReadLines(f).Count().ToString());
            }
        });
        return app;
    }
}
