/*
 * Builds the home screen entirely from the organisation settings and navigation lists held on App.
 * The constructor styles the logo, background and navigation grid from App.orgInfo. It then turns
 * each App.orgNav entry into a tappable tile in a two-column grid, and each App.orgNavSocial entry
 * into an icon in the social strip. Each tile and icon passes its NavModel to a command that opens
 * a browser, dials a number or pushes a page, depending on ItemAction.Type. Each time the page
 * appears it locks the screen to portrait and deals with any pending remote notification.
 */
using Newtonsoft.Json;
using Plugin.DeviceOrientation;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Helpers;
using Xamarin.Helpers.Icons;
using System.Net.Http;
using Plugin.DeviceOrientation.Abstractions;
using MainNS.Models.Navigation;

namespace MainNS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {        
        public HomePage ()
        {
            InitializeComponent();

			// The literal passed to IsNullOrEmpty is non-empty, so that test is false and the
			// navigation bar is shown only when the organisation's access is "public".
			NavigationPage.SetHasNavigationBar(this, String.IsNullOrEmpty("YOUR_APP_ID") || App.orgInfo.ItemAccess.Access != "public" ? false : true);


			//Logo
			if (!String.IsNullOrEmpty(App.orgInfo.ItemLogo))
			{
				logo.Source = App.ImageLogo;
			}

			// Margin strings hold four comma-separated numbers in left, top, right, bottom order,
			// for example "10,20,10,0". On a tablet the tablet margin wins; if it is empty, the
			// general logo margin is used instead.
			if ((Device.Idiom == TargetIdiom.Tablet) && !String.IsNullOrEmpty(App.orgInfo.ItemLogoTabletMargin))
			{
				string[] value = App.orgInfo.ItemLogoTabletMargin.Split(",");
				logo.Margin = new Thickness(Convert.ToDouble(value[0]), Convert.ToDouble(value[1]), Convert.ToDouble(value[2]), Convert.ToDouble(value[3]));
			}
			else if (!String.IsNullOrEmpty(App.orgInfo.ItemLogoMargin))
			{
				string[] value = App.orgInfo.ItemLogoMargin.Split(",");
				logo.Margin = new Thickness(Convert.ToDouble(value[0]), Convert.ToDouble(value[1]), Convert.ToDouble(value[2]), Convert.ToDouble(value[3]));
			}
			if (!String.IsNullOrEmpty(App.orgInfo.ItemLogoAspect))
			{
				// "Fill" and "AspectFill" map to those modes, and any other non-empty value falls
				// back to AspectFit.
				logo.Aspect = (App.orgInfo.ItemLogoAspect == "Fill" ? Aspect.Fill : (App.orgInfo.ItemLogoAspect == "AspectFill" ? Aspect.AspectFill : Aspect.AspectFit));
			}
			if ((Device.Idiom == TargetIdiom.Tablet) && App.orgInfo.ItemLogoTabletMaxWidth > 0)
			{
				logo.WidthRequest = App.orgInfo.ItemLogoTabletMaxWidth;
			}

			if (!String.IsNullOrEmpty(App.orgInfo.ItemNavMargin))
			{
				string[] value = App.orgInfo.ItemNavMargin.Split(",");
				navGrid.Margin = new Thickness(Convert.ToDouble(value[0]), Convert.ToDouble(value[1]), Convert.ToDouble(value[2]), Convert.ToDouble(value[3]));
			}
			if (!String.IsNullOrEmpty(App.orgInfo.ItemNavBGColor))
			{
				navGrid.BackgroundColor = Color.FromHex(App.orgInfo.ItemNavBGColor);
			}
			if (App.orgInfo.ItemNavBorderSize > 0)
			{
				// The border size is applied as both spacing and padding, so the grid's background
				// colour shows as lines of equal width between and around the tiles.
				navGrid.ColumnSpacing = App.orgInfo.ItemNavBorderSize;
				navGrid.RowSpacing = App.orgInfo.ItemNavBorderSize;
				navGrid.Padding = App.orgInfo.ItemNavBorderSize;
			}

			//Background
			bg.BackgroundColor = Color.FromHex(App.orgInfo.ItemBGColor);

			if (!String.IsNullOrEmpty(App.orgInfo.ItemBGImage))
			{
				bg.Source = App.ImageBackground;
			}

			//start Navigation
			var labelStyle = (Style)Application.Current.Resources["NavLabelFontSize"];

			navGrid.ColumnDefinitions.Add(new ColumnDefinition());
			navGrid.ColumnDefinitions.Add(new ColumnDefinition());

			// Two tiles per row, rounded up, so five items give (5 + 1) / 2 = 3 rows with the last
			// row half filled. Zero items add no rows.
			var number = (App.orgNav.Count() + 1) / 2;
			for (int j = 0; j < number; j++)
			{
				var r = new RowDefinition();
				// Rows are 100 units high on Android phones and 120 on every other platform and
				// idiom.
				r.Height = new GridLength((Device.RuntimePlatform == Device.Android && Device.Idiom == TargetIdiom.Phone) ? 100 : 120);
				navGrid.RowDefinitions.Add(r);
			}
	
			for (int viewindex=0; viewindex<App.orgNav.Count();viewindex++)
            {
				var stackitem = new StackLayout {
					HeightRequest = 200,
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.Center,
					Padding = 10,
					BackgroundColor = Color.FromHex(App.orgNav[viewindex].ItemColor),
					Opacity = 1,
					Spacing = 0
				};

				ImageSource imagesource = null;

				// An icon starting with http: or https: is loaded from the web with the app's
				// cache settings. Anything else is treated as an icon name and drawn as a font
				// glyph.
				if (Regex.IsMatch(App.orgNav[viewindex].ItemIcon, @"^http(s)?:"))
				{
					imagesource = new UriImageSource()
					{
						Uri = new Uri(App.orgNav[viewindex].ItemIcon),
						CachingEnabled = App.CacheImages,
						CacheValidity = App.CacheImageTime
					};
				}
				else
				{
					var icon = GetIcon.ByName(App.orgNav[viewindex].ItemIcon);
					// The icon's font family is looked up in the application resources as a
					// per-platform string, because font file names differ between platforms.
					var imagefontfamily = Application.Current.Resources[icon.FontFamily] as OnPlatform<string>;
					imagesource = new FontImageSource()
					{
						FontFamily = imagefontfamily,
						Size = App.orgNav[viewindex].ItemIconSize,
						Color = Color.FromHex(App.orgNav[viewindex].ItemIconColor),
						Glyph = icon.IconCode
					};
				}

				var image = new Image() {
					HeightRequest = App.orgNav[viewindex].ItemIconSize,
					WidthRequest = App.orgNav[viewindex].ItemIconSize,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.Center,
					Source = imagesource
					};
				stackitem.Children.Add(image);

				var navlabel = new Label {
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Start,
					Style = labelStyle,
					Text = App.orgNav[viewindex].ItemName,
					TextColor = Color.FromHex(App.orgNav[viewindex].ItemTextColor),
					HorizontalTextAlignment = TextAlignment.Center
				};
				stackitem.Children.Add(navlabel);
		
			
				//tap
				var tapnav = new TapGestureRecognizer();
				// The handler receives its NavModel through CommandParameter rather than reading
				// App.orgNav[viewindex]. A closure over the for-loop counter would see its final
				// value.
				tapnav.Command = new Command(async (navaction) =>
				{	
					NavModel navitem = (NavModel)navaction;

					if (navitem.ItemAction.Type == "actionsheet")
					{
						var answers = navitem.ItemAction.ActionSheetItems.Select(item => item.Title).ToArray();
						var action = await DisplayActionSheet(navitem.ItemAction.Title, "Cancel", null, answers);
						// A dismissed sheet returns null, which is treated like Cancel. On cancel,
						// navitem keeps the type "actionsheet", which matches none of the branches
						// below, so nothing happens.
						if ((action ?? "Cancel") != "Cancel")
						{
							// The chosen title is matched back to its item; if titles repeat, the
							// first one wins. The item is wrapped in a new NavModel so that the
							// dispatch below runs on the sub-action's own type.
							var actionitem = navitem.ItemAction.ActionSheetItems.First(item => item.Title == action);
							navitem = new NavModel() { ItemName = actionitem.Title, ItemAction = actionitem };
						}
					}

					if (navitem.ItemAction.Type == "browsersystem")
					{
						App.SharedCode.openBrowser(navitem.ItemAction.Url);
					}

					else if (navitem.ItemAction.Type == "browserinapp")
					{
						// In-app URLs are relative to App.APIURL. ShowNav is a string, and only
						// the exact value "true" shows the navigation bar.
						App.openURL(navitem.ItemName, App.APIURL + navitem.ItemAction.Url, navitem.ItemAction.Type, (navitem.ItemAction.ShowNav == "true"));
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
						if (navitem.ItemAction.Access == "restricted")
						{
							// Restricted sub-menus go through the login page first; open ones go
							// straight to the members-only list. Both use App.Navigation rather
							// than this page's Navigation.
							await App.Navigation.PushAsync(new LoginPage(navitem.ItemAction.SubNavItems.ToList<NavModel>(), false), true);
						}
						else
						{
							await App.Navigation.PushAsync(new MembersOnly(navitem.ItemAction.SubNavItems.ToList<NavModel>()), true);
						}
						
					}

				});
				tapnav.CommandParameter = App.orgNav[viewindex];

				stackitem.GestureRecognizers.Add(tapnav);
				// Even indexes go in column 0 and odd ones in column 1. The row is ceil((i + 1) /
				// 2) - 1, so index 4 gives ceil(2.5) - 1 = 2, the third row.
				navGrid.Children.Add(stackitem, (((viewindex + 1) % 2 == 0) ?  1 : 0), (int)Math.Ceiling(Convert.ToDecimal(viewindex + 1) / 2) - 1);			
			}
			//end Navigation

			//start Social
			for (int viewindex = 0; viewindex < App.orgNavSocial.Count(); viewindex++)
			{		
				//set image

				if (Regex.IsMatch(App.orgNavSocial[viewindex].ItemIcon, @"^http(s)?:"))
				{
					// Social icons use the same web-or-glyph rule as the tiles, but they are
					// fixed-size images with no label.
					var source = new UriImageSource()
					{
						Uri = new Uri(App.orgNavSocial[viewindex].ItemIcon),
						CachingEnabled = App.CacheImages,
						CacheValidity = App.CacheImageTime
					};

					var socialimage = new Image
					{
						HeightRequest = App.orgNavSocial[viewindex].ItemIconSize,
						WidthRequest = App.orgNavSocial[viewindex].ItemIconSize,
						Margin = 5,
						Source = source
					};

					socialimage.GestureRecognizers.Add(new TapGestureRecognizer()
					{
						Command = new Command((navaction) =>
						{
							var navitem = (NavModel)navaction;
							if (navitem.ItemAction.Type == "browsersystem")
							{
								App.SharedCode.openBrowser(navitem.ItemAction.Url);
							}
							else if (navitem.ItemAction.Type == "browserinapp")
							{
								App.openURL(navitem.ItemName, App.APIURL + navitem.ItemAction.Url, navitem.ItemAction.Type, (navitem.ItemAction.ShowNav == "true"));
							}
							else if (navitem.ItemAction.Type == "memberlist")
							{
                                Navigation.PushAsync(new MembersPage("", navitem));
							}

							else if (navitem.ItemAction.Type == "eventlist")
							{
                                Navigation.PushAsync(new EventsPage("", navitem));
							}

							else if (navitem.ItemAction.Type == "newslist")
							{
                                Navigation.PushAsync(new NewsPage("", navitem));
							}

							else if (navitem.ItemAction.Type == "phone")
							{
								Launcher.OpenAsync("tel:" + navitem.ItemAction.Url);
							}
						}),
						CommandParameter = App.orgNavSocial[viewindex]
					});

					navSocial.Children.Add(socialimage);
				}
				else
				{
					// This branch builds the glyph image and then attaches the same action
					// dispatch as the web-image branch above.
					var icon = GetIcon.ByName(App.orgNavSocial[viewindex].ItemIcon);
					var imagefontfamily = Application.Current.Resources[icon.FontFamily] as OnPlatform<string>;
					var imagesourcebg = new FontImageSource
					{
						FontFamily = imagefontfamily,
						Size = App.orgNavSocial[viewindex].ItemIconSize,
						Color = Color.FromHex(App.orgNavSocial[viewindex].ItemIconColor),
						Glyph = icon.IconCode
					};

					var socialimage = new Image
					{
						HeightRequest = App.orgNavSocial[viewindex].ItemIconSize,
						WidthRequest = App.orgNavSocial[viewindex].ItemIconSize,
						Margin = 5,
						Source = imagesourcebg
					};

					socialimage.GestureRecognizers.Add(new TapGestureRecognizer()
					{
						Command = new Command((navaction) =>
						{
							var navitem = (NavModel)navaction;
							if (navitem.ItemAction.Type == "browsersystem")
							{
								App.SharedCode.openBrowser(navitem.ItemAction.Url);
							}
							else if (navitem.ItemAction.Type == "browserinapp")
							{
								App.openURL(navitem.ItemName, App.APIURL + navitem.ItemAction.Url, navitem.ItemAction.Type, (navitem.ItemAction.ShowNav == "true"));
							}
							else if (navitem.ItemAction.Type == "memberlist")
							{
                                Navigation.PushAsync(new MembersPage("", navitem));
							}

							else if (navitem.ItemAction.Type == "eventlist")
							{
                                Navigation.PushAsync(new EventsPage("", navitem));
							}

							else if (navitem.ItemAction.Type == "newslist")
							{
                                Navigation.PushAsync(new NewsPage("", navitem));
							}

							else if (navitem.ItemAction.Type == "phone")
							{
								Launcher.OpenAsync("tel:" + navitem.ItemAction.Url);
							}
						}),
						CommandParameter = App.orgNavSocial[viewindex]
					});

					navSocial.Children.Add(socialimage);
				}
			}

		}

