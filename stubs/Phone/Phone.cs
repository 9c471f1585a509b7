// Stand-in for the phone that runs the Android head (002_SyneTroDroid): it launches the application and the
// launcher activity as Android does, prints the current page as text (title, toolbar, each visible element
// with its x:Name or text, entries' values, list items with their index and the images their data shows,
// the colours that data bindings give labels, open dialogs and popups) and
// carries out the user's commands: show, tap, type, pick, toggle, search, back, menu, answer, js, finger, push,
// offline, online, home, open, drag. A command reaches only what the user can see: nothing hidden, nothing behind
// an open menu, popup or dialog. Everything that touches the app runs on the app's main thread. PhoneProcess runs it
// in a process of its own, and `restart` starts that process afresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AndroidScreen = Xamarin.Forms.Platform.Android.Screen;

namespace SyneTro.Phone
{
    public class Phone
    {
        readonly object bus = new object();
        readonly Dictionary<Element, string> names = new Dictionary<Element, string>();
        readonly List<(Element owner, object item, Element view)> items = new List<(Element, object, Element)>();
        Activity activity;
        bool background;

        public Phone(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
        }

        public string DataFolder { get; }

        /// <summary>Lines that the app's stand-ins show on the screen (toasts, loading, files, ...).</summary>
        public event Action<string> Shown;

        public void Start()
        {
            Directory.CreateDirectory(DataFolder);
            System.Environment.SetEnvironmentVariable("HOME", DataFolder);
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            MessagingCenter.Subscribe<object, string>(bus, "Phone.Show", (sender, text) => Shown?.Invoke(text));
            var assembly = typeof(SyneTro.Droid.MainActivity).Assembly;
            Looper.MainLooper.Run(() =>
            {
                var appType = assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
                if (appType != null)
                    ((Android.App.Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer)).OnCreate();
                var launcher = assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                activity = (Activity)Activator.CreateInstance(launcher);
                activity.PerformLaunch(null);
                return true;
            });
            Settle();
        }

        public void Stop()
        {
            if (activity != null)
                Looper.MainLooper.Run(() => { activity.PerformStop(); return true; });
        }

        public string Execute(string command)
        {
            var words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return Screen();
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string result;
            try
            {
                if (background && !new[] { "show", "home", "open", "finger", "push", "offline", "online" }.Contains(words[0]))
                    throw new InvalidOperationException("the app is in the background: open it first");
                result = words[0] switch
                {
                    "show" => null,
                    "tap" => OnMain(() => Tap(rest)),
                    "type" => OnMain(() => Type(rest)),
                    "pick" => OnMain(() => Pick(rest)),
                    "toggle" => OnMain(() => Toggle(rest)),
                    "back" => OnMain(Back),
                    "menu" => OnMain(Menu),
                    "answer" => OnMain(() => Answer(rest)),
                    "js" => Js(rest),
                    "finger" => Send("Phone.Finger", rest == "ok"),
                    "push" => Send("Phone.Push", SplitTwo(rest)),
                    "offline" => Online(false),
                    "online" => Online(true),
                    "home" => OnMain(Home),
                    "open" => OnMain(Open),
                    "search" => OnMain(() => Search(rest)),
                    "drag" => OnMain(() => Drag(rest)),
                    _ => "unknown command: " + words[0]
                };
            }
            catch (Exception ex)
            {
                result = "error: " + (ex.InnerException ?? ex).Message;
            }
            Settle();
            return (result == null ? "" : result + "\n") + Screen();
        }

        public string Screen()
        {
            return OnMain(() =>
            {
                AndroidScreen.Refresh();
                var text = new StringBuilder();
                Render(text);
                return text.ToString();
            });
        }

        static T OnMain<T>(Func<T> function) { return Looper.MainLooper.Run(function); }

        static void Settle()
        {
            for (int i = 0; i < 3; i++)
            {
                Thread.Sleep(150);
                Looper.MainLooper.Run(() => { AndroidScreen.Refresh(); return true; });
            }
        }

