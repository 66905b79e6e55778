/*
 * Maps the icon names that menu tiles use to font glyphs. Each glyph is paired with the resource
 * key of its font family. A name that is missing from the table falls back to the "question"
 * entry.
 */
using System.Collections.Generic;

namespace Xamarin.Helpers.Icons
{
    /// <summary>A font icon: FontFamily is the key of an App resource (OnPlatform&lt;string&gt;), IconCode its glyph.</summary>
    public class Icon
    {
        public string FontFamily { get; set; }
        public string IconCode { get; set; }
    }

    public static class GetIcon
    {
        const string Solid = "FontAwesomeSolid";
        const string Brands = "FontAwesomeBrands";

        /// <summary>
        /// Lookups use the dictionary's default comparer, so they are case-sensitive: "Info" finds
        /// nothing and gives the "question" icon. Callers receive these shared Icon objects, so
        /// changing one changes it for every later lookup.
        /// </summary>
        static readonly Dictionary<string, Icon> icons = new Dictionary<string, Icon>
        {
            { "info", new Icon { FontFamily = Solid, IconCode = "\uf129" } },
            { "globe", new Icon { FontFamily = Solid, IconCode = "\uf0ac" } },
            { "users", new Icon { FontFamily = Solid, IconCode = "\uf0c0" } },
            { "calendar", new Icon { FontFamily = Solid, IconCode = "\uf133" } },
            { "newspaper", new Icon { FontFamily = Solid, IconCode = "\uf1ea" } },
            { "phone", new Icon { FontFamily = Solid, IconCode = "\uf095" } },
            { "list", new Icon { FontFamily = Solid, IconCode = "\uf03a" } },
            { "lock", new Icon { FontFamily = Solid, IconCode = "\uf023" } },
            { "question", new Icon { FontFamily = Solid, IconCode = "\uf128" } },
            { "facebook", new Icon { FontFamily = Brands, IconCode = "\uf09a" } },
            { "twitter", new Icon { FontFamily = Brands, IconCode = "\uf099" } }
        };

        /// <summary>The icon of that name; an unknown name gives the question mark.</summary>
        public static Icon ByName(string name)
        {
            // A null name is turned into "" so that TryGetValue does not throw. Since "" is not a
            // key, null gives the "question" icon, as any unknown name does.
            return icons.TryGetValue(name ?? "", out var icon) ? icon : icons["question"];
        }
    }
}
