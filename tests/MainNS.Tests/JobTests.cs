/*
 * Each test starts the app through AppSession against the shared OrgServer, types Host commands
 * such as type, tap, show, back and push, and checks the text the host printed, along with a few
 * static App fields and direct HTTP calls. Dialog answers like OK, Yes, No and Cancel are typed as
 * their own lines so that later commands reach the page again. Search words pick the organisation:
 * "hcrc" and "rowing" reach HCRC, and "guild" reaches NEG.
 */
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace MainNS.Tests
{
    public class JobTests
    {
        /// <summary>
        /// This is the HCRC site address in the form the server's site helper builds: the server
        /// URL followed by /org/CODE.
        /// </summary>
        static string Hcrc => AppSession.ServerUrl + "/org/HCRC";

        [Fact]
        public void AppStartsOnOrganizationSearch()
        {
            using var app = new AppSession();
            // A session given no store gets a new temporary folder, so the app starts with nothing
            // remembered.
            var shown = app.Run("show");
            Assert.Contains("page: My Organizations", shown);
            Assert.Contains("label \"Organization Search\"", shown);
            Assert.Contains("entry \"Enter name/keyword/code\"", shown);
            Assert.Contains("button \"SEARCH\" (tap)", shown);
        }

        [Fact]
        public void SearchByCodeOpensThePublicOrganisationsHomeInItsColours()
        {
            // The lower-case code still finds HCRC, because the directory compares codes without
            // regard to case.
            using var app = AppSession.Open("hcrc");
            var shown = app.Run("show");
            Assert.Contains("image \"" + Hcrc + "/files/logo.png\"", shown);
            Assert.Contains("tile \"Events\" (tap)", shown);
            Assert.Contains("icon \"Facebook\" (tap)", shown);
            // The app's API address is switched to the address of the organisation it opened.
            Assert.Equal(Hcrc, App.APIURL);
            Assert.Equal(Color.FromHex("#0B3C5D"), Application.Current.Resources["PrimaryColor"]);
        }

        [Fact]
        public void SearchWithoutWordsOrWithoutMatchTellsTheUserAndStays()
        {
            using var app = new AppSession();
            // Each OK dismisses the alert raised by SEARCH; without it, the next type command
            // would not reach the search page.
            var shown = app.Run("tap SEARCH", "OK", "type Enter name/keyword/code zzz", "tap SEARCH", "OK", "show");
            Assert.Contains("Please enter a name, keyword or code.", shown);
            Assert.Contains("No organization matches \"zzz\".", shown);
            Assert.Contains("page: My Organizations", shown);
        }

        [Fact]
        public void HomeTilesDoWhatTheirActionSays()
        {
            using var app = AppSession.Open("rowing");
            Assert.Contains("web \"" + Hcrc + "/pages/about\"", app.Run("tap About Us", "show"));
            app.Run("back");
            Assert.Contains("browser: " + Hcrc + "/pages/about", app.Run("tap Website"));
            Assert.Contains("action sheet \"More\" [Club Rules][Race Results][Cancel]", app.Run("tap More"));
            Assert.Contains("tile \"More\"", app.Run("Cancel", "show"));
            Assert.Contains("page: Club Rules", app.Run("tap More", "Club Rules", "show"));
            app.Run("back");
            Assert.Contains("page: Member Login", app.Run("tap Members Area", "show"));
            app.Run("back");
            var programs = app.Run("tap Programs", "show");
            Assert.Contains("tile \"Learn to Row\" (tap)", programs);
            Assert.DoesNotContain("tile \"About Us\"", programs);
            app.Run("back");
            // The UiThread loop prints an exception from the tapped action as "error: " followed
            // by its message, and the test expects that line.
            Assert.Contains("error: ", app.Run("tap Call Us"));
            // Back from the organisation's home page closes the app instead of returning to
            // search.
            Assert.Contains("app closed", app.Run("back"));
        }

        [Fact]
        public void NotificationOpensItsPageAndASecureOneAsksForALoginFirst()
        {
            using var app = AppSession.Open("hcrc");
            // A push line gives a title, a URL and a type; browserinapp opens the page at once.
            Assert.Contains("page: Regatta", app.Run("push Regatta " + Hcrc + "/pages/about browserinapp", "show"));
            app.Run("back");
            // While logged out, securebrowserinapp only raises the login alert, which OK
            // dismisses.
            var secure = app.Run("push Crew list " + Hcrc + "/pages/booking securebrowserinapp", "OK", "show");
            Assert.Contains("Please login to view this message.", secure);
            Assert.DoesNotContain("page: Crew list", secure);
            // Moving away and back after dismissing the alert must not raise it again.
            Assert.DoesNotContain("Please login", app.Run("tap About Us", "back"));
            // After a successful login, with No declining to save credentials, the pending secure
            // page opens.
            var shown = app.Run("tap Members Area", "type Username alice", "type Password oars4ever", "tap Log In", "No", "show");
            Assert.Contains("page: Crew list", shown);
        }

        [Fact]
        public async Task MemberLogsInIsRememberedAndLogsOut()
        {
            string store;
            using (var app = AppSession.Open("guild"))
            {
                // Of the two links on NEG's login page, the reset link goes to the outside browser
                // and the join link to an in-app web page.
                Assert.Contains("browser: " + AppSession.ServerUrl + "/org/NEG/reset", app.Run("tap Forgot your login?"));
                Assert.Contains("web \"" + AppSession.ServerUrl + "/org/NEG/join\"", app.Run("tap Not a member?  Join Now", "show"));
                app.Run("back");
                // Yes stores the username and password in the session's store folder.
                var shown = app.Run("type Username grace", "type Password bridge42", "tap Log In", "Yes", "show");
                Assert.Contains("remember your username and password", shown);
                Assert.Contains("toolbar \"Log out\" (tap)", shown);
                Assert.Contains("tile \"Directory\" (tap)", shown);
                // Five tiles take three rows, each of the fixed tile height.
                var rows = app.Phone.MainPage.CurrentPage.FindByName<Grid>("navGrid").RowDefinitions;
                Assert.Equal(3, rows.Count);
                Assert.All(rows, row => Assert.True(row.Height.IsAbsolute));
                var committees = app.Run("tap Committees", "show");
                Assert.Contains("tile \"Minutes\" (tap)", committees);
                Assert.DoesNotContain("tile \"Directory\"", committees);
                app.Run("back");
                Assert.Contains("page: Member Login", app.Run("tap Log out", "show"));
                // After Log out the server no longer accepts the session, so NEG's restricted
                // member list answers 401.
                Assert.Equal(HttpStatusCode.Unauthorized, (await App.httpclient.GetAsync(App.APIURL + "/api/members")).StatusCode);
                store = app.Store;
            }
            // A new session on the same store folder starts with App's static state reset, so the
            // filled-in fields can come only from what the store kept.
            using (var again = new AppSession(store))
            {
                var shown = again.Run("type Enter name/keyword/code guild", "tap SEARCH", "show");
                Assert.Contains("entry \"Username\" = \"grace\"", shown);
                Assert.Contains("entry \"Password\" = \"bridge42\"", shown);
            }
        }

        [Fact]
        public void WrongPasswordKeepsTheMemberOnLogin()
        {
            using var app = AppSession.Open("guild");
            var shown = app.Run("type Username grace", "type Password nope", "tap Log In", "OK", "show");
            Assert.Contains("The username or password is incorrect.", shown);
            Assert.Contains("page: Member Login", shown);
            Assert.DoesNotContain("Log out", shown);
        }

        [Fact]
        public void ListTilesShowTheirItems()
        {
            using var app = AppSession.Open("hcrc");
            var events = app.Run("tap Events", "show");
            Assert.Contains("page: Events", events);
            // An item's text joins its fields with " | ".
            Assert.Contains("item \"Spring Regatta | 2027-04-17 | North Basin\"", events);
            app.Run("back");
            Assert.Contains("item \"New eight arrives", app.Run("tap News", "show"));
        }

        [Fact]
        public async Task RestrictedMemberListNeedsTheSession()
        {
            using var app = AppSession.Open("guild");
            app.Run("type Username grace", "type Password bridge42", "tap Log In", "No");
            Assert.Contains("item \"Grace Lindqvist | Lindqvist Structures", app.Run("tap Directory", "show"));
            app.Run("back");
            // Logging out through the app's own HTTP client ends the server session without the
            // app being told, so the next request for the list is refused.
            await App.httpclient.GetAsync(App.orgInfo.ItemAccess.LogoutUrl);
            var shown = app.Run("tap Directory", "show");
            Assert.Contains("label \"Please log in to see this list.\"", shown);
            // A refused list shows the message and no items.
            Assert.DoesNotContain("item ", shown);
        }
    }
}
