using Xamarin.Forms;

namespace MainNS.Controls
{
    /// <summary>An entry that the platform renderer draws without its underline.</summary>
    public class BorderlessEntry : Entry
    {
    }
}
