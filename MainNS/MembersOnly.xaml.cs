/*
 * Builds a navigation screen from organization settings held in static App state (orgInfo, orgNav,
 * orgNavSocial), so those must be loaded before the page is constructed. The constructor first
 * styles the logo, the tile grid and the background, then lays out the navigation items as
 * tappable two-column tiles, then adds a strip of social icons. Tapping a tile dispatches on its
 * action type string: it opens a browser, pushes a list page, dials a number, or opens a nested
 * menu. An action sheet first resolves to the chosen sub-action and then takes the same dispatch.
 * Nested menus reuse this page with their own items, and restricted ones go through LoginPage
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using MainNS.Models.Navigation;
using Newtonsoft.Json;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MainNS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembersOnly : ContentPage
    {
        /// <summary>
        /// A null navitems means the top-level menu from App.orgNav; sub-menus pass their own item
        /// list here.
        /// </summary>
        public MembersOnly(List<NavModel> navitems = null)
        {
            InitializeComponent();

            // The back button is hidden, so leaving this page goes through Logout_Clicked, which
            // pops it.
            NavigationPage.SetHasBackButton(this, false);

            List<NavModel> CurrentNav = navitems ?? App.orgNav;

            if (!string.IsNullOrEmpty(App.orgInfo.ItemLogo))
            {
                logo.Source = App.ImageLogo;
            }

            if (Device.Idiom == TargetIdiom.Tablet && !string.IsNullOrEmpty(App.orgInfo.ItemLogoTabletMargin))
            {
                var str = App.orgInfo.ItemLogoTabletMargin.Split(",");
                logo.Margin = new Thickness(Convert.ToDouble(str[0]), Convert.ToDouble(str[1]),
                    Convert.ToDouble(str[2]), Convert.ToDouble(str[3]));
            }
            else if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoMargin))
            {
                var str = App.orgInfo.ItemLogoMargin.Split(",");
                logo.Margin = new Thickness(Convert.ToDouble(str[0]), Convert.ToDouble(str[1]),
                    Convert.ToDouble(str[2]), Convert.ToDouble(str[3]));
            }

            if (Device.Idiom == TargetIdiom.Tablet && !string.IsNullOrEmpty(App.orgInfo.ItemLogoTabletAspect))
            {
                // "Fill" and "AspectFill" map to those aspects, and any other non-empty value
                // gives AspectFit.
                logo.Aspect = App.orgInfo.ItemLogoTabletAspect == "Fill" ? Aspect.Fill :
                    App.orgInfo.ItemLogoTabletAspect == "AspectFill" ? Aspect.AspectFill :
                    Aspect.AspectFit;
            }
            else if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoAspect))
            {
                logo.Aspect = App.orgInfo.ItemLogoAspect == "Fill" ? Aspect.Fill :
                    App.orgInfo.ItemLogoAspect == "AspectFill" ? Aspect.AspectFill :
                    Aspect.AspectFit;
            }

            // A width cap applies only on tablets, and only when it is positive; phones keep the
            // XAML width.
            if (Device.Idiom == TargetIdiom.Tablet && App.orgInfo.ItemLogoTabletMaxWidth > 0)
            {
                logo.WidthRequest = App.orgInfo.ItemLogoTabletMaxWidth;
            }

            if (!string.IsNullOrEmpty(App.orgInfo.ItemNavMargin))
            {
                var str = App.orgInfo.ItemNavMargin.Split(",");
                navGrid.Margin = new Thickness(Convert.ToDouble(str[0]), Convert.ToDouble(str[1]),
                    Convert.ToDouble(str[2]), Convert.ToDouble(str[3]));
            }

            if (!string.IsNullOrEmpty(App.orgInfo.ItemNavBGColor))
            {
                navGrid.BackgroundColor = Color.FromHex(App.orgInfo.ItemNavBGColor);
            }

            // The border size is used for the column spacing, the row spacing and the padding
            // alike, so the grid's background colour shows as even lines between and around the
            // tiles.
            if (App.orgInfo.ItemNavBorderSize > 0)
            {
                navGrid.ColumnSpacing = App.orgInfo.ItemNavBorderSize;
                navGrid.RowSpacing = App.orgInfo.ItemNavBorderSize;
                navGrid.Padding = App.orgInfo.ItemNavBorderSize;
            }

            // This colour is set without an emptiness check, so ItemBGColor must be a valid hex
            // string. A background image, when configured, is drawn on top of it.
            bg.BackgroundColor = Color.FromHex(App.orgInfo.ItemBGColor);

            if (!string.IsNullOrEmpty(App.orgInfo.ItemBGImage))
            {
                bg.Source = App.ImageBackground;
            }

            // One label style from the application resources is shared by every tile's caption.
            var style = (Style) Application.Current.Resources["NavLabelFontSize"];
            navGrid.ColumnDefinitions.Add(new ColumnDefinition());
            navGrid.ColumnDefinitions.Add(new ColumnDefinition());

            // Each pair of tiles, and a last odd one, gets one fixed-height row: 5 or 6 items
            // give 3 rows, 100 high on Android phones and 120 elsewhere.
            for (var i = 0; i < (CurrentNav.Count() + 1) / 2; i++)
            {
                var rowDefinition = new RowDefinition();
                rowDefinition.Height =
                    new GridLength(Device.RuntimePlatform == Device.Android && Device.Idiom == TargetIdiom.Phone ? 100 :
                        120);
                navGrid.RowDefinitions.Add(rowDefinition);
            }

            for (var i = 0; i < CurrentNav.Count(); i++)
            {
                var stack = new StackLayout
                {
                    HeightRequest = 200,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = 10,
                    BackgroundColor = Color.FromHex(CurrentNav[i].ItemColor),
                    Opacity = 1,
                    Spacing = 0
                };


                ImageSource source;
                // An icon beginning with "http:" or "https:" loads from that URI, using the
                // app-wide cache settings. Any other value is treated as an icon name and drawn as
                // a font glyph.
                if (Regex.IsMatch(CurrentNav[i].ItemIcon, "^http(s)?:"))
                {
                    source = new UriImageSource
                    {
                        Uri = new Uri(CurrentNav[i].ItemIcon),
                        CachingEnabled = App.CacheImages,
                        CacheValidity = App.CacheImageTime
                    };
                }
                else
                {
                    var icon = Xamarin.Helpers.Icons.GetIcon.ByName(CurrentNav[i].ItemIcon);
                    // The glyph's font family comes from a per-platform resource named by the icon
                    // lookup.
                    var family = Application.Current.Resources[icon.FontFamily] as OnPlatform<string>;
                    source = new FontImageSource
                    {
                        FontFamily = family,
                        Size = CurrentNav[i].ItemIconSize,
                        Color = Color.FromHex(CurrentNav[i].ItemIconColor),
                        Glyph = icon.IconCode
                    };
                }

                var imageIcon = new Image
                {
                    HeightRequest = CurrentNav[i].ItemIconSize,
                    WidthRequest = CurrentNav[i].ItemIconSize,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = source
                };

                stack.Children.Add(imageIcon);

                var labelName = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Style = style,
                    Text = CurrentNav[i].ItemName,
                    TextColor = Color.FromHex(CurrentNav[i].ItemTextColor)
                };

                stack.Children.Add(labelName);

                // CommandParameter hands this tile's NavModel to the command, and the lambda
                // receives it as navaction.
                stack.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(async navaction =>
                    {
                        var navitem = (NavModel) navaction;
                        if (navitem.ItemAction.Type == "actionsheet")
                        {
                            var actionitems = navitem.ItemAction.ActionSheetItems.Select(item => item.Title).ToArray();
                            var action = await DisplayActionSheet(navitem.ItemAction.Title, "Cancel", null, actionitems);
                            // A dismissed sheet returns null, which counts as Cancel. In that case
                            // navitem keeps the actionsheet action, which matches none of the
                            // branches below, so nothing happens.
                            if ((action ?? "Cancel") != "Cancel")
                            {
                                var actionsheetitem =
                                    navitem.ItemAction.ActionSheetItems.First(item => item.Title == action);
                                navitem = new NavModel
                                {
                                    ItemName = actionsheetitem.Title,
                                    ItemAction = actionsheetitem
                                };
                            }
                        }

                        if (navitem.ItemAction.Type == "browsersystem")
                        {
                            App.SharedCode.openBrowser(navitem.ItemAction.Url);
                        }
                        else if (navitem.ItemAction.Type == "browserinapp")
                        {
                            // In-app URLs are relative and get prefixed with App.APIURL. ShowNav
                            // is a string, and only the exact value "true" shows navigation.
                            App.openURL(navitem.ItemName, App.APIURL + navitem.ItemAction.Url,
                                navitem.ItemAction.Type,
                                navitem.ItemAction.ShowNav == "true");
                        }
                        else if (navitem.ItemAction.Type == "memberlist")
                        {
                            await Navigation.PushAsync(new MembersPage("", navitem));
                        }
                        else if (navitem.ItemAction.Type == "eventlist")
                        {
                            await Navigation.PushAsync(new EventsPage("", navitem));
                        }
                        else if (navitem.ItemAction.Type == "newslist")
                        {
                            await Navigation.PushAsync(new NewsPage("", navitem));
                        }
                        else if (navitem.ItemAction.Type == "phone")
                        {
                            await Launcher.OpenAsync("tel:" + navitem.ItemAction.Url);
                        }
                        else if (navitem.ItemAction.Type == "subnav")
                        {
                            // A sub-menu's items are copied into a new list, so the page built
                            // here holds its own list rather than the configuration's. These
                            // pushes go through App.Navigation instead of this page's Navigation.
                            if (navitem.ItemAction.Access == "restricted")
                            {
                                // A restricted sub-menu is passed to LoginPage, along with false,
                                // instead of being shown directly.
                                await App.Navigation.PushAsync(new LoginPage(new List<NavModel>(navitem.ItemAction.SubNavItems), false), true);
                            }
                            else
                            {
                                // An open sub-menu is shown by a new instance of this page that
                                // builds its tiles from the sub-items.
                                await App.Navigation.PushAsync(new MembersOnly(new List<NavModel>(navitem.ItemAction.SubNavItems)), true);
                            }
                        }
                    }),
                    CommandParameter = CurrentNav[i]
                });

                // Tiles fill the grid left to right, top to bottom. Even indexes go in column 0
                // and odd ones in column 1, with row ceil((i+1)/2)-1. For example, i=0 goes to
                // (0,0), i=1 to (1,0) and i=4 to (0,2).
                navGrid.Children.Add(stack, (i + 1) % 2 == 0 ? 1 : 0, (int) Math.Ceiling((decimal) (i + 1) / 2) - 1);
            }

            // Social icons are added in order to the navSocial layout. Each has a tap handler that
            // handles only the browser, list-page and phone action types; any other type,
            // including actionsheet and subnav, does nothing.
            for (var i = 0; i < App.orgNavSocial.Count(); i++)
            {
                ImageSource source;
                if (Regex.IsMatch(App.orgNavSocial[i].ItemIcon, "^http(s)?:"))
                {
                    source = new UriImageSource
                    {
                        Uri = new Uri(App.orgNavSocial[i].ItemIcon),
                        CachingEnabled = App.CacheImages,
                        CacheValidity = App.CacheImageTime
                    };
                }
                else
                {
                    var icon = Xamarin.Helpers.Icons.GetIcon.ByName(App.orgNavSocial[i].ItemIcon);
                    var family = Application.Current.Resources[icon.FontFamily] as OnPlatform<string>;
                    source = new FontImageSource
                    {
                        FontFamily = family,
                        Size = App.orgNavSocial[i].ItemIconSize,
                        Color = Color.FromHex(App.orgNavSocial[i].ItemIconColor),
                        Glyph = icon.IconCode
                    };
                }

                var imageIcon = new Image
                {
                    HeightRequest = App.orgNavSocial[i].ItemIconSize,
                    WidthRequest = App.orgNavSocial[i].ItemIconSize,
                    Margin = 5,
                    Source = source
                };

                imageIcon.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(navaction =>
                    {
                        // Each branch returns once handled, so at most one action runs per tap.
                        var navitem = (NavModel) navaction;
                        if (navitem.ItemAction.Type == "browsersystem")
                        {
                            App.SharedCode.openBrowser(navitem.ItemAction.Url);
                            return;
                        }

                        if (navitem.ItemAction.Type == "browserinapp")
                        {
                            App.openURL(navitem.ItemName, App.APIURL + navitem.ItemAction.Url,
                                navitem.ItemAction.Type,
                                navitem.ItemAction.ShowNav == "true");
                            return;
                        }

                        if (navitem.ItemAction.Type == "memberlist")
                        {
                            Navigation.PushAsync(new MembersPage("", navitem));
                            return;
                        }

                        if (navitem.ItemAction.Type == "eventlist")
                        {
                            Navigation.PushAsync(new EventsPage("", navitem));
                            return;
                        }

                        if (navitem.ItemAction.Type == "newslist")
                        {
                            Navigation.PushAsync(new NewsPage("", navitem));
                            return;
                        }

                        if (navitem.ItemAction.Type == "phone")
                        {
                            Launcher.OpenAsync("tel:" + navitem.ItemAction.Url);
                        }
                    }),
                    CommandParameter = App.orgNavSocial[i]
                });

                navSocial.Children.Add(imageIcon);
            }
        }

        private async void Logout_Clicked(object sender, EventArgs e)
        {
            // Logout requests the configured logout URL with the shared HTTP client, then pops
            // this page with animation.
            await App.httpclient.GetAsync(App.orgInfo.ItemAccess.LogoutUrl);
            await Navigation.PopAsync(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The page is locked to portrait each time it appears, including on return from pushed
            // pages.
            CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);

            // Any pending remote notification is handed over by reference together with
            // App.openURL, so the handler can open its target and reassign App.remoteNotification.
            Xamarin.Helpers.RemoteNotifications.HandleNotification(Application.Current.MainPage,
                ref App.remoteNotification, App.openURL);
        }
    }
}
