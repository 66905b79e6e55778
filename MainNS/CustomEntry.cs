using Xamarin.Forms;

namespace MainNS
{
    /// <summary>An entry that the platform renderer styles for the login form.</summary>
    public class CustomEntry : Entry
    {
    }

    /// <summary>A label that the platform renderer lets wrap onto several lines.</summary>
    public class MultiLineLabel : Label
    {
    }

    /// <summary>Adds a clear button to an entry where the platform provides the effect.</summary>
    public class ClearEntryEffect : RoutingEffect
    {
        public ClearEntryEffect() : base("MainNS.ClearEntryEffect")
        {
        }
    }
}
