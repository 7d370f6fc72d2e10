/*
 * Code-behind for a XAML content view compiled at build time; it only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELROTRA.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Info1 : ContentView
    {
        public Info1()
        {
            InitializeComponent();
        }
    }
}
