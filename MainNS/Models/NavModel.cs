using System.Collections.Generic;

namespace MainNS.Models.Navigation
{
    /// <summary>A tile or social icon of an organisation's menu.</summary>
    public class NavModel
    {
        public string ItemName { get; set; }
        public string ItemColor { get; set; }
        public string ItemIcon { get; set; }
        public double ItemIconSize { get; set; }
        public string ItemIconColor { get; set; }
        public string ItemTextColor { get; set; }
        public NavAction ItemAction { get; set; }
    }

    /// <summary>What a tile does: Type is actionsheet, browsersystem, browserinapp, memberlist, eventlist, newslist, phone or subnav.</summary>
    public class NavAction
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string ShowNav { get; set; }
        public string Access { get; set; }
        public List<NavAction> ActionSheetItems { get; set; }
        public List<NavModel> SubNavItems { get; set; }
    }
}
