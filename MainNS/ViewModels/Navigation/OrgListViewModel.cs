/*
 * Backs the organisation list: it parses the search results and supplies the directory's default
 * colours. On a tap, it loads the chosen organisation's settings into App's static state,
 * recolours resources and the navigation bar, and then opens the home or login page.
 */
using System;
using System.Collections.Generic;
using MainNS.Models;
using Newtonsoft.Json;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using Xamarin.Forms;

namespace MainNS.ViewModels.Navigation
{
    public class OrgListViewModel
    {
        public List<OrgModel> orgList { get; }

        /// <summary>
        /// For a single result this reads "1 Organizations".
        /// </summary>
        public string ListLength => orgList.Count + " Organizations";

        public Command<ItemTappedEventArgs> ItemTappedCommand { get; }

        // The directory's own colours, put back whenever the list shows.
        public Dictionary<string, Color> DefaultSettings { get; } = new Dictionary<string, Color>
        {
            { "PrimaryColor", Color.FromHex("#1E4D8C") },
            { "PrimaryTextColor", Color.FromHex("#FFFFFF") },
            { "PrimaryDarkColor", Color.FromHex("#123463") },
            { "PrimaryDarkTextColor", Color.FromHex("#FFFFFF") },
            { "PrimaryFieldColor", Color.FromHex("#FFFFFF") },
            { "PrimaryFieldTextColor", Color.FromHex("#1F2430") },
            { "PrimaryFieldPlaceholderColor", Color.FromHex("#8A919E") },
            { "AccentColor", Color.FromHex("#F2A900") }
        };

        public OrgListViewModel(string itemsJson)
        {
            // Null or empty JSON gives an empty list, so ListLength reads "0 Organizations" rather
            // than throwing.
            orgList = string.IsNullOrEmpty(itemsJson) ? new List<OrgModel>() : JsonConvert.DeserializeObject<List<OrgModel>>(itemsJson);
            // The tapped row's data is taken as an OrgModel and drives the whole organisation
            // switch.
            ItemTappedCommand = new Command<ItemTappedEventArgs>(args => NavigateToNextPage((OrgModel)args.ItemData));
        }

        /// <summary>Loads the organisation's settings into App and opens its home menu, or its login when it is restricted.</summary>
        public async void NavigateToNextPage(OrgModel org)
        {
            // The settings are fetched before any App state changes. If the request or parsing
            // throws, App keeps the previous organisation's state.
            var settings = JsonConvert.DeserializeObject<OrgSettingsModel>(await App.httpclient.GetStringAsync(org.ItemUrl + "/api/settings"));
            App.APIURL = org.ItemUrl;
            App.orgInfo = settings.orgInfo;
            App.orgNav = settings.orgNav;
            App.orgNavSocial = settings.orgNavSocial;

            // Null or empty addresses give no image. Otherwise the image is cached when
            // App.CacheImages is on, for App.CacheImageTime, which is one day by default.
            ImageSource image(string url) => string.IsNullOrEmpty(url) ? null :
                new UriImageSource { Uri = new Uri(url), CachingEnabled = App.CacheImages, CacheValidity = App.CacheImageTime };
            App.ImageLogo = image(App.orgInfo.ItemLogo);
            App.ImageLogoLogin = image(App.orgInfo.ItemLogoLogin);
            App.ImageBackground = image(App.orgInfo.ItemBGImage);

            foreach (var color in App.orgInfo.ItemColors)
            {
                // An organisation's colour overwrites the default of the same key, for example
                // PrimaryColor "#1E4D8C" replaced by the organisation's hex value.
                Application.Current.Resources[color.Key] = Color.FromHex(color.Value);
            }
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["PrimaryTextColor"];

            // Only an Access of exactly "public" skips the login page.
            await App.Navigation.PushAsync(App.orgInfo.ItemAccess.Access == "public" ? (Page)new HomePage() : new LoginPage());
        }
    }
}