		protected override void OnSizeAllocated(double width, double height)
		{
			// Only the base layout runs; this page adds no size-dependent behaviour.
			base.OnSizeAllocated(width, height);
		}

		protected override void OnAppearing()
        {
            base.OnAppearing();
			// The lock is applied on every appearance, so portrait is restored after returning
			// from pages that may change it.
			CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);
			// Notifications whose target type contains "secure" need a logged-in user. Otherwise
			// only a one-time hint is shown, and securehintshown keeps it from repeating on later
			// appearances.
			if (App.remoteNotification.gourltype.IndexOf("secure") != -1 && !App.IsLoggedIn)
			{
				if (!App.remoteNotification.securehintshown)
				{
					App.remoteNotification.securehintshown = true;
					App.SharedCode.AlertShow("Notification", "Please login to view this message.", "OK", null);
				}
			}
			else
			{
				// The notification state is passed by ref so the handler can update
				// App.remoteNotification, with App.openURL used to open its link.
				RemoteNotifications.HandleNotification(Application.Current.MainPage, ref App.remoteNotification, App.openURL);
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// The literal is non-empty, so this branch always runs. Back on the home page closes
			// the app, and returning true stops the framework's default back handling.
			if (!String.IsNullOrEmpty("YOUR_APP_ID"))
            {
				App.SharedCode.closeApplication();
				return true;
            }
            else
            {
				return false;
            }			
		}

	}
}
