// Stands in for Xamarin.Forms and the phone's OS under it: only the types and members that src/ and its XAML use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class Element
    {
        Element parent;
        object context;
        bool ownContext;
        internal readonly Dictionary<string, string> Bindings = new Dictionary<string, string>();
        internal readonly Dictionary<string, Element> Names = new Dictionary<string, Element>();

        public string StyleId { get; set; }
        public Element Parent { get => parent; set { parent = value; Rebind(); } }
        public object BindingContext
        {
            get => ownContext ? context : parent?.BindingContext;
            set { context = value; ownContext = true; Rebind(); }
        }
        public virtual IEnumerable<Element> Kids => Enumerable.Empty<Element>();

        public T FindByName<T>(string name) => Names.TryGetValue(name, out var e) ? (T)(object)e : default(T);

        protected T Adopt<T>(T e) where T : Element
        {
            if (e != null) e.Parent = this;
            return e;
        }

        internal void Rebind()
        {
            foreach (var b in Bindings)
            {
                object value = BindingContext;
                foreach (var step in b.Value.Split('.'))
                    value = value?.GetType().GetProperty(step)?.GetValue(value);
                var property = GetType().GetProperty(b.Key);
                property.SetValue(this, Xaml.Extensions.Convert(value, property.PropertyType));
            }
            foreach (var kid in Kids) kid.Rebind();
        }

        internal virtual void Appeared()
        {
            foreach (var kid in Kids) kid.Appeared();
        }
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }
    public enum TextAlignment { Start, Center }
    public enum StackOrientation { Vertical, Horizontal }

    public struct Color
    {
        /// <summary>
        /// All four are the same empty default value and cannot be told apart, unlike
        /// Xamarin.Forms, where each is its own colour.
        /// </summary>
        public static readonly Color Black, White, Blue, Maroon;
    }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;
        public static implicit operator Thickness(string s)
        {
            var d = s.Split(',').Select(double.Parse).ToArray();
            return d.Length == 1 ? new Thickness { Left = d[0], Top = d[0], Right = d[0], Bottom = d[0] }
                : new Thickness { Left = d[0], Top = d[1], Right = d[d.Length - 2], Bottom = d[d.Length - 1] };
        }
    }

    public struct GridLength
    {
        public double Value;
        public bool IsAuto;
        /// <summary>
        /// A star size such as "*" or "2*" throws in double.Parse here, while Xamarin.Forms accepts
        /// star sizes as well as Auto and numbers.
        /// </summary>
        public static implicit operator GridLength(string s) => s == "Auto" ? new GridLength { IsAuto = true } : new GridLength { Value = double.Parse(s) };
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class ImageSource
    {
        string path;
        public static ImageSource FromUri(Uri uri) => new ImageSource { path = uri.ToString() };
        public static implicit operator ImageSource(Uri uri) => FromUri(uri);
        public static implicit operator ImageSource(string path) => new ImageSource { path = path };
        public override string ToString() => path;
    }

    public class AppLinkEntry { }

    public class VisualElement : Element
    {
        public bool IsVisible { get; set; } = true;
        public double WidthRequest { get; set; }
        public double HeightRequest { get; set; }
        public FlowDirection FlowDirection { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
    }

    public class View : VisualElement
    {
        internal int Row;
        public List<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    public class TapGestureRecognizer : Element
    {
        public event EventHandler Tapped;
        internal void SendTapped(View view) => Tapped?.Invoke(view, EventArgs.Empty);
    }

    public class DataTemplate
    {
        readonly Func<object> create;
        public DataTemplate(Func<object> create) { this.create = create; }
        public object CreateContent() => create();
    }

    public class ViewList : Collection<View>
    {
        readonly Element owner;
        public ViewList(Element owner) { this.owner = owner; }
        protected override void InsertItem(int index, View item)
        {
            base.InsertItem(index, item);
            item.Parent = owner;
        }
        /// <summary>
        /// The left (column) argument is ignored and only the row is kept, unlike Xamarin.Forms,
        /// which also sets the column.
        /// </summary>
        public void Add(View view, int left, int top)
        {
            Grid.SetRow(view, top);
            Add(view);
        }
    }

    [ContentProperty("Children")]
    public class Layout : View
    {
        public Layout() { Children = new ViewList(this); }
        public ViewList Children { get; }
        public Thickness Padding { get; set; }
        public override IEnumerable<Element> Kids => Children;
    }

    public class StackLayout : Layout
    {
        public StackOrientation Orientation { get; set; }
    }

    public class Grid : Layout
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public static void SetRow(View view, int row) => view.Row = row;
        public override IEnumerable<Element> Kids => Children.OrderBy(v => v.Row);
    }

    [ContentProperty("Content")]
    public class ContentView : View
    {
        View content;
        public View Content { get => content; set => content = Adopt(value); }
        public override IEnumerable<Element> Kids => content == null ? base.Kids : new[] { content };
    }

    public class ScrollView : ContentView { }

    public class Label : View
    {
        public string Text { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public event EventHandler Clicked;
        internal void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class TextChangedEventArgs : EventArgs { }

    public class InputView : View
    {
        string text;
        public string Placeholder { get; set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value;
                if (old != value) TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
    }

    public class Entry : InputView { }
    public class Editor : InputView { }
    public class SearchBar : InputView { }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value) => Value = value;
        public bool Value { get; }
    }

    public class Switch : View
    {
        bool toggled;
        public event EventHandler<ToggledEventArgs> Toggled;
        public bool IsToggled
        {
            get => toggled;
            set
            {
                if (toggled == value) return;
                toggled = value;
                Toggled?.Invoke(this, new ToggledEventArgs(value));
            }
        }
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task PopAsync();
        Task PopToRootAsync();
    }

    public class Page : VisualElement
    {
        internal NavigationPage Host;
        public string Title { get; set; }
        public virtual INavigation Navigation => Host;

        protected virtual void OnAppearing() { }

        internal virtual void SendAppearing()
        {
            OnAppearing();
            Appeared();
        }

        /// <summary>
        /// This stub only logs the alert and completes at once, unlike Xamarin.Forms, which shows a
        /// dialog and completes when it is dismissed.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Log.Say("! " + title + ": " + message);
            return Task.CompletedTask;
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View content;
        public View Content { get => content; set => content = Adopt(value); }
        public override IEnumerable<Element> Kids => content == null ? base.Kids : new[] { content };
    }

    public class NavigationPage : Page, INavigation
    {
        readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page root)
        {
            root.Host = this;
            stack.Add(root);
        }

        public Page CurrentPage => stack[stack.Count - 1];
        public Color BarBackgroundColor { get; set; }
        public Color BarTextColor { get; set; }
        public override INavigation Navigation => this;

        /// <summary>
        /// Both do nothing in this stub, unlike Xamarin.Forms, where they set attached properties
        /// that show the navigation bar and title the back button.
        /// </summary>
        public static void SetHasNavigationBar(Element page, bool value) { }
        public static void SetBackButtonTitle(Element page, string value) { }

        internal override void SendAppearing() => CurrentPage.SendAppearing();

        public Task PushAsync(Page page)
        {
            page.Host = this;
            stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync()
        {
            if (stack.Count > 1)
            {
                stack.RemoveAt(stack.Count - 1);
                CurrentPage.SendAppearing();
            }
            return Task.CompletedTask;
        }

        public Task PopToRootAsync()
        {
            stack.RemoveRange(1, stack.Count - 1);
            CurrentPage.SendAppearing();
            return Task.CompletedTask;
        }
    }

    public class Application : Element
    {
        Page mainPage;
        public Application() { Current = this; }
        public static Application Current { get; set; }
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        public Page MainPage
        {
            get => mainPage;
            set
            {
                mainPage = value;
                value.SendAppearing();
            }
        }
    }

    public static class Device
    {
        /// <summary>
        /// This stub only logs the address, unlike Xamarin.Forms, which hands it to the platform to
        /// open.
        /// </summary>
        public static void OpenUri(Uri uri) => Log.Say("» open " + uri);
        public static void BeginInvokeOnMainThread(Action action) => UiThread.Instance.Post(_ => action(), null);
    }
}
