/*
 * Defines a converter that flips a bound boolean, and a page that takes a JSON string, gets its
 * view model from the shared OrgListDataService instance and binds to it. On each appearance the
 * page switches the API back to production if needed, copies the default theme colours into the
 * application resources and colours the navigation bar from them. Because the checked app-id
 * literal is not empty, the constructor always hides the content, and every appearance goes
 * straight on to the first organisation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using MainNS.Controls;
using MainNS.ViewModels.Navigation;

namespace MainNS.Views.Navigation
{
    public class InverseBoolConverter : IValueConverter
    {
        /// <summary>
        /// Unboxes value as a bool, so a null or non-bool value throws instead of converting.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]

    public partial class OrgListCardPage : ContentPage
    {

        /// <summary>
        /// Builds the bindable view model from itemsJson before any bindings or the appearing logic
        /// read it.
        /// </summary>
        public OrgListCardPage(String itemsJson)
        {
            InitializeComponent();


            NavigationPage.SetBackButtonTitle(this, "Back");

            this.BindingContext = MainNS.DataService.OrgListDataService.Instance.OrgListViewModel(itemsJson);

            // The title grid must have at least three columns, or indexing column 2 throws.
            titleView.ColumnDefinitions[2].Width = new GridLength(100, GridUnitType.Star);


            // The literal is not empty, so this branch always runs: the page shows only a
            // background and busy state.
            if (!String.IsNullOrEmpty("YOUR_UNIVERSAL_APP_ID"))
            {
                pageContent.IsVisible = false;
                NavigationPage.SetHasNavigationBar(this, false);
                this.BackgroundImageSource = "bg.jpg";
                this.IsBusy = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (App.APIURL != App.ProdAPIURL)
            {
                App.resetAPI();
            }

            // Each colour is set in the resources before the navigation bar reads PrimaryColor and
            // PrimaryTextColor back as Color values.
            Application.Current.Resources["PrimaryColor"] = MainNS.DataService.OrgListDataService.Instance.OrgListViewModel("").DefaultSettings["PrimaryColor"];
            Application.Current.Resources["PrimaryTextColor"] = MainNS.DataService.OrgListDataService.Instance.OrgListViewModel("").DefaultSettings["PrimaryTextColor"];
            Application.Current.Resources["PrimaryDarkColor"] = MainNS.DataService.OrgListDataService.Instance.OrgListViewModel("").DefaultSettings["PrimaryDarkColor"];
            Application.Current.Resources["PrimaryDarkTextColor"] = MainNS.DataService.OrgListDataService.Instance.OrgListViewModel("").DefaultSettings["PrimaryDarkTextColor"];
            Application.Current.Resources["PrimaryFieldColor"] = MainNS.DataService.OrgListDataService.Instance.OrgListViewModel("").DefaultSettings["PrimaryFieldColor"];
            Application.Current.Resources["PrimaryFieldTextColor"] = MainNS.DataService.OrgListDataService.Instance.OrgListViewModel("").DefaultSettings["PrimaryFieldTextColor"];
            Application.Current.Resources["PrimaryFieldPlaceholderColor"] = MainNS.DataService.OrgListDataService.Instance.OrgListViewModel("").DefaultSettings["PrimaryFieldPlaceholderColor"];
            Application.Current.Resources["AccentColor"] = MainNS.DataService.OrgListDataService.Instance.OrgListViewModel("").DefaultSettings["AccentColor"];
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["PrimaryTextColor"];

            if (!String.IsNullOrEmpty("YOUR_UNIVERSAL_APP_ID"))
            {
                var viewModel = BindingContext as OrgListViewModel;
                // Needs a non-null OrgListViewModel with at least one entry in orgList, or this
                // throws.
                viewModel.NavigateToNextPage(viewModel.orgList[0]);
            }

        }

    }
}
