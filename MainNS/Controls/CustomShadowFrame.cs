using Xamarin.Forms;

namespace MainNS.Controls
{
    /// <summary>A frame whose border width and shadow the platform renderer draws.</summary>
    public class CustomShadowFrame : Frame
    {
        public float BorderWidth { get; set; }
    }
}
