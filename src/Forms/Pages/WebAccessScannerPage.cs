using RenleDex.Forms.PageModels;
using Xamarin.Forms;

namespace RenleDex.Forms.Pages
{
    /// <summary>The Xamarin.Forms page that scans a web access code with the device's camera scanner;
    /// its title comes from its WebAccessPageModel.</summary>
    public class WebAccessScannerPage : ContentPage
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Title = (BindingContext as WebAccessPageModel)?.Title;
        }
    }
}
