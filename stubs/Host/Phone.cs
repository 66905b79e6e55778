// stubs/Host: the stand-in for the phone and Xamarin.Forms' platform renderer (Forms has no platform backend here).
// It does the Android head's part: it sets up Forms, hands in the phone's services (ISharedCode), creates App,
// shows pages as a renderer would (IsPlatformEnabled, Appearing and Disappearing) and lets a user drive the app
// with typed commands: show, tap TEXT, type FIELD TEXT, back, push TITLE URL TYPE. Alerts wait for the next line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MainNS;
using MainNS.Models.Navigation;
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Helpers;

namespace Host
{
    record Shown(string kind, string text, Action tap = null, Entry entry = null);

    public class Phone : ISharedCode, IDisposable
    {
        readonly TextWriter output;
        public readonly string Store;
        readonly UiThread ui;
        readonly Queue<(string[] buttons, Action<string> answer)> alerts = new Queue<(string[], Action<string>)>();
        string webViewCookies = "";

        public bool Closed { get; private set; }

        /// <param name="store">the folder that keeps NativeSet and KeyChainSet values across starts</param>
        public Phone(TextWriter output, string store)
        {
            this.output = TextWriter.Synchronized(output);
            Store = store;
            ui = new UiThread(this.output);
        }

        public NavigationPage MainPage => (NavigationPage)Application.Current.MainPage;

