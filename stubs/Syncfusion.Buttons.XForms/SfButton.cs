// Stand-in for Syncfusion.Buttons.XForms (a paid package that no registry here serves):
// the members that MainNS's XAML uses (Text, Command, CornerRadius, Style) come from Xamarin.Forms' Button.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Button
    {
    }
}
