/*
 * Runs the desktop app inside the test process as a simulated phone. The constructor points
 * Console input and output at a line queue and a captured buffer, then starts Program.Main on its
 * own thread, which enters the console device's loop. Type queues a line that Lines.ReadLine hands
 * to the device. Wait polls the buffer from a mark until the expected text and a finished screen
 * appear. All phones share one converter server, started lazily on a free loopback port. Console,
 * environment variables and the server are process-wide, so parallel test runs are disabled.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeltaRa.Gamma.Tests
{
    // The app as the platform project starts it, on the console device, with the converter server stand-in
    // and a data folder of its own: lines go in as a user types them, and the screens come back.
    public sealed class Phone : IDisposable
    {
        /// <summary>
        /// Built on first use and kept for the whole run. DATA_DIR is set first because the server
        /// reads it from configuration, which includes environment variables. Port 0 lets the
        /// system pick a free port, whose address Urls reports after StartAsync.
        /// </summary>
        static readonly Lazy<WebApplication> Server = new Lazy<WebApplication>(() =>
        {
            Environment.SetEnvironmentVariable("DATA_DIR", Temp());
            var server = global::Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().Wait();
            return server;
        });

        readonly BlockingCollection<string> _input = new BlockingCollection<string>();
        readonly Output _output = new Output();
        readonly Thread _device;
        int _mark;

        public Phone(string dataHome = null)
        {
            DataHome = dataHome ?? Temp();
            // Program.Main reads CONVERTER_URL at start, and Folder expects local storage under
            // XDG_DATA_HOME/WeltaRa.Gamma, so both must be set before the thread starts.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            Environment.SetEnvironmentVariable("CONVERTER_URL", Server.Value.Urls.First());
            // The device takes Console.In and Console.Out when Run starts, so the swap must come
            // first.
            Console.SetIn(new Lines(_input));
            Console.SetOut(_output);
            _device = new Thread(() => WeltaRa.Gamma.Desktop.Program.Main());
            _device.Start();
            // The first screen is awaited with the mark still at zero.
            Screen = Wait("PDF to Excel");
        }

        public string DataHome { get; }
        public string Screen { get; private set; }
        /// <summary>
        /// True only if the device thread ends within ten seconds; the join is repeated each time
        /// the property is read.
        /// </summary>
        public bool Closed => _device.Join(TimeSpan.FromSeconds(10));

        // Waits until the server stand-in has recorded the purchase.
        public static void Recorded(string purchase)
        {
            var file = Path.Combine(Environment.GetEnvironmentVariable("DATA_DIR"), "purchases.txt");
            // Polls up to 100 times, 100 ms apart, about ten seconds in all, before the assert.
            for (var tries = 0; tries < 100 && !(File.Exists(file) && File.ReadAllText(file).Contains(purchase)); tries++) Thread.Sleep(100);
            Assert.Contains(purchase, File.ReadAllText(file));
        }
        public string Folder => Path.Combine(DataHome, "WeltaRa.Gamma", "Converted");

        // Types a line and waits until the screen shows the text; refresh keeps the screen coming meanwhile.
        public string Type(string line, string expected, bool refresh = false)
        {
            // Setting the mark first stops an earlier screen that already holds the expected text
            // from counting.
            _mark = _output.Length;
            _input.Add(line);
            return Wait(expected, refresh);
        }

        // Taps the element labelled so on the screen shown last.
        public string Tap(string label, string expected, bool refresh = false) => Type(Number(label), expected, refresh);

        /// <summary>
        /// The last match is taken because the text since the mark may hold several printed
        /// screens, and only the newest numbering applies. For example, "[4] Add" gives "4". If
        /// nothing matches, the call throws.
        /// </summary>
        public string Number(string label) => Regex.Matches(Screen, @"\[(\d+)\] " + Regex.Escape(label)).Last().Groups[1].Value;

        public string Wait(string expected, bool refresh = false)
        {
            // Up to 150 tries 200 ms apart, about 30 seconds. A screen is whole once the text ends
            // in the blank line that Render writes after it.
            for (var tries = 0; tries < 150; tries++)
            {
                var shown = _output.Text.Substring(_mark);
                if (shown.Contains(expected) && shown.EndsWith("\n\n")) return Screen = shown;
                Thread.Sleep(200);
                // An empty line only reprints the screen. This is needed because work that
                // finishes in the background does not make the device print again. While a text
                // prompt is on top, though, an empty line answers it with null.
                if (refresh) _input.Add("");
            }
            throw new Xunit.Sdk.XunitException($"'{expected}' did not show:\n{_output.Text.Substring(_mark)}");
        }

        public string Convert(string path, bool fromFab = false)
        {
            // The floating button shows as its image name.
            Tap(fromFab ? "(ic_add_white_24dp)" : "Add", "Pick a file");
            return Type(path, "Rate this app", true);
        }

        public void Dispose()
        {
            // Completing the queue makes ReadLine return null, so the device quits and the join
            // returns. If the app has already closed, the join returns at once.
            _input.CompleteAdding();
            _device.Join();
        }

        public static string Temp() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public static string Pdf(params string[] rows)
        {
            var builder = new PdfDocumentBuilder();
            var page = builder.AddPage(PageSize.A4);
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            for (var r = 0; r < rows.Length; r++)
            {
                var words = rows[r].Split(' ');
                for (var c = 0; c < words.Length; c++) page.AddText(words[c], 12, new PdfPoint(50 + c * 100, 700 - r * 20), font);
            }
            var path = Path.Combine(Temp(), "table.pdf");
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        class Lines : TextReader
        {
            readonly BlockingCollection<string> _lines;

            public Lines(BlockingCollection<string> lines) => _lines = lines;

            /// <summary>
            /// Blocks until a line is queued. Once the queue is completed and empty, it returns
            /// null, the end of input.
            /// </summary>
            public override string ReadLine() => _lines.TryTake(out var line, -1) ? line : null;
        }

        class Output : TextWriter
        {
            /// <summary>
            /// The device thread writes while the test thread reads Length and Text, so every
            /// access locks the builder. Other TextWriter writes end up in these two overrides.
            /// </summary>
            readonly StringBuilder _text = new StringBuilder();

            public override Encoding Encoding => Encoding.UTF8;
            public int Length { get { lock (_text) return _text.Length; } }
            public string Text { get { lock (_text) return _text.ToString(); } }

            public override void Write(char value)
            {
                lock (_text) _text.Append(value);
            }

            public override void Write(string value)
            {
                lock (_text) _text.Append(value);
            }
        }
    }
}