        /// <summary>The phone's network. Offline, the app's web requests find no network (no proxy answers at port 0) and
        /// its socket drops and connects no more (TcpClient follows Xamarin.Essentials' Connectivity).</summary>
        string Online(bool online)
        {
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = online ? network : new WebProxy("http://127.0.0.1:0");
            // Connectivity listens from its first use; before the app's start, nothing has used it yet.
            RuntimeHelpers.RunClassConstructor(typeof(Xamarin.Essentials.Connectivity).TypeHandle);
            return Send("Phone.Online", online);
        }

        static readonly IWebProxy network = HttpClient.DefaultProxy;

        string Send<T>(string message, T value)
        {
            OnMain(() => { MessagingCenter.Send<object, T>(bus, message, value); return true; });
            return null;
        }

        static string[] SplitTwo(string text)
        {
            var parts = text.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            return new[] { parts.ElementAtOrDefault(0) ?? "", parts.ElementAtOrDefault(1) ?? "" };
        }

        // ---- the screen ----

        void Render(StringBuilder text)
        {
            names.Clear();
            items.Clear();
            if (background)
            {
                text.AppendLine("(home screen: the app is in the background)");
                return;
            }
            var pages = AndroidScreen.VisiblePages;
            if (pages.Count == 0)
            {
                text.AppendLine("(no page)");
                return;
            }
            var top = pages.LastOrDefault(p => p is ContentPage) ?? pages.Last();
            var flyout = pages.OfType<FlyoutPage>().FirstOrDefault();
            if (flyout != null && flyout.IsPresented)
                top = flyout.Flyout;
            text.AppendLine("== " + (top.Title ?? top.GetType().Name) + " ==");
            if (top == flyout?.Flyout)
                text.AppendLine("(menu open)");
            foreach (var tabs in pages.OfType<TabbedPage>())
                text.AppendLine("tabs: " + string.Join(" ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]*" : "[" + c.Title + "]")));
            var toolbar = pages.SelectMany(p => p.ToolbarItems).ToList();
            if (toolbar.Count > 0)
                text.AppendLine("toolbar: " + string.Join(" ", toolbar.Select(t => "[" + t.Text + "]")));
            if (AndroidScreen.IsBusy)
                text.AppendLine("(busy)");
            var bar = activity?.Window?.StatusBarColor;
            if (bar.HasValue && bar.Value.A != 0)
                text.AppendLine($"status bar: #{bar.Value.R:X2}{bar.Value.G:X2}{bar.Value.B:X2}");
            if (top is VisualElement flow && ((IVisualElementController)flow).EffectiveFlowDirection.IsRightToLeft())
                text.AppendLine("(right to left)");
            Name(top);
            RenderElement(text, top, 0);
            foreach (var popup in Popups())
            {
                text.AppendLine("-- popup " + popup.GetType().Name + " --");
                Name(popup);
                RenderElement(text, popup, 1);
            }
            lock (AndroidScreen.Dialogs)
            {
                foreach (var dialog in AndroidScreen.Dialogs)
                {
                    switch (dialog)
                    {
                        case AlertArguments a:
                            text.AppendLine($"-- alert: {a.Title}: {a.Message} [{a.Accept}]" + (a.Cancel != null ? $" [{a.Cancel}]" : ""));
                            break;
                        case ActionSheetArguments s:
                            text.AppendLine($"-- choose: {s.Title} " + string.Join(" ", s.Buttons.Concat(new[] { s.Destruction, s.Cancel }).Where(b => b != null).Select(b => "[" + b + "]")));
                            break;
                        case PromptArguments p:
                            text.AppendLine($"-- prompt: {p.Title}: {p.Message} [{p.Accept}] [{p.Cancel}]");
                            break;
                    }
                }
            }
        }

        static IEnumerable<Page> Popups()
        {
            return Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack;
        }

