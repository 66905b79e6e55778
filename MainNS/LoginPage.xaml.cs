/*
 * Builds a login screen whose logo, background and colours come from App.orgInfo, signs the user
 * in through LoginViewModel.login, and then pushes a MembersOnly page that carries any navigation
 * items passed in. Settings read and written under keys prefixed by App.settingsPrefix() decide
 * whether the username and password are restored at start-up and whether biometric login starts at
 * once. The password is kept with KeyChainSet rather than in plain settings. After a successful
 * login with no FirstLogin flag set, the user is asked to opt into remembered or biometric login.
 * A passing biometric check fills the password from App.password and reuses the login button's
 * handler.
 */
using System;
using System.Collections.Generic;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MainNS.ViewModels;
using MainNS.Models.Navigation;
using Xamarin.Helpers;

namespace MainNS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Assigned only at the end of the constructor and used by btnLogin_Clicked to perform the
        /// login.
        /// </summary>
        LoginViewModel viewModel;
        List<NavModel> navitems;
        /// <summary>
        /// Holds "Face", "Touch" or stays empty when no biometric hardware is reported, and is
        /// inserted into the opt-in prompt after the first login.
        /// </summary>
        string hardwareLogin = "";

        /// <summary>
        /// A null navitems leaves the field null, and that null is passed unchanged to MembersOnly.
        /// </summary>
        public LoginPage(List<NavModel> navitems = null, bool hideback = true)
        {
            InitializeComponent();

            if (navitems != null)
            {
                this.navitems = navitems;
            }

            if (!String.IsNullOrEmpty("p_NavOrg") && hideback)
            {
                NavigationPage.SetHasNavigationBar(this, false);
                NavigationPage.SetHasBackButton(this, false);
            }

            NavigationPage.SetBackButtonTitle(this, "Back");

            // The login-specific logo wins, the general logo is the fallback, and with neither set
            // the source from the XAML stays.
            if (!String.IsNullOrEmpty(App.orgInfo.ItemLogoLogin))
            {
                logo.Source = App.ImageLogoLogin;
            } else if (!String.IsNullOrEmpty(App.orgInfo.ItemLogo))
            {
                logo.Source = App.ImageLogo;
            }

            if (!String.IsNullOrEmpty(App.orgInfo.ItemLogoLoginMargin))
            {
                // Expects four comma-separated numbers for left, top, right and bottom, so
                // "10,20,10,0" gives Thickness(10,20,10,0); fewer than four parts throws
                // IndexOutOfRangeException and a non-numeric part throws FormatException.
                string[] m = App.orgInfo.ItemLogoLoginMargin.Split(',');
                logo.Margin = new Thickness(Convert.ToDouble(m[0]), Convert.ToDouble(m[1]), Convert.ToDouble(m[2]), Convert.ToDouble(m[3]));
            }
            if (!String.IsNullOrEmpty(App.orgInfo.ItemLogoLoginAspect))
            {
                // Any value other than "Fill" or "AspectFill" falls through to AspectFit.
                logo.Aspect = App.orgInfo.ItemLogoLoginAspect == "Fill" ? Aspect.Fill :
                    App.orgInfo.ItemLogoLoginAspect == "AspectFill" ? Aspect.AspectFill : Aspect.AspectFit;
            }

            if (Device.Idiom == TargetIdiom.Tablet && App.orgInfo.ItemLogoLoginTabletMaxWidth > 0)
            {
                logo.WidthRequest = App.orgInfo.ItemLogoLoginTabletMaxWidth;
            }
            // Zero is treated as unset, so a fully transparent background cannot be set from org
            // info.
            if (App.orgInfo.ItemLogoLoginOpacity != 0)
            {
                bg.Opacity = App.orgInfo.ItemLogoLoginOpacity;
            }

            bgcolor.BackgroundColor = Color.FromHex(!String.IsNullOrEmpty(App.orgInfo.ItemLogoLoginBGColor) ? App.orgInfo.ItemLogoLoginBGColor : App.orgInfo.ItemBGColor);
            if (!String.IsNullOrEmpty(App.orgInfo.ItemBGImage))
            {
                bg.Source = App.ImageBackground;
            }

            btnLogin.Clicked += btnLogin_Clicked;
            btnForgotLogin.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { btnForgotLogin_Clicked(btnForgotLogin, null); })
            });

            // With no JoinUrl the join link is hidden; otherwise a tap opens APIURL plus JoinUrl.
            if (string.IsNullOrEmpty(App.orgInfo.ItemAccess.JoinUrl))
            {
                btnJoin.IsVisible = false;
            } else
            {
                btnJoin.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() => { btnJoin_Clicked(btnJoin, null); })
                });
            }

            if (App.SharedCode.touchIDAvailable())
            {
                if (App.SharedCode.isFaceIdSupported())
                {
                    hardwareLogin = "Face";
                    btnTouchID.Text = "Log in with Face ID";
                } else
                {
                    hardwareLogin = "Touch";
                }
                // if biometric login set to true, call it!
                if (App.SharedCode.NativeGet<bool>(App.settingsPrefix() + "UseTouchID")) {
                    // When biometric login was enabled earlier, the check starts as soon as the
                    // page is built and its result goes to touchValid.
                    App.SharedCode.touchID(touchValid);
                }
                btnTouchID.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() => {
                        App.SharedCode.touchID(touchValid);
                    })
                });
            } else
            {
                btnTouchID.IsVisible = false;
            }

            if (App.SharedCode.NativeGet<bool>(App.settingsPrefix() + "RememberLogin"))
            {
                string un = App.SharedCode.NativeGet<string>(App.settingsPrefix() + "username");
                App.username = un;
                txtUsername.Text = un;
                if (!string.IsNullOrEmpty(un))
                {
                    // The password is read from the keychain only when a username was saved.
                    App.password = App.SharedCode.KeyChainGet(App.settingsPrefix() + "password");
                }
                // With biometric login on, the password stays in App.password but is not shown
                // until touchValid accepts a successful check.
                if (!App.SharedCode.NativeGet<bool>(App.settingsPrefix() + "UseTouchID"))
                {
                    txtPassword.Text = App.password;
                }
            }

            btnTouchID.IsVisible = false; 
            BindingContext = viewModel = new LoginViewModel();
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            App.IsLoggedIn = false;
            // Portrait is locked on every appearance, not only the first.
            CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);


            // A notification whose gourltype contains "secure" shows the login hint once, guarded
            // by securehintshown; other notifications go to RemoteNotifications, which receives
            // the notification by ref and may change it.
            if (App.remoteNotification.gourltype.IndexOf("secure") != -1 && !App.IsLoggedIn)
            {
                if (!App.remoteNotification.securehintshown)
                {
                    App.remoteNotification.securehintshown = true;
                    App.SharedCode.AlertShow("Notification", "Please login to view this message.");
                }
            }
            else
            {
                // check remote notification
                RemoteNotifications.HandleNotification(Application.Current.MainPage, ref App.remoteNotification, App.openURL);
            }
        }
        async void btnForgotLogin_Clicked(object sender, EventArgs e)
        {
            await App.SharedCode.forgotLogin(App.APIURL);
        }
        void btnJoin_Clicked(object sender, EventArgs e)
        {
            App.openURL("Join Now", App.APIURL + App.orgInfo.ItemAccess.JoinUrl);
        }
        async void btnLogin_Clicked(object sender, EventArgs e)
        {

            // FirstLogin false or unset means the opt-in question has not been answered after a
            // successful login; a failed login writes false, so the next success asks again.
            if (await viewModel.login(txtUsername.Text, txtPassword.Text))
            {
                if (!App.SharedCode.NativeGet<bool>(App.settingsPrefix() + "FirstLogin"))
                {
                    // ask to deal with new login
                    if (Device.RuntimePlatform == Device.iOS && App.SharedCode.touchIDAvailable())
                    {
                        // Only iOS devices with biometrics get the biometric question; every other
                        // case gets the remember-credentials question.
                        App.SharedCode.AlertConfirm("Authentication", "Would you like to use " + hardwareLogin + " ID to login next time?", "Yes", "No", yesTouchIDLogin, null);
                    }
                    else
                    {
                        App.SharedCode.AlertConfirm("Authentication", "Would you like this app to remember your username and password for next time?", "Yes", "No", yesRememberLogin, null);
                    }

                    // The flag is written straight away, before the user answers, because
                    // AlertConfirm reports the answer through the callbacks.
                    App.SharedCode.NativeSet<bool>(App.settingsPrefix() + "FirstLogin", true);
                }

                App.username = txtUsername.Text;
                App.password = txtPassword.Text;

                // The cookie jar and API URL go to setWebViewCookies before the members page is
                // pushed.
                App.SharedCode.setWebViewCookies(App.cookieJar, App.APIURL);

                App.IsLoggedIn = true;

                await Navigation.PushAsync(new MembersOnly(navitems));
            }
            else
            {
                App.SharedCode.NativeSet<bool>(App.settingsPrefix() + "FirstLogin", false);
            }
        }
        void yesTouchIDLogin() {
            // Enabling biometric login also turns on remembered login, because touchValid relies
            // on the stored password being loaded into App.password.
            App.SharedCode.NativeSet<bool>(App.settingsPrefix() + "UseTouchID", true);
            yesRememberLogin();
        }
        void yesRememberLogin() {
            App.SharedCode.NativeSet<bool>(App.settingsPrefix() + "RememberLogin", true);
            App.SharedCode.NativeSet<string>(App.settingsPrefix() + "username", txtUsername.Text);
            // The username goes to plain settings while the password goes to the keychain.
            App.SharedCode.KeyChainSet(App.settingsPrefix() + "password", txtPassword.Text);
        }
        void touchValid(bool isvalid)
        {

            // A failed check does nothing, leaving the fields for manual entry; a pass runs the
            // same path as tapping the login button.
            if (isvalid)
            {
                txtPassword.Text = App.password;
                btnLogin_Clicked(btnLogin, EventArgs.Empty);
            }
        }

        protected override bool OnBackButtonPressed()
        {

            // For restricted access, back closes the whole app and returns true to consume the
            // press; otherwise false lets the default back navigation run.
            if (!String.IsNullOrEmpty("p_NavOrg") && App.orgInfo.ItemAccess.Access == "restricted")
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
