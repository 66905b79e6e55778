/*
 * Data shapes that Newtonsoft.Json fills from the directory search and from an organisation's
 * settings response. NavigateToNextPage copies OrgSettingsModel's three members into App's static
 * fields of the same names. The member, event and news models are the items of the list pages.
 */
using System.Collections.Generic;
using MainNS.Models.Navigation;

namespace MainNS.Models
{
    /// <summary>An organisation as the directory lists it.</summary>
    public class OrgModel
    {
        public string ItemName { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        /// <summary>
        /// This is the organisation's base address: NavigateToNextPage appends "/api/settings" to
        /// fetch the settings and then makes it App.APIURL.
        /// </summary>
        public string ItemUrl { get; set; }
    }

    /// <summary>An organisation's settings, as its site serves them.</summary>
    public class OrgSettingsModel
    {
        public OrgInfoModel orgInfo { get; set; }
        public List<NavModel> orgNav { get; set; }
        public List<NavModel> orgNavSocial { get; set; }
    }

    public class OrgInfoModel
    {
        public string ItemCode { get; set; }
        /// <summary>
        /// ItemLogo, ItemLogoLogin and ItemBGImage become cached UriImageSources. Null or empty
        /// gives no image; any other value must be an absolute address, since new Uri throws on a
        /// relative one.
        /// </summary>
        public string ItemLogo { get; set; }
        public string ItemLogoMargin { get; set; }
        public string ItemLogoTabletMargin { get; set; }
        public string ItemLogoAspect { get; set; }
        public string ItemLogoTabletAspect { get; set; }
        /// <summary>
        /// The double members missing from the JSON stay 0.
        /// </summary>
        public double ItemLogoTabletMaxWidth { get; set; }
        public string ItemLogoLogin { get; set; }
        public string ItemLogoLoginMargin { get; set; }
        public string ItemLogoLoginAspect { get; set; }
        public double ItemLogoLoginTabletMaxWidth { get; set; }
        public double ItemLogoLoginOpacity { get; set; }
        public string ItemLogoLoginBGColor { get; set; }
        public string ItemNavMargin { get; set; }
        public string ItemNavBGColor { get; set; }
        public double ItemNavBorderSize { get; set; }
        public string ItemBGColor { get; set; }
        public string ItemBGImage { get; set; }
        // Colour resources by their keys (PrimaryColor, PrimaryTextColor, ...), as hex.
        public Dictionary<string, string> ItemColors { get; set; }
        public ItemAccessModel ItemAccess { get; set; }
    }

    public class ItemAccessModel
    {
        // "public" or "restricted"
        public string Access { get; set; }
        public string JoinUrl { get; set; }
        public string LogoutUrl { get; set; }
    }

    public class MemberModel
    {
        public string ItemName { get; set; }
        public string ItemCompany { get; set; }
        public string ItemEmail { get; set; }
    }

    public class EventModel
    {
        public string ItemTitle { get; set; }
        public string ItemDate { get; set; }
        public string ItemLocation { get; set; }
    }

    public class NewsModel
    {
        public string ItemTitle { get; set; }
        public string ItemDate { get; set; }
        public string ItemSummary { get; set; }
    }
}
