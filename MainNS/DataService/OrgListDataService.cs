/*
 * Creates one shared instance on first use and builds a new OrgListViewModel from a JSON list of
 * organisations on each call.
 */
using MainNS.ViewModels.Navigation;

namespace MainNS.DataService
{
    public class OrgListDataService
    {
        static OrgListDataService instance;

        public static OrgListDataService Instance => instance ?? (instance = new OrgListDataService());

        public OrgListViewModel OrgListViewModel(string itemsJson)
        {
            return new OrgListViewModel(itemsJson);
        }
    }
}
