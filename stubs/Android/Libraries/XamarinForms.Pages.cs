// Stand-in for Xamarin.Forms pages and navigation: a page with its binding context, and the Forms
// application the device hosts, whose navigation records each page pushed (with its model) for the
// screen print. Nothing is rendered.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public partial class BindableObject
    {
        object bindingContext;
        public object BindingContext
        {
            get => bindingContext;
            set { bindingContext = value; OnBindingContextChanged(); }
        }
        protected virtual void OnBindingContextChanged() { }
    }

    public partial class Page : BindableObject
    {
        public string Title { get; set; }
        public INavigation Navigation => Application.Current.Navigation;
    }

    public partial class ContentPage : Page { }

    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        Task PushModalAsync(Page page);
    }

    public partial class Application
    {
        /// <summary>The Forms application of the device; its main page is the Forms root.</summary>
        public static Application Current { get; } = new Application();
        public Page MainPage { get; set; } = new ContentPage();
        internal readonly ModalNavigation Navigation = new ModalNavigation();

        internal sealed class ModalNavigation : INavigation
        {
            readonly List<Page> pages = new List<Page>();
            public IReadOnlyList<Page> ModalStack => pages;
            public Task PushModalAsync(Page page) { pages.Add(page); return Task.CompletedTask; }
        }
    }
}

namespace AndroidHost
{
    public static partial class Host
    {
        static int shownPages;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterFormsPages()
        {
            ScreenExtras.Add(() =>
            {
                var pages = Xamarin.Forms.Application.Current.Navigation.ModalStack;
                if (shownPages > pages.Count) shownPages = 0;
                var lines = pages.Skip(shownPages).Select(p => "forms page opened: " + p.GetType().Name + " \"" + p.Title + "\" " + DescribePageModel(p.BindingContext)).ToList();
                shownPages = pages.Count;
                return lines;
            });
        }

        static string DescribePageModel(object model) => model == null ? "" :
            model.GetType().Name + " { " + string.Join(", ", model.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(model))) + " }";
    }
}
