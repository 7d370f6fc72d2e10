// Stand-in for the CarouselView.FormsPlugin package, which no registry serves here: a carousel that
// shows one item at a time. An item that is a DataTemplate makes its own view; any other item goes
// through ItemTemplate with the item as its BindingContext. Position picks the item.
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).ShowPosition());

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(
            nameof(Position), typeof(int), typeof(CarouselViewControl), 0,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).ShowPosition());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        DataTemplate _itemTemplate;

        public DataTemplate ItemTemplate
        {
            get { return _itemTemplate; }
            set { _itemTemplate = value; ShowPosition(); }
        }

        public CarouselViewOrientation Orientation { get; set; }

        public int InterPageSpacing { get; set; }

        public bool ShowIndicators { get; set; }

        void ShowPosition()
        {
            var item = ItemsSource?.Cast<object>().ElementAtOrDefault(Position);
            var template = item as DataTemplate;
            if (template == null && item != null && ItemTemplate != null)
                template = ItemTemplate;
            var view = template?.CreateContent() as View;
            if (view != null && !(item is DataTemplate))
                view.BindingContext = item;
            Content = view;
        }
    }
}
