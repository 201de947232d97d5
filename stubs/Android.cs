// Stand-in for the Android members that the app calls, and for the phone (Device): it runs the app in the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class ActivityAttribute : Attribute { public string Label, Theme, Icon; public bool MainLauncher; }
    public class BroadcastReceiverAttribute : Attribute { public bool Enabled, Exported; public string Name; }

    public class Application { public static Context Context => Device.App; }

    public class Activity : Context
    {
        public Intent Intent;
        public Window Window = new();
        public LayoutInflater LayoutInflater = new();
        public MenuInflater MenuInflater = new();
        internal View Content;
        internal Menu Options = new();
        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public void SetContentView(int layout) => Content = LayoutInflater.Inflate(layout, null);
        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);
        internal void Create() { OnCreate(null); OnCreateOptionsMenu(Options); }
    }

    public class Notification { public string Title, Text; public PendingIntent ContentIntent; public bool AutoCancel; }

    public class NotificationManager
    {
        public void Notify(int id, Notification notification) => Device.Notes[id] = notification;
        public void Cancel(int id) => Device.Notes.Remove(id);
    }

    public static class Device
    {
        public static Context App;
        public static bool Wifi;
        public static Stack<Activity> Screens;
        public static Dictionary<int, Notification> Notes;
        public static Dictionary<int, PendingIntent> Alarms;
        internal static Dictionary<string, Prefs> Prefs;
        internal static List<string> Out;
        static Queue<Intent> started;
        internal static readonly XNamespace Android = "http://schemas.android.com/apk/res/android";
        public static Activity Top => Screens.Peek();

        public static void Main()
        {
            Boot();
            for (var command = ""; command != null && Screens.Count > 0; command = Console.ReadLine())
            {
                Do(command);
                if (Screens.Count > 0)
                    Console.Write(Screen());
            }
        }

        // A phone as new: the app's private folder, no settings, alarms or notifications, the launcher open.
        public static void Boot()
        {
            (App, Wifi, Screens, Notes, Alarms, Prefs, Out, started) = (new(), true, new(), new(), new(), new(), new(), new());
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            Open(new Intent(App, typeof(Device).Assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
        }

        public static void Do(string command)
        {
            int.TryParse(command.Split(' ').Last(), out var n);
            if (command == "back") Screens.Pop();
            else if (command == "wifi") Out.Add("Wi-Fi " + ((Wifi = !Wifi) ? "on" : "off"));
            else if (command == "alarm")
                foreach (var alarm in Alarms.Values.ToList())
                    ((BroadcastReceiver)Activator.CreateInstance(alarm.Intent.Type)).OnReceive(App, alarm.Intent);
            else if (command.StartsWith("m ")) Top.OnOptionsItemSelected(Top.Options[n - 1]);
            else if (command.StartsWith("n "))
            {
                var note = Notes[n];
                if (note.AutoCancel) Notes.Remove(n);
                Start(note.ContentIntent.Intent);
            }
            else if (n > 0) All(Top.Content).OfType<ListView>().First().Tap(n - 1);
            while (started.Count > 0) Open(started.Dequeue());
        }

        public static void Open(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Type);
            activity.Intent = intent;
            Screens.Push(activity);
            activity.Create();
        }

        // Explicit intents open after the current tap; web addresses go to the browser; no app here takes the rest.
        internal static void Start(Intent intent)
        {
            if (intent.Type != null) started.Enqueue(intent);
            else if (intent.Data.ToString().StartsWith("http")) Out.Add("browser: " + intent.Data);
            else throw new ActivityNotFoundException();
        }

        public static string Screen()
        {
            var lines = All(Top.Content).Select(v => v switch
            {
                Support.V7.Widget.Toolbar t => "== " + t.Title + " ==",
                TextView t => t.Text,
                Webkit.WebView w => "web: " + w.Url,
                ListView l => string.Join("\n", Enumerable.Range(0, l.Adapter.Count)
                    .Select(i => $"{i + 1}. {All(l.Adapter.GetView(i, null, l)).OfType<TextView>().First().Text}")),
                _ => ""
            })
                .Append(string.Join("  ", Top.Options.Select((m, i) => $"[m {i + 1}] {m.Title}")))
                .Concat(Notes.Select(n => $"[n {n.Key}] {n.Value.Title} / {n.Value.Text}"))
                .Concat(Out).Where(l => l != "").ToList();
            Out.Clear();
            return string.Join("\n", lines) + "\n\n";
        }

        internal static IEnumerable<View> All(View view) => view.Children.SelectMany(All).Prepend(view);

        internal static XElement Xml(string kind, int id) => XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", kind.ToLower(),
            Resource(kind).GetFields().First(f => (int)f.GetValue(null) == id).Name + ".xml"));

        static Type Resource(string kind) => typeof(Device).Assembly.GetTypes().First(t => t.Name == kind && t.DeclaringType?.Name == "Resource");

        internal static int Id(XElement e) => e.Attribute(Android + "id") is { } id ? (int)Resource("Id").GetField(id.Value.Split('/')[1]).GetValue(null) : 0;

        // One view per element: the stand-in type of that name, else a plain group.
        internal static View Build(XElement e)
        {
            var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes()
                .FirstOrDefault(t => t.Name == e.Name.LocalName.Split('.').Last() && t.IsSubclassOf(typeof(View))) ?? typeof(ViewGroup));
            view.Id = Id(e);
            view.Children.AddRange(e.Elements().Select(Build));
            return view;
        }
    }

    public enum PendingIntentFlags { UpdateCurrent }

    public class PendingIntent
    {
        public int Code;
        public Intent Intent;
        /// <summary>
        /// Every call returns a new object holding only the code and intent, and UpdateCurrent is
        /// ignored; Android returns a token matching an existing one with the same code and an
        /// equal intent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int code, Intent intent, PendingIntentFlags flags) => new() { Code = code, Intent = intent };
        public static PendingIntent GetBroadcast(Context context, int code, Intent intent, PendingIntentFlags flags) => GetActivity(context, code, intent, flags);
    }

    public enum AlarmType { Rtc }

    public class AlarmManager
    {
        public const long IntervalHalfHour = 1800000;
        /// <summary>
        /// Type, start time and interval are ignored and the alarm fires only on the console alarm
        /// command; Android schedules it by time.
        /// </summary>
        public void SetRepeating(AlarmType type, long at, long interval, PendingIntent operation) => Device.Alarms[operation.Code] = operation;
        /// <summary>
        /// Matches by request code alone, whereas Android also compares the intent.
        /// </summary>
        public void Cancel(PendingIntent operation) => Device.Alarms.Remove(operation.Code);
    }
}

