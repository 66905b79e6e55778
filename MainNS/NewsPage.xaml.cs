using MainNS.DataService;
using MainNS.Models;
using MainNS.Models.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MainNS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : ContentPage
    {
        /// <summary>The list of the tile's address, titled with title or, when that is empty, the tile's name.</summary>
        public NewsPage(string title, NavModel navitem)
        {
            InitializeComponent();
            Title = string.IsNullOrEmpty(title) ? navitem.ItemName : title;
            load(navitem);
        }

        async void load(NavModel navitem)
        {
            var items = await ListDataService.GetList<NewsModel>(navitem);
            message.IsVisible = items == null;
            list.ItemsSource = items;
        }
    }
}
