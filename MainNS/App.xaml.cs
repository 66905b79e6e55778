/*
 * Keeps the app's shared state in static fields: the base address for requests, the chosen
 * organisation's settings and images, login details, one HttpClient with its cookie jar, and the
 * navigation stack. The instance constructor copies the directory's default colours into the
 * application resources. It then starts on the organisation search page inside a NavigationPage.
 * openURL either hands an address to the phone's browser or pushes a page holding a WebView.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using MainNS.Models;
using MainNS.Models.Navigation;
using MainNS.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Helpers;

namespace MainNS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        // The platform's directory; the platform head may point it elsewhere before App starts.
        public static string ProdAPIURL = "https://www.bridania.example";
        /// <summary>
        /// Static field initialisers run in the order written, so ProdAPIURL is already set here.
        /// NavigateToNextPage later replaces APIURL with the chosen organisation's address, and
        /// resetAPI puts this value back.
        /// </summary>
        public static string APIURL = ProdAPIURL;

        public static OrgInfoModel orgInfo;
        public static List<NavModel> orgNav;
        public static List<NavModel> orgNavSocial;
        public static ImageSource ImageLogo;
        public static ImageSource ImageLogoLogin;
        public static ImageSource ImageBackground;
        public static bool CacheImages = true;
        public static TimeSpan CacheImageTime = TimeSpan.FromDays(1);

        public static string username;
        public static string password;
        public static bool IsLoggedIn;
        public static CookieContainer cookieJar = new CookieContainer();
        /// <summary>
        /// Search, settings, login and list requests all go through this one client, so the session
        /// cookie that the login response stores in cookieJar is sent with later list requests.
        /// </summary>
        public static HttpClient httpclient = new HttpClient(new HttpClientHandler { CookieContainer = cookieJar });
        public static string UserAgent = "MainNS/1.0";

        public static INavigation Navigation;
        public static RemoteNotification remoteNotification = new RemoteNotification();
        public static ISharedCode SharedCode => DependencyService.Get<ISharedCode>();

        static App()
        {
            // The static constructor runs after the static field initialisers, so httpclient and
            // UserAgent both exist when the header is added.
            httpclient.DefaultRequestHeaders.UserAgent.ParseAdd(UserAgent);
        }

        public App()
        {
            InitializeComponent();
            // The directory's own colours, until an organisation brings its own.
            foreach (var setting in DataService.OrgListDataService.Instance.OrgListViewModel("").DefaultSettings)
            {
                Resources[setting.Key] = setting.Value;
            }
            MainPage = new NavigationPage(new SearchOrgPage());
            // This must be set after MainPage so that it is the NavigationPage's stack, through
            // which openURL and the view models push their pages.
            Navigation = MainPage.Navigation;
        }

        public static void resetAPI()
        {
            APIURL = ProdAPIURL;
        }

        // Remembered logins and login settings are kept per organisation.
        public static string settingsPrefix()
        {
            // An organisation must be chosen first, because with orgInfo still null this throws.
            // An ItemCode of "demo" gives "demo_".
            return orgInfo.ItemCode + "_";
        }

        public static void openURL(string title, string url, string type = "browserinapp", bool shownav = true)
        {
            // Any type other than "browersystem" is not what the code checks: only "browsersystem"
            // goes to the phone's browser, and every other type, including unknown ones, opens in
            // an in-app WebView page.
            if (type == "browsersystem")
            {
                SharedCode.openBrowser(url);
                return;
            }
            var page = new ContentPage { Title = title, Content = new WebView { Source = url } };
            NavigationPage.SetHasNavigationBar(page, shownav);
            Navigation.PushAsync(page);
        }
    }
}