namespace Android.Content
{
    public enum FileCreationMode { Private }
    public enum ActivityFlags { NewTask }
    public class ActivityNotFoundException : Exception { }

    public class Context
    {
        public const string NotificationService = "notification", ConnectivityService = "connectivity", WifiService = "wifi", AlarmService = "alarm";
        static readonly string package = (string)XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Attribute("package");
        public string PackageName => package;
        public Context ApplicationContext => Device.App;
        public AssetManager Assets = new();
        public void StartActivity(Intent intent) => Device.Start(intent);

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            Device.Prefs.TryAdd(name, new());
            return Device.Prefs[name];
        }

        /// <summary>
        /// Any other name gives a new AlarmManager here, unlike Android, which returns null for an
        /// unknown service name.
        /// </summary>
        public object GetSystemService(string name) => name switch
        {
            NotificationService => new NotificationManager(),
            ConnectivityService => new Net.ConnectivityManager(),
            WifiService => new Net.Wifi.WifiManager(),
            _ => new AlarmManager()
        };
    }

    public class AssetManager { public Stream Open(string name) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", name)); }

    public interface ISharedPreferences { int GetInt(string key, int value); ISharedPreferencesEditor Edit(); }
    public interface ISharedPreferencesEditor { ISharedPreferencesEditor PutInt(string key, int value); void Apply(); }

    class Prefs : Dictionary<string, int>, ISharedPreferences, ISharedPreferencesEditor
    {
        public int GetInt(string key, int value) => this.GetValueOrDefault(key, value);
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutInt(string key, int value) { this[key] = value; return this; }
        /// <summary>
        /// Does nothing since PutInt already wrote the value; settings live only in memory and are
        /// lost on Boot, unlike Android's apply, which also persists them to a file.
        /// </summary>
        public void Apply() { }
    }

    public class Intent : Dictionary<string, object>
    {
        public const string ActionView = "android.intent.action.VIEW";
        public Type Type;
        public Net.Uri Data;
        public Intent(Context context, Type type) => Type = type;
        /// <summary>
        /// The action is ignored; only the address is kept.
        /// </summary>
        public Intent(string action, Net.Uri uri) => Data = uri;
        public Intent PutExtra(string name, object value) { this[name] = value; return this; }
        public string GetStringExtra(string name) => this.GetValueOrDefault(name) as string;
        /// <summary>
        /// A stored value that is not an int throws here, while Android returns the default value.
        /// </summary>
        public int GetIntExtra(string name, int value) => (int)this.GetValueOrDefault(name, value);
        /// <summary>
        /// Flags are ignored here.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Views
{
    public enum LayoutDirection { Rtl }
    public enum WindowManagerFlags { DrawsSystemBarBackgrounds }

    public class View
    {
        public int Id;
        public List<View> Children = new();
        public LayoutDirection LayoutDirection;
        public T FindViewById<T>(int id) where T : View => Device.All(this).OfType<T>().FirstOrDefault(v => v.Id == id);
    }

    public class ViewGroup : View { }

    public class Window
    {
        public View DecorView = new();
        public void AddFlags(WindowManagerFlags flags) { }
    }

    public class LayoutInflater { public View Inflate(int layout, ViewGroup root) => Device.Build(Device.Xml("Layout", layout)); }

    public interface IMenu { }
    public interface IMenuItem { int ItemId { get; } }
    class Menu : List<MenuItem>, IMenu { }
    class MenuItem : IMenuItem { public int ItemId { get; set; } public string Title; }

    public class MenuInflater
    {
        public void Inflate(int menu, IMenu into) => ((Menu)into).AddRange(Device.Xml("Menu", menu).Elements()
            .Select(e => new MenuItem { ItemId = Device.Id(e), Title = (string)e.Attribute(Device.Android + "title") }));
    }
}

namespace Android.Widget
{
    public class TextView : View { public string Text; }

    public abstract class BaseAdapter<T>
    {
        public abstract T this[int position] { get; }
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public class AdapterView : ViewGroup { public class ItemClickEventArgs : EventArgs { public int Position; } }

    public class ListView : AdapterView
    {
        public BaseAdapter<string> Adapter;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        internal void Tap(int position) => ItemClick?.Invoke(this, new() { Position = position });
    }

    public enum ToastLength { Short }

    public class Toast
    {
        string text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new() { text = text };
        public void Show() => Device.Out.Add("toast: " + text);
    }
}

namespace Android.Webkit { public class WebView : ViewGroup { public string Url; public void LoadUrl(string url) => Url = url; } }

namespace Android.Net
{
    public class Uri { string text; public static Uri Parse(string text) => new() { text = text }; public override string ToString() => text; }
    /// <summary>
    /// Always reports a connection and ActiveNetworkInfo is never null, unlike Android, where it is
    /// null with no network; only the Wi-Fi state can be changed, with the wifi command.
    /// </summary>
    public class NetworkInfo { public bool IsConnectedOrConnecting => true; }
    public class ConnectivityManager { public NetworkInfo ActiveNetworkInfo => new(); }
}

namespace Android.Net.Wifi { public class WifiManager { public bool IsWifiEnabled => Device.Wifi; } }

namespace Android.OS { public class Bundle { } }

namespace Android.Support.V4.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            readonly Notification n = new();
            public Builder(Context context) { }
            Builder Set(Action set) { set(); return this; }
            public Builder SetContentTitle(string title) => Set(() => n.Title = title);
            public Builder SetContentText(string text) => Set(() => n.Text = text);
            /// <summary>
            /// Sound and small icon are dropped; only title, text, content intent and auto-cancel
            /// are kept in the built notification.
            /// </summary>
            public Builder SetSound(Net.Uri sound) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentIntent(PendingIntent intent) => Set(() => n.ContentIntent = intent);
            public Builder SetAutoCancel(bool autoCancel) => Set(() => n.AutoCancel = autoCancel);
            public Notification Build() => n;
        }
    }
}

namespace Android.Support.V7.Widget { public class Toolbar : ViewGroup { public string Title; } }

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
        public Widget.Toolbar SupportActionBar;
        public void SetSupportActionBar(Widget.Toolbar toolbar) => (SupportActionBar = toolbar).Title = GetType().GetCustomAttribute<ActivityAttribute>().Label;
    }
}

namespace Android.Graphics { class Unused { } }
namespace Android.Media { class Unused { } }
namespace Android.Runtime { class Unused { } }