        /// <summary>Starts the app as the platform head does and shows its first page.</summary>
        public void Start()
        {
            ui.Invoke(() =>
            {
                Device.PlatformServices = new PlatformServices(ui, this);
                Device.SetIdiom(TargetIdiom.Phone);
                Device.Info = new PhoneInfo();
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.RegisterSingleton<ISharedCode>(this);
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
                    Ask("alert \"" + args.Title + "\": " + args.Message, new[] { args.Accept, args.Cancel }, answer => args.SetResult(answer == args.Accept)));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) =>
                    Ask("action sheet \"" + args.Title + "\"", args.Buttons.Append(args.Destruction).Append(args.Cancel).ToArray(), args.SetResult));
                new App();
                MainPage.Pushed += (sender, e) => Show(e.Page, MainPage.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault());
                MainPage.Popped += (sender, e) => Show(MainPage.CurrentPage, e.Page);
                MainPage.IsPlatformEnabled = true;
                MainPage.CurrentPage.IsPlatformEnabled = true;
                MainPage.SendAppearing();
            });
            WaitIdle();
        }

        void Show(Page page, Page hidden)
        {
            hidden?.SendDisappearing();
            page.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        /// <summary>Runs one typed line: a command, or the answer to the alert shown first.</summary>
        public void Execute(string line)
        {
            line = line.Trim();
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            ui.Invoke(() =>
            {
                if (alerts.Count > 0)
                {
                    Answer(line);
                }
                else if (command == "show")
                {
                    Print(MainPage.CurrentPage);
                }
                else if (command == "tap")
                {
                    var target = Scan(MainPage.CurrentPage).FirstOrDefault(item => item.tap != null && string.Equals(item.text, rest, StringComparison.OrdinalIgnoreCase));
                    if (target == null)
                    {
                        output.WriteLine("nothing to tap named \"" + rest + "\"");
                    }
                    target?.tap();
                }
                else if (command == "type")
                {
                    var entry = Scan(MainPage.CurrentPage).Select(item => item.entry)
                        .FirstOrDefault(e => e != null && (rest + " ").StartsWith(e.Placeholder + " ", StringComparison.OrdinalIgnoreCase));
                    if (entry == null)
                    {
                        output.WriteLine("no field named at the start of \"" + rest + "\"");
                    }
                    else
                    {
                        entry.Text = rest.Length > entry.Placeholder.Length ? rest.Substring(entry.Placeholder.Length + 1) : "";
                    }
                }
                else if (command == "back")
                {
                    // On an Android phone, back on the first page leaves the app. Here it only
                    // prints "app closed" and sets Closed, and the app's objects stay in memory.
                    if (!MainPage.SendBackButtonPressed())
                    {
                        closeApplication();
                    }
                }
                else if (command == "push")
                {
                    // A notification arriving: it is kept for the app, which then comes to the front again.
                    var words = rest.Split(' ');
                    if (words.Length < 3)
                    {
                        output.WriteLine("push TITLE URL TYPE");
                        return;
                    }
                    App.remoteNotification = new RemoteNotification
                    {
                        title = string.Join(" ", words.Take(words.Length - 2)),
                        gourl = words[words.Length - 2],
                        gourltype = words[words.Length - 1]
                    };
                    MainPage.SendDisappearing();
                    MainPage.SendAppearing();
                }
                else if (command != "")
                {
                    output.WriteLine("commands: show, tap TEXT, type FIELD TEXT, back, push TITLE URL TYPE, quit");
                }
            });
            WaitIdle();
        }

        /// <summary>Waits until the app has nothing left to do but wait for the user.</summary>
        public void WaitIdle()
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            for (var quiet = 0; quiet < 3 && DateTime.UtcNow < deadline;)
            {
                Thread.Sleep(20);
                quiet = ui.IsIdle || (alerts.Count > 0 && ui.IsQueueEmpty) ? quiet + 1 : 0;
            }
        }

        void Ask(string question, string[] buttons, Action<string> answer)
        {
            buttons = buttons.Where(button => button != null).ToArray();
            alerts.Enqueue((buttons, answer));
            output.WriteLine(question + " " + string.Concat(buttons.Select(button => "[" + button + "]")));
        }

        void Answer(string line)
        {
            var (buttons, answer) = alerts.Peek();
            var button = buttons.FirstOrDefault(b => string.Equals(b, line, StringComparison.OrdinalIgnoreCase));
            if (button == null)
            {
                output.WriteLine("answer one of " + string.Concat(buttons.Select(b => "[" + b + "]")));
                return;
            }
            alerts.Dequeue();
            answer(button);
        }

        void Print(Page page)
        {
            output.WriteLine("page: " + page.Title);
            foreach (var (kind, text, tap, entry) in Scan(page))
            {
                output.WriteLine("  " + kind + " \"" + text + "\"" + (entry != null ? " = \"" + entry.Text + "\"" : "") + (tap != null ? " (tap)" : ""));
            }
        }

        /// <summary>What the page shows, in order, and what a tap on each does.</summary>
        List<Shown> Scan(Page page)
        {
            var items = new List<Shown>();
            foreach (var tool in page.ToolbarItems)
            {
                items.Add(new Shown("toolbar", tool.Text, ((IMenuItemController)tool).Activate));
            }
            Walk(page, items);
            return items;
        }

        void Walk(Element element, List<Shown> items)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var view = element as View;
            var gesture = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            Action tap = gesture == null ? null : () => gesture.SendTapped(view);
            switch (element)
            {
                case Button button:
                    items.Add(new Shown("button", button.Text, button.SendClicked));
                    return;
                case Entry entry:
                    items.Add(new Shown("entry", entry.Placeholder, null, entry));
                    return;
                case Label label:
                    items.Add(new Shown("label", label.Text, tap));
                    return;
                case Image image when image.Source != null:
                    var source = image.Source is UriImageSource uri ? uri.Uri.ToString() : image.Source is FileImageSource file ? file.File : "";
                    items.Add(new Shown(tap == null ? "image" : "icon", (gesture?.CommandParameter as NavModel)?.ItemName ?? source, tap));
                    return;
                case WebView web:
                    var url = (web.Source as UrlWebViewSource)?.Url;
                    items.Add(new Shown("web", url + (webViewCookies.Length > 0 && url.StartsWith(App.APIURL) ? " (cookies: " + webViewCookies + ")" : "")));
                    return;
                case SfListView list:
                    foreach (var data in list.ItemsSource ?? new object[0])
                    {
                        var content = list.ItemTemplate.CreateContent();
                        var cell = (content as ViewCell)?.View ?? (View)content;
                        cell.BindingContext = data;
                        var labels = new List<Shown>();
                        Walk(cell, labels);
                        items.Add(new Shown("item", string.Join(" | ", labels.Select(label => label.text).Where(text => !string.IsNullOrEmpty(text))),
                            list.TapCommand == null ? (Action)null : () => list.TapCommand.Execute(new ItemTappedEventArgs { ItemData = data })));
                    }
                    return;
                case Layout layout when tap != null:
                    var tiles = new List<Shown>();
                    foreach (var child in layout.Children)
                    {
                        Walk(child, tiles);
                    }
                    items.Add(new Shown("tile", tiles.FirstOrDefault(item => item.kind == "label")?.text, tap));
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child, items);
            }
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            ui.Stop();
        }

        // ISharedCode: the phone's services.

        public void openBrowser(string url) => output.WriteLine("browser: " + url);

        public void AlertShow(string title, string message, string button = "OK", Action done = null) =>
            Ask("alert \"" + title + "\": " + message, new[] { button }, answer => done?.Invoke());

        public void AlertConfirm(string title, string message, string yes, string no, Action yesAction, Action noAction) =>
            Ask("alert \"" + title + "\": " + message, new[] { yes, no }, answer => (answer == yes ? yesAction : noAction)?.Invoke());

        public void closeApplication()
        {
            output.WriteLine("app closed");
            Closed = true;
        }

        // No fingerprint sensor or face camera on this phone.
        public bool touchIDAvailable() => false;

        public bool isFaceIdSupported() => false;

        public void touchID(Action<bool> done) => done(false);

        public T NativeGet<T>(string key)
        {
            var text = Read("native", key);
            return text == null ? default(T) : JsonConvert.DeserializeObject<T>(text);
        }

        public void NativeSet<T>(string key, T value) => Write("native", key, JsonConvert.SerializeObject(value));

        public string KeyChainGet(string key) => Read("keychain", key);

        public void KeyChainSet(string key, string value) => Write("keychain", key, value);

        /// <summary>
        /// Values live as one text file per key under Store/native or Store/keychain, where a phone
        /// keeps them in its own settings and keychain stores. A key never written reads as null,
        /// so NativeGet gives default(T).
        /// </summary>
        string Read(string folder, string key)
        {
            var file = Path.Combine(Store, folder, key);
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        void Write(string folder, string key, string text)
        {
            Directory.CreateDirectory(Path.Combine(Store, folder));
            File.WriteAllText(Path.Combine(Store, folder, key), text);
        }

        // The organisation's page for a forgotten login, in the phone's browser.
        public Task forgotLogin(string apiurl)
        {
            openBrowser(apiurl + "/reset");
            return Task.CompletedTask;
        }

        // The in-app web view sends the member's session cookies with its requests.
        public void setWebViewCookies(CookieContainer cookies, string url) => webViewCookies = cookies.GetCookieHeader(new Uri(url));
    }
}
