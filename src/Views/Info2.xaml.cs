/*
 * A view whose layout is defined entirely in its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELROTRA.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Info2 : ContentView
    {
        public Info2()
        {
            InitializeComponent ();
        }
    }
}
