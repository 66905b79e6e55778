/*
 * Posts the login form through App's shared client, so the cookie jar keeps the session for the
 * requests that follow. It reports success as a bool and alerts the user on failure.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MainNS.ViewModels
{
    public class LoginViewModel
    {
        public string Title { get; set; } = "Member Login";

        /// <summary>Logs in on the organisation's site; its session cookie stays in App.cookieJar.</summary>
        public async Task<bool> login(string username, string password)
        {
            // A null username or password is sent as an empty field.
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "username", username ?? "" },
                { "password", password ?? "" }
            });
            var response = await App.httpclient.PostAsync(App.APIURL + "/api/login", form);
            if (!response.IsSuccessStatusCode)
            {
                App.SharedCode.AlertShow("Member Login", "The username or password is incorrect.");
            }
            // The result is true only for a 2xx status. Any other status gives false, after the
            // alert has been asked for.
            return response.IsSuccessStatusCode;
        }
    }
}
