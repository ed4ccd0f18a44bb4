// Stands in for the Syncfusion Xamarin controls that src/ uses: list view with its data source filter, busy indicator,
// pull to refresh, popup, calendar, maps, tab view and segmented control. They hold and raise what the app sets; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.DataSource
{
    public class DataSource
    {
        readonly Action refresh;
        public DataSource(Action refresh) { this.refresh = refresh; }
        public Predicate<object> Filter { get; set; }
        public void RefreshFilter() => refresh();
    }
}

namespace Syncfusion.ListView.XForms
{
    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData) { ItemData = itemData; }
        public object ItemData { get; }
    }

    public class SfListView : View
    {
        IEnumerable itemsSource;
        List<object> items = new List<object>();
        List<View> views = new List<View>();

        public DataTemplate ItemTemplate { get; set; }
        public Syncfusion.DataSource.DataSource DataSource { get; private set; }
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public override IEnumerable<Element> Kids => views;

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                // Unlike Syncfusion's list view, which follows changes to an observable collection
                // and accepts null, this stub copies the items only when ItemsSource is set or
                // RefreshFilter runs, and a null source throws.
                itemsSource = value;
                DataSource = new Syncfusion.DataSource.DataSource(Refresh);
                Refresh();
            }
        }

        void Refresh()
        {
            items = itemsSource.Cast<object>().Where(i => DataSource.Filter == null || DataSource.Filter(i)).ToList();
            views = items.Select(i =>
            {
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = i;
                view.Parent = this;
                return view;
            }).ToList();
        }

        internal void SendItemTapped(int index) => ItemTapped?.Invoke(this, new ItemTappedEventArgs(items[index]));
    }
}

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes { Gear, ZoomingTarget }

    public class SfBusyIndicator : View
    {
        public bool IsBusy { get; set; }
        public AnimationTypes AnimationType { get; set; }
        public double ViewBoxWidth { get; set; }
        public double ViewBoxHeight { get; set; }
        public Color TextColor { get; set; }
    }
}

namespace Syncfusion.SfPullToRefresh.XForms
{
    [ContentProperty("PullableContent")]
    public class SfPullToRefresh : View
    {
        View content;
        public bool IsRefreshing { get; set; }
        public View PullableContent { get => content; set => content = Adopt(value); }
        public event EventHandler Refreshing;
        public override IEnumerable<Element> Kids => content == null ? base.Kids : new[] { content };

        internal void SendRefreshing()
        {
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Syncfusion.XForms.PopupLayout
{
    public enum AnimationMode { Zoom }

    public class PopupView
    {
        public double HeightRequest { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowCloseButton { get; set; }
        public string HeaderTitle { get; set; }
        public AnimationMode AnimationMode { get; set; }
        public DataTemplate ContentTemplate { get; set; }
    }

    public class SfPopupLayout : View
    {
        View content;
        public static SfPopupLayout Opened { get; internal set; }
        public PopupView PopupView { get; } = new PopupView();
        public override IEnumerable<Element> Kids => content == null ? base.Kids : new[] { content };

        public void Show(View relative = null)
        {
            content = Adopt((View)PopupView.ContentTemplate.CreateContent());
            Opened = this;
        }
    }
}

namespace Syncfusion.SfCalendar.XForms
{
    public class MonthViewSettings
    {
        public Color HeaderTextColor { get; set; }
    }

    public class CalendarHeaderEventArgs : EventArgs
    {
        public SfCalendar Calendar { get; internal set; }
        public View View { get; set; }
    }

    public class MonthChangedEventArgs : EventArgs
    {
        public SfCalendar Calendar { get; internal set; }
    }

    public class SelectionChangedEventArgs : EventArgs { }

    public class SfCalendar : View
    {
        View header;
        public CultureInfo Locale { get; set; }
        public MonthViewSettings MonthViewSettings { get; set; }
        public DateTime SelectedDate { get; set; } = DateTime.Today;
        public DateTime DisplayDate { get; set; } = DateTime.Today;
        public event EventHandler<CalendarHeaderEventArgs> OnHeaderLoaded;
        public event EventHandler<MonthChangedEventArgs> MonthChanged;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public override IEnumerable<Element> Kids => header == null ? base.Kids : new[] { header };

        internal override void Appeared()
        {
            if (header != null) return;
            var args = new CalendarHeaderEventArgs { Calendar = this };
            OnHeaderLoaded?.Invoke(this, args);
            header = Adopt(args.View);
        }

        internal void Select(DateTime date)
        {
            if (date.Year != DisplayDate.Year || date.Month != DisplayDate.Month)
            {
                DisplayDate = date;
                MonthChanged?.Invoke(this, new MonthChangedEventArgs { Calendar = this });
            }
            SelectedDate = date;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }
    }
}

namespace Syncfusion.SfMaps.XForms
{
    public class MapMarker
    {
        public string Label { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }

    public class ImageryLayer : Element
    {
        public Point GeoCoordinates { get; set; }
        public ObservableCollection<MapMarker> Markers { get; } = new ObservableCollection<MapMarker>();
    }

    [ContentProperty("Layers")]
    public class SfMaps : View
    {
        public List<ImageryLayer> Layers { get; } = new List<ImageryLayer>();
        public override IEnumerable<Element> Kids => Layers;
    }
}

namespace Syncfusion.SfRadialMenu.XForms
{
    public class ItemTappedEventArgs : EventArgs { }
}

namespace Syncfusion.XForms.TabView
{
    public class TabItemTappedEventArgs : EventArgs
    {
        public SfTabItem TabItem { get; internal set; }
        public bool Cancel { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public int Index { get; internal set; }
    }

    [ContentProperty("Content")]
    public class SfTabItem : Element
    {
        View content;
        public string Title { get; set; }
        public View Content { get => content; set => content = Adopt(value); }
        public override IEnumerable<Element> Kids => content == null ? base.Kids : new[] { content };
    }

    [ContentProperty("Items")]
    public class SfTabView : View
    {
        int selected;
        public List<SfTabItem> Items { get; } = new List<SfTabItem>();
        public event EventHandler<TabItemTappedEventArgs> TabItemTapped;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public override IEnumerable<Element> Kids => Items;

        public int SelectedIndex
        {
            get => selected;
            set
            {
                if (selected == value) return;
                selected = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { Index = value });
            }
        }

        internal void SendTabItemTapped(int index)
        {
            var args = new TabItemTappedEventArgs { TabItem = Items[index] };
            TabItemTapped?.Invoke(this, args);
            if (!args.Cancel) SelectedIndex = index;
        }
    }
}

namespace Syncfusion.XForms.Buttons
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public int Index { get; internal set; }
    }

    public class SfSegmentItem
    {
        public string Text { get; set; }
    }

    public class SfSegmentedControl : View
    {
        int selected = -1;
        public IList ItemsSource { get; set; } = new List<object>();
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public int SelectedIndex
        {
            get => selected;
            set
            {
                if (selected == value) return;
                selected = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { Index = value });
            }
        }
    }
}
