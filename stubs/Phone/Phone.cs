// Stands in for the phone: starts new App() on its UI thread, turns typed commands into a finger's taps and prints the
// screen as text after each one (the top page, its visible elements in order, an open popup and what the device was asked).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using Syncfusion.ListView.XForms;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfMaps.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;

public class Phone
{
    readonly UiThread ui = new UiThread();

    public Phone(string host)
    {
        Lanvidex.App.WebsiteHostUrl = host;
        ui.Run(() => new Lanvidex.App());
    }

    public static void Main(string[] args)
    {
        var phone = new Phone(args.Length > 0 ? args[0] : Lanvidex.App.WebsiteHostUrl);
        Console.Write(phone.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(phone.Do(line.Trim()));
    }

    // One command: tap NAME [N], type NAME TEXT, toggle NAME, select NAME N|yyyy-mm-dd, pull NAME, back.
    public string Do(string command)
    {
        var words = command.Split(new[] { ' ' }, 2);
        var rest = words.Length > 1 ? words[1] : "";
        string missing = null;
        ui.Run(() =>
        {
            var space = words[0] == "type" ? rest.IndexOf(' ') : rest.LastIndexOf(' ');
            var name = space > 0 ? rest.Substring(0, space) : rest;
            var arg = space > 0 ? rest.Substring(space + 1) : "";
            var target = words[0] == "type" ? Find(name) : Find(rest) ?? Find(name);
            switch (words[0])
            {
                case "back": Finger.Back(); return;
                case "type" when target is InputView input: Finger.Type(input, arg); return;
                case "tap" when target is SfListView list && int.TryParse(arg, out var item): Finger.Tap(list, item); return;
                case "tap" when target is View view: Finger.Tap(view); return;
                case "toggle" when target is Switch toggle: Finger.Toggle(toggle); return;
                case "pull" when target is SfPullToRefresh pull: Finger.Pull(pull); return;
                case "select" when target is SfTabView tabs: Finger.Select(tabs, int.Parse(arg)); return;
                case "select" when target is SfSegmentedControl segments: Finger.Select(segments, int.Parse(arg)); return;
                case "select" when target is SfCalendar calendar: Finger.Select(calendar, DateTime.Parse(arg, CultureInfo.InvariantCulture)); return;
            }
            missing = "? cannot " + command + "\n";
        });
        return missing ?? Screen();
    }

    // What the device said since the last screen, then the screen.
    public string Screen()
    {
        var text = new StringBuilder();
        ui.Run(() =>
        {
            var page = ((NavigationPage)Application.Current.MainPage).CurrentPage;
            text.AppendLine("== " + page.Title + " ==");
            Render(page, text);
            if (SfPopupLayout.Opened != null)
            {
                text.AppendLine("-- " + SfPopupLayout.Opened.PopupView.HeaderTitle + " --");
                Render(SfPopupLayout.Opened, text);
            }
        });
        return string.Concat(Log.Take().Select(l => l + "\n")) + text;
    }

    static IEnumerable<Element> Shown(Element e)
    {
        if (e is VisualElement v && !v.IsVisible) return Enumerable.Empty<Element>();
        var kids = e is SfTabView tabs ? new Element[] { tabs.Items[tabs.SelectedIndex].Content } : e is SfListView ? new Element[0] : e.Kids;
        return new[] { e }.Concat(kids.Where(k => k != null).SelectMany(Shown));
    }

    static Element Find(string name) =>
        (SfPopupLayout.Opened == null ? Enumerable.Empty<Element>() : Shown(SfPopupLayout.Opened))
            .Concat(Shown(((NavigationPage)Application.Current.MainPage).CurrentPage))
            .FirstOrDefault(e => e.StyleId == name || (e as Button)?.Text == name || (e as Label)?.Text == name);

    static void Render(Element root, StringBuilder text)
    {
        foreach (var e in Shown(root))
        {
            var line = e switch
            {
                Label label => label.Text,
                Button button => "[" + button.Text + "]",
                InputView input => input.StyleId + ": " + input.Text + "_ (" + input.Placeholder + ")",
                Switch toggle => toggle.StyleId + ": " + (toggle.IsToggled ? "on" : "off"),
                SfBusyIndicator busy => busy.IsBusy ? "…" : null,
                SfPullToRefresh pull => pull.IsRefreshing ? "↻" : null,
                Image image => "<" + image.Source + ">",
                SfCalendar calendar => "calendar " + calendar.SelectedDate.ToString("yyyy-MM-dd"),
                SfTabView tabs => string.Join(" | ", tabs.Items.Select((t, i) => i == tabs.SelectedIndex ? "[" + t.Title + "]" : t.Title)),
                SfSegmentedControl segments => string.Join(" | ", segments.ItemsSource.Cast<SfSegmentItem>().Select((s, i) => i == segments.SelectedIndex ? "[" + s.Text + "]" : s.Text)),
                ImageryLayer map => $"map {map.GeoCoordinates.X}, {map.GeoCoordinates.Y}" + string.Concat(map.Markers.Select(m => $" marker {m.Label} {m.Latitude}, {m.Longitude}")),
                SfListView list => string.Concat(list.Kids.Select((item, i) => i + ". " + string.Join(" | ", Lines(item)) + "\n")).TrimEnd('\n'),
                _ => null
            };
            if (!string.IsNullOrEmpty(line)) text.AppendLine(line);
        }
    }

    static IEnumerable<string> Lines(Element item)
    {
        var text = new StringBuilder();
        Render(item, text);
        return text.ToString().Split('\n').Where(l => l.Length > 0);
    }
}
