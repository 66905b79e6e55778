// Stand-in for Syncfusion.Core.XForms (a paid package that no registry here serves):
// the members that MainNS's XAML uses, built on Xamarin.Forms.
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    /// <summary>A content view with a coloured border.</summary>
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfBorder), Color.Default);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
