using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using MainNS.Models.Navigation;
using Newtonsoft.Json;

namespace MainNS.DataService
{
    public static class ListDataService
    {
        /// <summary>The items of a tile's list from the organisation's site; null when the site asks for a login first.</summary>
        public static async Task<List<T>> GetList<T>(NavModel navitem)
        {
            var response = await App.httpclient.GetAsync(App.APIURL + navitem.ItemAction.Url);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<List<T>>(await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync());
        }
    }
}
