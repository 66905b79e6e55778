/*
 * Hosts a content view whose XAML-defined layout is loaded by InitializeComponent; it adds no
 * behaviour of its own.
 */
using MainNS.Models;
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MainNS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberInfo : ContentView
    {
        public MemberInfo()
        {
            InitializeComponent();
        }
    }
}
