/*
 * Backs the organisation search form. Its command rejects blank input, queries the directory's
 * search endpoint on the current APIURL, and reports when nothing matches. When something does
 * match, it pushes the card list page with the response text.
 */
using System;
using System.Collections.Generic;
using MainNS.Models;
using MainNS.Views.Navigation;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MainNS.ViewModels.Forms
{
    public class SearchOrgViewModel
    {
        public string SearchWords { get; set; }

        public Command SearchCommand { get; }

        public SearchOrgViewModel()
        {
            SearchCommand = new Command(SearchClicked);
        }

        /// <summary>Searches the directory by name, keyword or code and lists what it finds.</summary>
        public async void SearchClicked(object obj)
        {
            // Blank or whitespace-only input never reaches the network.
            if (string.IsNullOrWhiteSpace(SearchWords))
            {
                App.SharedCode.AlertShow("Organization Search", "Please enter a name, keyword or code.");
                return;
            }
            // The words are trimmed and escaped, so "rotary club" is sent as q=rotary%20club.
            var json = await App.httpclient.GetStringAsync(App.APIURL + "/api/search?q=" + Uri.EscapeDataString(SearchWords.Trim()));
            if (JsonConvert.DeserializeObject<List<OrgModel>>(json).Count == 0)
            {
                App.SharedCode.AlertShow("Organization Search", "No organization matches \"" + SearchWords.Trim() + "\".");
                return;
            }
            // The JSON text itself, not the parsed list, is handed to the next page.
            await App.Navigation.PushAsync(new OrgListCardPage(json));
        }
    }
}
