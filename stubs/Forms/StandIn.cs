// Stands in for the phone's UI thread and for a finger on its screen; the phone (stubs/Phone) and the tests drive the app through these.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Syncfusion.ListView.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;

namespace StandIn
{
    public static class Log
    {
        static readonly List<string> lines = new List<string>();

        public static void Say(string line)
        {
            lock (lines) lines.Add(line);
        }

        public static List<string> Take()
        {
            lock (lines)
            {
                var taken = new List<string>(lines);
                lines.Clear();
                return taken;
            }
        }
    }

    // One thread runs all app code in order; idle means nothing is queued and no async void handler is still running.
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly object gate = new object();
        int busy;

        public UiThread()
        {
            Instance = this;
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public static UiThread Instance { get; private set; }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { Log.Say("!! " + e); }
                OperationCompleted();
            }
        }

        /// <summary>
        /// The base SynchronizationContext sends posted work to the thread pool and does nothing in
        /// OperationStarted; here each post is queued for the one loop thread and counted as busy
        /// until the loop has run it.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            OperationStarted();
            queue.Add(() => d(state));
        }

        public override void OperationStarted()
        {
            lock (gate) busy++;
        }

        public override void OperationCompleted()
        {
            lock (gate)
                if (--busy == 0) Monitor.PulseAll(gate);
        }

        public void Run(Action action)
        {
            Post(_ => action(), null);
            lock (gate)
                while (busy > 0) Monitor.Wait(gate);
        }
    }

    public static class Finger
    {
        public static void Tap(View view)
        {
            if (view is Button button) button.SendClicked();
            foreach (var recognizer in view.GestureRecognizers) recognizer.SendTapped(view);
        }

        public static void Tap(SfListView list, int index) => list.SendItemTapped(index);
        public static void Type(InputView input, string text) => input.Text = text;
        public static void Toggle(Switch toggle) => toggle.IsToggled = !toggle.IsToggled;
        public static void Pull(SfPullToRefresh pull) => pull.SendRefreshing();
        public static void Select(SfTabView tabs, int index) => tabs.SendTabItemTapped(index);
        public static void Select(SfSegmentedControl segments, int index) => segments.SelectedIndex = index;
        public static void Select(SfCalendar calendar, DateTime date) => calendar.Select(date);

        public static void Back()
        {
            if (SfPopupLayout.Opened != null) SfPopupLayout.Opened = null;
            else ((NavigationPage)Application.Current.MainPage).PopAsync();
        }
    }
}