        /// <summary>Names elements by the fields of the page or view that holds them (its x:Names).</summary>
        void Name(Element owner)
        {
            foreach (var field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(owner) is Element element && element != owner && !names.ContainsKey(element))
                    names[element] = field.Name;
            }
        }

        void RenderElement(StringBuilder text, Element element, int depth, bool inItem = false)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is ContentView || element is Page)
                Name(element);
            string indent = new string(' ', 2 * depth);
            string describe = Describe(element);
            // In list items an image that its data shows (a closed symbol's moon) prints its file: (ic_moon).
            if (describe == null && inItem && element is Image image && image.Source is FileImageSource file && DataBinding(image, VisualElement.IsVisibleProperty) != null)
                describe = "(" + file.File + ")";
            names.TryGetValue(element, out var name);
            if (name == null && Nameless(element, inItem) is string made)
            {
                names[element] = name = Unique(made);
                describe = describe ?? "[image]";
            }
            if (describe != null)
                text.AppendLine(indent + (name != null ? name + ": " : "") + describe);
            else if (name != null && IsList(element))
                text.AppendLine(indent + name + ":");
            // A label coloured by a binding to its data (tick, profit) prints the colour on a line of its own.
            if (describe != null && element is Label && DataColor(element, Label.TextColorProperty) is string colour)
                text.AppendLine(indent + "  (colour " + colour + ")");
            if (element is Page && !(element is ContentPage))
                return;
            int childDepth = describe != null || name != null ? depth + 1 : depth;
            foreach (var (item, view) in ItemsOf(element))
            {
                items.Add((element, item, view));
                text.AppendLine(indent + "  #" + items.Count + (view == null ? " " + item : ""));
                if (view != null)
                    RenderElement(text, view, childDepth + 1, true);
            }
            if (element is ItemsView || element is ListView)
                return;
            foreach (var child in ((IElementController)element).LogicalChildren)
                if (!items.Any(i => i.view == child))
                    RenderElement(text, child, childDepth, inItem);
        }

        static readonly MethodInfo contextOf = typeof(BindableObject).GetMethod("GetContext", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>The binding of the property to the element's data; null when a literal, resource, style or other source sets it.</summary>
        static Binding DataBinding(BindableObject element, BindableProperty property)
        {
            var context = contextOf.Invoke(element, new object[] { property });
            var binding = context?.GetType().GetField("Binding", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(context) as Binding;
            return binding?.Source == null ? binding : null;
        }

        /// <summary>The colour that a binding to the element's data gives the property, as #RRGGBB.</summary>
        static string DataColor(BindableObject element, BindableProperty property)
        {
            var color = (Color)element.GetValue(property);
            if (DataBinding(element, property) == null || color.IsDefault)
                return null;
            return "#" + string.Concat(new[] { color.R, color.G, color.B }.Select(c => ((int)Math.Round(c * 255)).ToString("X2")));
        }

        /// <summary>
        /// The name that a visible control without x:Name goes by: an image button, or an image that alone shows what a tap
        /// reaches outside list items, by its image's file; a switch, check box or text box by the data that its value is bound to,
        /// a search bar by its search command's.
        /// </summary>
        static string Nameless(Element element, bool inItem)
        {
            switch (element)
            {
                case ImageButton button:
                    return (button.Source as FileImageSource)?.File;
                case Image image when !inItem && Ancestors(image).OfType<View>().FirstOrDefault(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) is View tappable
                    && !Tree(tappable).Any(e => !string.IsNullOrEmpty(e.GetType().GetProperty("Text", typeof(string))?.GetValue(e) as string)):
                    return (image.Source as FileImageSource)?.File;
                case Switch toggle:
                    return DataBinding(toggle, Switch.IsToggledProperty)?.Path;
                case CheckBox check:
                    return DataBinding(check, CheckBox.IsCheckedProperty)?.Path;
                case SearchBar search:
                    return (DataBinding(search, SearchBar.SearchCommandProperty) ?? DataBinding(search, InputView.TextProperty))?.Path;
                case InputView input:
                    return DataBinding(input, InputView.TextProperty)?.Path;
            }
            return null;
        }

        /// <summary>The name, or the name with #2, #3, ... when other controls on the screen go by it already.</summary>
        string Unique(string name)
        {
            var taken = new HashSet<string>(names.Values);
            int n = 1;
            while (taken.Contains(n == 1 ? name : name + "#" + n))
                n++;
            return n == 1 ? name : name + "#" + n;
        }

        static IEnumerable<Element> Ancestors(Element element)
        {
            for (var e = element; e != null && !(e is Page); e = e.Parent)
                yield return e;
        }

        static bool IsList(Element element)
        {
            return element is ListView || element is ItemsView || element.GetType().Name == "SfListView";
        }

        static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    var value = label.Text ?? label.FormattedText?.ToString();
                    return string.IsNullOrEmpty(value) ? null : "\"" + value + "\"";
                case Button button:
                    return "[" + button.Text + "]";
                case ImageButton _:
                    return "[image button]";
                case Entry entry:
                    return "entry \"" + entry.Text + "\"" + (string.IsNullOrEmpty(entry.Text) && entry.Placeholder != null ? " (" + entry.Placeholder + ")" : "");
                case Editor editor:
                    return "editor \"" + editor.Text + "\"";
                case SearchBar search:
                    return "search \"" + search.Text + "\"";
                case Switch toggle:
                    return "switch " + (toggle.IsToggled ? "on" : "off");
                case CheckBox check:
                    return "check " + (check.IsChecked ? "on" : "off");
                case Picker picker:
                    return "picker \"" + picker.SelectedItem + "\" of " + string.Join(", ", picker.Items);
                case DatePicker date:
                    return "date " + date.Date.ToString("yyyy-MM-dd");
                case TimePicker time:
                    return "time " + time.Time;
                case Xamarin.Forms.WebView web:
                    return "web " + ((web.Source as UrlWebViewSource)?.Url ?? (web.Source as HtmlWebViewSource)?.Html);
                case ActivityIndicator busy:
                    return busy.IsRunning ? "(busy)" : null;
            }
            var type = element.GetType();
            if (type.Assembly == typeof(View).Assembly)
                return null;
            var text = type.GetProperty("Text", typeof(string));
            if (text != null)
                return "[" + text.GetValue(element) + "]";
            var number = type.GetProperty("Value");
            if (number != null && number.PropertyType != typeof(object) && !(element is Layout))
                return type.Name + " " + number.GetValue(element);
            return null;
        }

        static IEnumerable<(object item, Element view)> ItemsOf(Element element)
        {
            if (element is ListView list)
            {
                var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                for (int i = 0; i < cells.Count; i++)
                {
                    var cell = cells[i];
                    yield return (cell.BindingContext, cell is ViewCell viewCell ? (Element)viewCell.View : cell is TextCell textCell ? new Label { Text = textCell.Text + " " + textCell.Detail } : null);
                }
            }
            else if (element is ItemsView itemsView && itemsView.ItemsSource != null)
            {
                foreach (var item in itemsView.ItemsSource)
                {
                    var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : itemsView.ItemTemplate;
                    var view = template?.CreateContent() as View;
                    if (view != null)
                        view.BindingContext = item;
                    yield return (item, view);
                }
            }
            else if (element.GetType().Name == "SfListView" && element is Layout<View> layout)
            {
                foreach (var child in layout.Children)
                    yield return (child.BindingContext, child);
            }
        }

        // ---- finding and acting ----

        /// <summary>What the command names, where the user can reach it: refused when it is hidden (itself or a parent),
        /// or covered by an open dialog, popup or menu.</summary>
        Element Find(string what)
        {
            Screen();
            lock (AndroidScreen.Dialogs)
                if (AndroidScreen.Dialogs.Count > 0)
                    throw new InvalidOperationException("a dialog is open: answer it");
            var surfaces = Surfaces();
            var found = Lookup(what, surfaces);
            if (!Reachable(found, surfaces))
                throw new InvalidOperationException(what + " is hidden or covered");
            return found;
        }

        Element Lookup(string what, List<Element> surfaces)
        {
            var key = what.TrimStart('#');
            if (int.TryParse(key, out int index) && index >= 1 && index <= items.Count)
                return items[index - 1].view ?? items[index - 1].owner;
            // "#k/text": the element showing that text inside list item k.
            int slash = what.IndexOf('/');
            if (what.StartsWith("#") && slash > 1 && int.TryParse(what.Substring(1, slash - 1), out int at) && at >= 1 && at <= items.Count && items[at - 1].view != null)
                return Tree(items[at - 1].view).FirstOrDefault(e => string.Equals(TextOf(e)?.Trim(), what.Substring(slash + 1), StringComparison.OrdinalIgnoreCase))
                    ?? throw new InvalidOperationException("item " + at + " shows no " + what.Substring(slash + 1));
            var named = names.Where(n => n.Value == what).Select(n => n.Key).OrderBy(e => !Reachable(e, surfaces)).FirstOrDefault();
            if (named != null)
                return named;
            var pages = AndroidScreen.VisiblePages;
            var toolbar = pages.SelectMany(p => p.ToolbarItems).FirstOrDefault(t => t.Text == what && Reachable(t, surfaces));
            if (toolbar != null)
                return toolbar;
            var tab = pages.OfType<TabbedPage>().SelectMany(t => t.Children).FirstOrDefault(c => c.Title == what && Reachable(c, surfaces));
            if (tab != null)
                return tab;
            // A button wins over a label of the same text (a page titled like its button); a span goes by its own text.
            Element match = null;
            foreach (var element in All().Where(e => Reachable(e, surfaces)))
            {
                var spans = (element as Label)?.FormattedText?.Spans ?? Enumerable.Empty<Span>();
                foreach (var e in new[] { element }.Concat(spans))
                {
                    var text = TextOf(e);
                    if (text != null && string.Equals(text.Trim(), what, StringComparison.OrdinalIgnoreCase))
                    {
                        if (e is Button)
                            return e;
                        match = match ?? e;
                    }
                }
            }
            return match ?? throw new InvalidOperationException("nothing on screen is called " + what);
        }

        static string TextOf(Element element)
        {
            return element.GetType().GetProperty("Text", typeof(string))?.GetValue(element) as string ?? Nameless(element, false);
        }

        /// <summary>
        /// The parts of the screen that a finger reaches: the top popup; else the open menu; else the pages on screen (the
        /// menu's page only while it is open), or the popup of a popup layout that is open on them.
        /// </summary>
        static List<Element> Surfaces()
        {
            var popup = Popups().LastOrDefault();
            if (popup != null)
                return new List<Element> { popup };
            var pages = AndroidScreen.VisiblePages;
            var flyout = pages.OfType<FlyoutPage>().FirstOrDefault();
            if (flyout?.IsPresented == true)
                return new List<Element> { flyout.Flyout };
            var shown = pages.Where(p => p != flyout?.Flyout).Cast<Element>().ToList();
            var open = shown.OfType<ContentPage>().SelectMany(Tree).Where(e => e.GetType().Name == "SfPopupLayout" && (bool)e.GetType().GetProperty("IsOpen").GetValue(e))
                .Select(e => (Element)e.GetType().GetProperty("PopupView").GetValue(e)).ToList();
            return open.Count > 0 ? open : shown;
        }

        /// <summary>Whether the element and each of its parents up to a reachable surface are visible.</summary>
        bool Reachable(Element element, List<Element> surfaces)
        {
            for (var e = element; e != null; e = items.FirstOrDefault(i => i.view == e).owner ?? e.Parent)
            {
                if (e is VisualElement visual && !visual.IsVisible)
                    return false;
                if (surfaces.Contains(e))
                    return true;
            }
            return false;
        }

        IEnumerable<Element> All()
        {
            foreach (var entry in items.Where(i => i.view != null))
                foreach (var e in Tree(entry.view))
                    yield return e;
            // Reachable leaves out what the open menu or a popup covers.
            foreach (var page in Popups().Concat(AndroidScreen.VisiblePages.Where(p => p is ContentPage).Reverse()))
                foreach (var e in Tree(page))
                    yield return e;
        }

        static IEnumerable<Element> Tree(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var e in Tree(child))
                    yield return e;
        }

        string Tap(string what)
        {
            var element = Find(what);
            var key = what.TrimStart('#');
            if (int.TryParse(key, out int index) && index >= 1 && index <= items.Count)
                return TapItem(items[index - 1]);
            switch (element)
            {
                case Page tab when tab.Parent is TabbedPage tabs:
                    tabs.CurrentPage = tab;
                    return null;
                case ToolbarItem tool:
                    ((IMenuItemController)tool).Activate();
                    return null;
                case Button button:
                    button.SendPressed();
                    button.SendClicked();
                    button.SendReleased();
                    return null;
                case ImageButton image:
                    image.SendClicked();
                    return null;
                case Span span when span.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tapped:
                    tapped.SendTapped(span.Parent?.Parent as View);
                    return null;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                case CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    return null;
                case Entry entry:
                    // As on Android, the entry takes the tap and gets the focus (afresh: the app's Unfocus() has no platform here).
                    entry.SetValue(focused, false);
                    entry.SetValue(focused, true);
                    return null;
            }
            if (Invoke(element, "SendClicked") || Invoke(element, "SendTapped"))
                return null;
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return null;
                }
                var entry = items.FirstOrDefault(i => i.view == e);
                if (entry.owner != null)
                    return TapItem(entry);
            }
            return "nothing happens when " + what + " is tapped";
        }

        /// <summary>The key that sets VisualElement.IsFocused, as the platform does when a view takes or loses the focus.</summary>
        static readonly BindablePropertyKey focused = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);

        static bool Invoke(object target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray());
            if (m == null)
                return false;
            m.Invoke(target, args);
            return true;
        }

        string TapItem((Element owner, object item, Element view) entry)
        {
            switch (entry.owner)
            {
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    int index = cells.GetGlobalIndexOfItem(entry.item);
                    list.NotifyRowTapped(index, cells[index]);
                    return null;
                case SelectableItemsView selectable:
                    selectable.SelectedItem = entry.item;
                    return null;
            }
            if (Invoke(entry.owner, "SendItemTapped", entry.item))
                return null;
            return "the list does not react to a tap";
        }

        /// <summary>Presses the search key of the keyboard that the search bar opened.</summary>
        string Search(string what)
        {
            if (!(Find(what) is SearchBar bar))
                return what + " is not a search bar";
            ((ISearchBarController)bar).OnSearchButtonPressed();
            return null;
        }

        /// <summary>Drags list item #a and drops it at the place of item #b of the same list.</summary>
        string Drag(string rest)
        {
            var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            foreach (var end in words)
                Find(end);
            var ends = words.Select(w => int.Parse(w.TrimStart('#')) - 1).ToArray();
            var from = items[ends[0]];
            var to = items[ends[1]];
            var source = from.owner.GetType().GetProperty("DataSource")?.GetValue(from.owner);
            var shown = (source?.GetType().GetProperty("DisplayItems")?.GetValue(source) as IEnumerable)?.Cast<object>().ToList();
            if (from.owner != to.owner || shown == null || !Invoke(from.owner, "SendDrop", shown.IndexOf(from.item), shown.IndexOf(to.item)))
                return "the list does not drag";
            return null;
        }

        /// <summary>
        /// Sets the whole text in one step, so TextChanged fires once rather than once per key as
        /// with a real keyboard.
        /// </summary>
        string Type(string rest)
        {
            var parts = rest.Split(' ', 2);
            var element = Find(parts[0]);
            var text = parts.Length > 1 ? parts[1] : "";
            switch (element)
            {
                case InputView input:
                    input.Text = text;
                    return null;
            }
            foreach (var name in new[] { "Text", "Value" })
            {
                var property = element.GetType().GetProperty(name);
                if (property != null && property.CanWrite)
                {
                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(element, type == typeof(object) ? double.Parse(text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture));
                    return null;
                }
            }
            if (Tree(element).OfType<InputView>().FirstOrDefault() is InputView inner)
            {
                // The user taps into the layout's entry, types and moves on.
                inner.SetValue(focused, true);
                inner.Text = text;
                inner.SetValue(focused, false);
                return null;
            }
            return parts[0] + " takes no text";
        }

        string Pick(string rest)
        {
            var parts = rest.Split(' ', 2);
            var element = Find(parts[0]);
            var choice = parts.Length > 1 ? parts[1] : "";
            switch (element)
            {
                case Picker picker:
                    int index = picker.Items.IndexOf(choice);
                    if (index < 0)
                        return choice + " is not in " + parts[0];
                    picker.SelectedIndex = index;
                    return null;
                case DatePicker date:
                    date.Date = DateTime.Parse(choice, System.Globalization.CultureInfo.InvariantCulture);
                    return null;
                case TimePicker time:
                    time.Time = TimeSpan.Parse(choice, System.Globalization.CultureInfo.InvariantCulture);
                    return null;
            }
            var type = element.GetType();
            var source = (type.GetProperty("ItemsSource")?.GetValue(element) as IEnumerable)?.Cast<object>().ToList();
            if (source != null)
            {
                var display = type.GetProperty("DisplayMemberPath")?.GetValue(element) as string;
                var item = source.FirstOrDefault(i => DisplayOf(i, display) == choice);
                if (item == null)
                    return choice + " is not in " + parts[0];
                var selectedIndex = type.GetProperty("SelectedIndex");
                if (selectedIndex != null && selectedIndex.CanWrite)
                    selectedIndex.SetValue(element, source.IndexOf(item));
                else
                    type.GetProperty("SelectedItem")?.SetValue(element, item);
                return null;
            }
            return parts[0] + " has nothing to pick";
        }

        static string DisplayOf(object item, string display)
        {
            if (item == null)
                return null;
            var property = string.IsNullOrEmpty(display) ? null : item.GetType().GetProperty(display);
            if (property != null)
                return property.GetValue(item)?.ToString();
            return (item.GetType().GetProperty("Text")?.GetValue(item) ?? item).ToString();
        }

        string Toggle(string what)
        {
            switch (Find(what))
            {
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                case CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    return null;
                case Element other when other.GetType().GetProperty("IsChecked") is PropertyInfo property:
                    var current = property.GetValue(other) as bool?;
                    property.SetValue(other, !(current ?? false));
                    return null;
                case Element row when Tree(row).OfType<CheckBox>().FirstOrDefault() is CheckBox inner:
                    inner.IsChecked = !inner.IsChecked;
                    return null;
            }
            return what + " is not a switch";
        }

        string Back()
        {
            var popups = Rg.Plugins.Popup.Services.PopupNavigation.Instance;
            if (popups.PopupStack.Count > 0)
                popups.PopAsync();
            else
                activity.OnBackPressed();
            return null;
        }

        /// <summary>The user goes to the home screen: the activity stops and the app sleeps in the background.</summary>
        string Home()
        {
            if (background)
                return "the app is in the background";
            background = true;
            activity.PerformHome();
            return null;
        }

        /// <summary>The user opens the app again from the launcher: the activity starts again and the app resumes.</summary>
        string Open()
        {
            if (!background)
                return "the app is open";
            background = false;
            activity.PerformOpen();
            return null;
        }

        string Menu()
        {
            var flyout = AndroidScreen.VisiblePages.OfType<FlyoutPage>().FirstOrDefault();
            if (flyout == null)
                return "this page has no menu";
            flyout.IsPresented = !flyout.IsPresented;
            return null;
        }

        string Answer(string button)
        {
            object dialog;
            lock (AndroidScreen.Dialogs)
                dialog = AndroidScreen.Dialogs.LastOrDefault();
            switch (dialog)
            {
                case AlertArguments alert:
                    // Any text other than the accept button counts as cancel, even text that the
                    // dialog does not show.
                    alert.SetResult(button == alert.Accept);
                    return null;
                case ActionSheetArguments sheet:
                    sheet.SetResult(button);
                    return null;
                case PromptArguments prompt:
                    // The given text stands for what the user typed and is accepted at once; only
                    // the cancel button's text gives null.
                    prompt.SetResult(button == prompt.Cancel ? null : button);
                    return null;
            }
            return "no dialog is open";
        }

        /// <summary>Plays the chart page's script: calls the jsBridge object that the web view renderer registered.</summary>
        string Js(string rest)
        {
            var args = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var renderer = OnMain(() => AndroidScreen.Renderers.Values.OfType<WebViewRenderer>().FirstOrDefault());
            if (renderer?.Control == null || !renderer.Control.JavascriptInterfaces.TryGetValue("jsBridge", out var bridge))
                return "no chart page is on screen";
            var method = bridge.GetType().GetMethods().First(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == "invokeAction");
            int before = renderer.Control.EvaluatedScripts.Count;
            var result = Task.Run(() => method.Invoke(bridge, new object[] { args.ElementAtOrDefault(0) ?? "", args.ElementAtOrDefault(1) ?? "", args.ElementAtOrDefault(2) ?? "" })).Result;
            Settle();
            var evaluated = OnMain(() => renderer.Control.EvaluatedScripts.Skip(before).ToList());
            return "returned: " + result + string.Concat(evaluated.Select(s => "\nevaluated: " + s));
        }
    }
}
