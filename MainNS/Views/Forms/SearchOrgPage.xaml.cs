/*
 * When Cryptor.AzureKey is set, the page hides its content behind a busy background and starts a
 * search by itself once the shared HTTP client carries the app's user agent. The constructor sets
 * up that hidden state. OnAppearing waits on a background task, then calls the view model's search
 * on the main thread.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using MainNS.ViewModels.Forms;

namespace MainNS.Views.Forms
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchOrgPage : ContentPage
    {
        /// <summary>
        /// Starts at MinValue so the first appearance always passes the five-second check.
        /// </summary>
        DateTime lastAppeared = DateTime.MinValue;
        public SearchOrgPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            if (!string.IsNullOrEmpty(Cryptor.AzureKey))
            {
                this.IsBusy = true;
                pageContent.IsVisible = false;
                NavigationPage.SetHasNavigationBar(this, false);
                this.BackgroundImageSource = "bg.jpg";

            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if ((DateTime.Now - lastAppeared).TotalSeconds> 5) // dont get triggered if went to child view and are coming back
            {
                lastAppeared = DateTime.Now;
                System.Threading.Tasks.Task.Run(async () =>
                {
                    // Polls once a second until App.UserAgent is non-empty and appears in the
                    // client's default header text; there is no timeout.
                    while (string.IsNullOrEmpty(App.UserAgent) || App.httpclient.DefaultRequestHeaders.ToString().IndexOf(App.UserAgent) == -1)
                    {
                        System.Threading.Tasks.Task.Delay(1000).Wait();
                    }
                    // The view-model search and any UI changes must run on the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (!string.IsNullOrEmpty(Cryptor.AzureKey))
                        {

                            if (App.APIURL != App.ProdAPIURL) { App.resetAPI(); } // Reset the API url to the Prod URL if another one was set
                            (BindingContext as SearchOrgViewModel).SearchClicked(null); // This call will instantiate the search automatically
                        }
                    });

                });
            }
        }
    }
}
