// Stand-in for the phone: no phone, platform head or Xamarin.Forms platform runs here, so this
// does what a phone does for the app, and no more. It hands Xamarin.Forms its platform services
// (MainThread.cs), starts the real App, shows its pages as text, shows alerts, and takes typed
// taps: tap TEXT, type N TEXT, pick N ITEM, swipe, back, wait S, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CarouselView.FormsPlugin.Abstractions;
using WELROTRA.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Phone
    {
        static Phone _current;

        readonly MainThread _main = new MainThread();
        readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        readonly StringBuilder _log = new StringBuilder();
        Page _shown;

        public App App { get; private set; }

        /// <summary>
        /// Starts the app as a phone does: the backend's base address into Constants.ApplicationURL,
        /// then a new App, its start, and its MainPage on screen.
        /// </summary>
        public Phone(string applicationUrl)
        {
            if (_current != null)
                MessagingCenter.Unsubscribe<Page, AlertArguments>(_current, Page.AlertSignalName);
            _current = this;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => _alerts.Add(alert));

            _main.AfterWork = UpdateShown;
            _main.OpenAlerts = () => _alerts.Count;
            _main.Crashed = e => _log.AppendLine($"error: the app threw {e.GetType().Name}: {e.Message}");
            Device.PlatformServices = _main;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(_main);

            if (!string.IsNullOrEmpty(applicationUrl))
                Constants.ApplicationURL = applicationUrl;
            OnMainThread(() =>
            {
                App = new App();
                App.SendStart();
                App.PropertyChanged += (sender, e) =>
                {
                    // A new MainPage replaces the whole screen, modal pages included.
                    if (e.PropertyName == nameof(Application.MainPage))
                        while (App.MainPage.Navigation.ModalStack.Count > 0)
                            App.MainPage.Navigation.PopModalAsync(false);
                };
            });
        }

        /// <summary>The page on top: the last modal page, else MainPage; inside a NavigationPage, its current page.</summary>
        public Page Top
        {
            get
            {
                var page = App.MainPage.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
                while (page is IPageContainer<Page> container && container.CurrentPage != null)
                    page = container.CurrentPage;
                return page;
            }
        }

        void OnMainThread(Action action)
        {
            _main.Do(() => _main.BeginInvokeOnMainThread(action));
        }

        void UpdateShown()
        {
            if (App?.MainPage == null)
                return;
            var pages = new[] { App.MainPage }.Concat(App.MainPage.Navigation.ModalStack);
            foreach (var page in pages.ToList())
            {
                page.IsPlatformEnabled = true;
                foreach (var inner in page.Navigation.NavigationStack)
                    inner.IsPlatformEnabled = true;
            }
            var top = Top;
            if (top == _shown)
                return;
            _shown?.SendDisappearing();
            _shown = top;
            top.SendAppearing();
        }

        /// <summary>Runs one typed command and returns what the phone then prints.</summary>
        public string Run(string command)
        {
            var words = (command ?? string.Empty).Trim().Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            _log.Clear();
            try
            {
                if (words[0] == "quit")
                    return string.Empty;
                _main.Do(() => Command(words[0], rest));
            }
            catch (PhoneException e)
            {
                return $"error: {e.Message}{Environment.NewLine}";
            }
            return _log + Screen();
        }

        void Command(string command, string rest)
        {
            switch (command)
            {
                case "": break;
                case "tap": Tap(rest); break;
                case "type":
                    var (entry, text) = Numbered<Entry>(rest);
                    _main.BeginInvokeOnMainThread(() => entry.Text = text);
                    break;
                case "pick":
                    var (picker, item) = Numbered<Picker>(rest);
                    var index = picker.Items.IndexOf(item);
                    if (index < 0)
                        throw new PhoneException($"the picker has no item '{item}'");
                    _main.BeginInvokeOnMainThread(() => picker.SelectedIndex = index);
                    break;
                case "swipe": Swipe(); break;
                case "back": Back(); break;
                case "wait":
                    if (!double.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                        throw new PhoneException("wait takes a number of seconds");
                    _main.Pass(TimeSpan.FromSeconds(seconds));
                    break;
                default: throw new PhoneException($"unknown command '{command}'; try tap, type, pick, swipe, back, wait or quit");
            }
        }

        class PhoneException : Exception
        {
            public PhoneException(string message) : base(message) { }
        }

        void Tap(string text)
        {
            var alert = _alerts.LastOrDefault();
            if (alert != null)
            {
                if (text != alert.Accept && text != alert.Cancel)
                    throw new PhoneException($"an alert is open; tap one of its buttons");
                _alerts.Remove(alert);
                _main.BeginInvokeOnMainThread(() => alert.Result.TrySetResult(text == alert.Accept));
                return;
            }
            // Only a Label whose Text matches exactly can be tapped, and only through a
            // TapGestureRecognizer on that label or one of its parents. A Button, which a finger
            // on a real screen can tap, is never found here.
            var label = Visible(Top).OfType<Label>().FirstOrDefault(l => l.Text == text)
                ?? throw new PhoneException($"'{text}' is not on screen");
            for (Element element = label; element != null; element = element.Parent)
            {
                var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    _main.BeginInvokeOnMainThread(() => tap.SendTapped((View)element));
                    return;
                }
            }
            throw new PhoneException($"'{text}' does not respond to a tap");
        }

        (T, string) Numbered<T>(string rest) where T : View
        {
            var words = rest.Split(new[] { ' ' }, 2);
            var views = Visible(Top).OfType<T>().ToList();
            if (!int.TryParse(words[0], out var n) || n < 1 || n > views.Count)
                throw new PhoneException($"there is no {typeof(T).Name.ToLowerInvariant()} {words[0]} on screen");
            return (views[n - 1], words.Length > 1 ? words[1] : string.Empty);
        }

        void Swipe()
        {
            var carousel = Visible(Top).OfType<CarouselViewControl>().FirstOrDefault()
                ?? throw new PhoneException("there is nothing to swipe on screen");
            var count = carousel.ItemsSource?.Cast<object>().Count() ?? 0;
            // A swipe only moves the carousel forward by one position and does nothing on the last
            // item. On a phone, a swipe can also go back.
            if (carousel.Position + 1 < count)
                _main.BeginInvokeOnMainThread(() => carousel.Position++);
        }

        void Back()
        {
            var alert = _alerts.LastOrDefault();
            if (alert != null)
            {
                _alerts.Remove(alert);
                _main.BeginInvokeOnMainThread(() => alert.Result.TrySetResult(false));
                return;
            }
            _main.BeginInvokeOnMainThread(() =>
            {
                var modal = App.MainPage.Navigation.ModalStack.LastOrDefault();
                if (modal != null && !modal.SendBackButtonPressed())
                    App.MainPage.Navigation.PopModalAsync();
                else if (modal == null && !App.MainPage.SendBackButtonPressed())
                    _log.AppendLine("[the app goes to the background]");
            });
        }

        /// <summary>The visible elements of a view, in order, with a ListView's items made through its template.</summary>
        static IEnumerable<Element> Visible(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            IEnumerable children = ((IElementController)element).LogicalChildren;
            if (element is ListView list)
                children = (list.ItemsSource ?? new object[0]).Cast<object>().Select(item => Item(list, item)).ToList();
            foreach (Element child in children)
                foreach (var inner in Visible(child))
                    yield return inner;
        }

        static Element Item(ListView list, object item)
        {
            var content = list.ItemTemplate?.CreateContent();
            var view = (content as ViewCell)?.View ?? content as View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            return view;
        }

        /// <summary>The page on top as text: its title, its visible elements, and an open alert.</summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            var top = Top;
            screen.AppendLine($"=== {top.Title} ===");
            var entries = 0;
            var pickers = 0;
            foreach (var element in Visible(top))
            {
                switch (element)
                {
                    case Label label when !string.IsNullOrEmpty(label.Text):
                        screen.AppendLine(label.Text);
                        break;
                    case Entry entry:
                        screen.AppendLine($"[entry {++entries}] {entry.Text}");
                        break;
                    case Picker picker:
                        screen.AppendLine($"[picker {++pickers}] {string.Join(", ", picker.Items)} ({picker.SelectedItem})");
                        break;
                    case Image image when image.Source is FileImageSource file:
                        screen.AppendLine($"[image {file.File}]");
                        break;
                    case Image image when image.Source is StreamImageSource stream:
                        screen.AppendLine($"[image {Length(stream)} bytes]");
                        break;
                    case ProgressBar bar:
                        screen.AppendLine($"[progress {bar.Progress:0.00}]");
                        break;
                    case ActivityIndicator busy when busy.IsRunning:
                        screen.AppendLine("[busy]");
                        break;
                }
            }
            var alert = _alerts.LastOrDefault();
            if (alert != null)
            {
                screen.AppendLine($"[alert] {alert.Title}: {alert.Message}");
                screen.AppendLine(alert.Accept == null ? $"[{alert.Cancel}]" : $"[{alert.Accept}] [{alert.Cancel}]");
            }
            return screen.ToString();
        }

        static long Length(StreamImageSource source)
        {
            using (var stream = source.Stream(CancellationToken.None).Result)
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.Length;
            }
        }
    }
}
