// Stand-in for the phone that runs Xamarin.Forms: the screen and the finger, in a terminal.
// After each input it prints the top prompt, else the top popup, else the page shown, one line a
// visible element, with a number on what a finger can tap. Input: N taps, "N text" types into entry N,
// "back", "menu", and an empty line prints the screen again.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public static class ConsoleDevice
    {
        class Prompt
        {
            public string Title, Message;
            public string[] Buttons;
            public TaskCompletionSource<string> Answer;
        }

        class UiContext : SynchronizationContext
        {
            readonly BlockingCollection<Action> _queue;

            public UiContext(BlockingCollection<Action> queue)
            {
                _queue = queue;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                try
                {
                    _queue.Add(() => d(state));
                }
                catch (InvalidOperationException)
                {
                    // the device is off
                }
            }
        }

        static BlockingCollection<Action> _queue, _inputs;
        static TextWriter _out = Console.Out;
        static readonly List<Prompt> Prompts = new List<Prompt>();
        static readonly List<Action<string>> Targets = new List<Action<string>>();
        static List<Page> _shown = new List<Page>();
        static bool _dirty;

        // The popups shown over the page, the top one last.
        public static IList<Page> Popups { get; private set; } = new List<Page>();

        public static void Run(Application app, TextReader input = null, TextWriter output = null)
        {
            var queue = _queue = new BlockingCollection<Action>();
            var context = new UiContext(queue);
            _out = TextWriter.Synchronized(output ?? Console.Out);
            Popups = new List<Page>();
            Prompts.Clear();
            Navigator.Modals.Clear();
            _shown = new List<Page>();
            SynchronizationContext.SetSynchronizationContext(context);
            context.Post(_ => app.SendStart(), null);
            _dirty = true;
            var reader = input ?? Console.In;
            // Input waits until what it set going has run and the screen is printed.
            var inputs = _inputs = new BlockingCollection<Action>();
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var text = line;
                        inputs.Add(() => Handle(app, text));
                    }
                    inputs.Add(Quit);
                }
                catch (InvalidOperationException)
                {
                    // the app has closed
                }
            }) { IsBackground = true }.Start();

            while (true)
            {
                if (_dirty && queue.Count == 0)
                {
                    _dirty = Appear(app);
                    if (!_dirty) Render(app);
                    continue;
                }
                Action action;
                try
                {
                    BlockingCollection<Action>.TakeFromAny(new[] { queue, inputs }, out action);
                }
                catch (ArgumentException)
                {
                    break;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    _out.WriteLine("Error: " + e.Message);
                }
            }
        }

        public static void Quit()
        {
            _queue.CompleteAdding();
            _inputs.CompleteAdding();
        }

        // Prints a line at once: a toast, or what would open.
        public static void Show(string line) => _out.WriteLine(line);

        // Asks for a line of text, such as a file's path; an empty line answers null.
        public static Task<string> Ask(string title, string message) => Add(title, message);

        public static Task<string> Alert(string title, string message, params string[] buttons) => Add(title, message, buttons.Where(b => b != null).ToArray());

        static Task<string> Add(string title, string message, params string[] buttons)
        {
            var prompt = new Prompt { Title = title, Message = message, Buttons = buttons, Answer = new TaskCompletionSource<string>() };
            lock (Prompts) Prompts.Add(prompt);
            return prompt.Answer.Task;
        }

        static void Answer(Prompt prompt, string answer)
        {
            lock (Prompts) Prompts.Remove(prompt);
            prompt.Answer.TrySetResult(answer);
        }

        static void Handle(Application app, string text)
        {
            var line = text.Trim();
            _dirty = true;
            Prompt prompt;
            lock (Prompts) prompt = Prompts.LastOrDefault();
            if (prompt != null && prompt.Buttons.Length == 0) Answer(prompt, line == "" || line == "back" ? null : line);
            else if (line == "back" && prompt != null) Answer(prompt, prompt.Buttons.Last());
            else if (line == "back") Back(app);
            else if (line == "menu" && app.MainPage is MasterDetailPage master) master.IsPresented = true;
            else if (line != "")
            {
                var parts = text.TrimStart().Split(new[] { ' ' }, 2);
                if (int.TryParse(parts[0], out var n) && n >= 1 && n <= Targets.Count) Targets[n - 1](parts.Length > 1 ? parts[1] : null);
                else _out.WriteLine("Type a number to tap, 'N text' to type, back, menu, or an empty line to refresh.");
            }
        }

        /// <summary>
        /// A modal page is removed here without first asking its own back handling. In
        /// Xamarin.Forms, a back press goes to the modal page, whose default handling pops it.
        /// </summary>
        static void Back(Application app)
        {
            if (Popups.Count > 0)
            {
                var popup = Popups.Last();
                if (!popup.SendBackButtonPressed()) Popups.Remove(popup);
            }
            else if (Navigator.Modals.Count > 0) Navigator.Modals.RemoveAt(Navigator.Modals.Count - 1);
            else if (!app.MainPage.SendBackButtonPressed()) Quit();
        }

        static Page Current(Page page) => page is MasterDetailPage master ? Current(master.IsPresented ? master.Master : master.Detail)
            : page is NavigationPage navigation ? Current(navigation.CurrentPage) : page;

        static List<Page> Visible(Application app) => new[] { Current(app.MainPage) }.Concat(Navigator.Modals).Concat(Popups).ToList();

        // Tells each page that has come into view that it appears; answers whether any did.
        static bool Appear(Application app)
        {
            var visible = Visible(app);
            var appearing = visible.Except(_shown).ToList();
            _shown = visible;
            // Pages that leave view never get a disappearing call here, unlike Xamarin.Forms,
            // which sends Disappearing when a page is popped or covered.
            foreach (var page in appearing) page.SendAppearing();
            return appearing.Count > 0;
        }

        static void Render(Application app)
        {
            Targets.Clear();
            var lines = new List<string>();
            Prompt prompt;
            lock (Prompts) prompt = Prompts.LastOrDefault();
            if (prompt != null)
            {
                lines.Add($"--- {prompt.Title} ---");
                lines.Add(prompt.Message);
                foreach (var button in prompt.Buttons) lines.Add($"[{Target(_ => Answer(prompt, button))}] {button}");
            }
            else
            {
                var page = Visible(app).Last();
                lines.Add($"--- {page.Title ?? page.GetType().Name} ---");
                foreach (var item in page.ToolbarItems) lines.Add($"[{Target(_ => item.SendClicked())}] {item.Text}");
                Walk(page, lines, null);
            }
            _out.WriteLine(string.Join(Environment.NewLine, lines.Where(l => l != null)) + Environment.NewLine);
        }

        static int Target(Action<string> action)
        {
            Targets.Add(action);
            return Targets.Count;
        }

        static void Walk(BindableObject element, List<string> lines, List<string> row)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible) return;
            var text = Describe(element);
            var tap = Tap(element);
            if (tap != null) lines.Add($"{(row == null ? "" : "    ")}[{Target(tap)}] {text ?? "(" + element.GetType().Name + ")"}");
            else if (text != null) (row ?? lines).Add(text);
            if (element is ListView list)
            {
                // Only the header and the cells are printed. A ListView footer, which
                // Xamarin.Forms shows, is left out.
                Walk(list.Header as BindableObject, lines, row);
                foreach (var cell in list.Cells)
                {
                    var index = lines.Count;
                    var texts = new List<string>();
                    var number = Target(_ => list.SendItemTapped(cell.BindingContext));
                    lines.Add(null);
                    Walk(cell, lines, texts);
                    lines[index] = $"[{number}] {string.Join(" | ", texts)}";
                }
            }
            else
            {
                foreach (var child in element.LogicalChildren) Walk(child, lines, row);
            }
        }

        static Action<string> Tap(BindableObject element)
        {
            switch (element)
            {
                case Entry entry:
                    return text => entry.Text = text ?? entry.Text;
                case IButtonController button:
                    return _ => button.SendClicked();
                case View view when view.GestureRecognizers.Count > 0:
                    return _ => view.GestureRecognizers.ToList().ForEach(g => g.SendTapped(view));
                default:
                    return null;
            }
        }

        static string Describe(BindableObject element)
        {
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    return string.IsNullOrEmpty(text) ? null : text;
                case Entry entry:
                    return "Entry: " + entry.Text;
                case Button button:
                    return button.Text;
                case ProgressBar bar:
                    return $"Progress: {bar.Progress * 100:0}%";
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "(busy)" : null;
                case Layout _:
                case ListView _:
                    return null;
            }
            var image = element.GetType().GetProperty("Source") ?? element.GetType().GetProperty("ImageName");
            if (image != null) return $"({image.GetValue(element)})";
            return element is View && element.GetType().Assembly != typeof(View).Assembly ? $"({element.GetType().Name})" : null;
        }
    }
}
