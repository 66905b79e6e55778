/*
 * Loads its compiled XAML markup and adds no behaviour of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MainNS.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrgListTemplate : ContentView
    {
        public OrgListTemplate()
        {
            InitializeComponent();
        }
    }
}
