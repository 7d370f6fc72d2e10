/*
 * Shows gallery images in a carousel. The constructor makes a GalleryViewModel the page's binding
 * context, asks it to load images, then gives the carousel a template that shows each item as an
 * aspect-fit image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WELROTRA.App.ViewModels;
using CarouselView.FormsPlugin.Abstractions;

namespace WELROTRA.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryPage : ContentPage
    {
        GalleryViewModel _viewModel;
        
        public GalleryPage()
        {
            BindingContext = _viewModel = new GalleryViewModel();
            Load();

            InitializeComponent();

            var template = new DataTemplate(() =>
            {
                var image = new Image() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Aspect = Aspect.AspectFit };
                // The path resolves against each carousel item, so every item needs a
                // GalleryImageSource property.
                image.SetBinding(Image.SourceProperty, "GalleryImageSource");
                return new ContentView { Content = image };
            });

            MainCarousel.ItemTemplate = template;
        }

        void Load()
        {
            _viewModel.LoadImages();
        }
    }
}
