// Stand-in for Syncfusion.Core.XForms (a paid package that no registry here serves):
// the members that MainNS's XAML uses, built on Xamarin.Forms.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Syncfusion.XForms.Core
{
    /// <summary>Gives the thickness set for the device's idiom and orientation.</summary>
    public class OnPlatformOrientationThickness : IMarkupExtension<Thickness>
    {
        public Thickness PhonePortrait { get; set; }
        public Thickness PhoneLandscape { get; set; }
        public Thickness TabletPortrait { get; set; }
        public Thickness TabletLandscape { get; set; }
        public Thickness Desktop { get; set; }

        public Thickness ProvideValue(IServiceProvider serviceProvider)
        {
            var landscape = Device.Info.CurrentOrientation.IsLandscape();
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone: return landscape ? PhoneLandscape : PhonePortrait;
                case TargetIdiom.Tablet: return landscape ? TabletLandscape : TabletPortrait;
                default: return Desktop;
            }
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
