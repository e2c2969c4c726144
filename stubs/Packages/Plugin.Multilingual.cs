// Stands in for the NuGet package Plugin.Multilingual (not served here): a small stand-in written from
// the app's calls. Setting CurrentCultureInfo sets the process's cultures.
using System.Globalization;

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
    }

    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new Multilingual();

        sealed class Multilingual : IMultilingual
        {
            public CultureInfo CurrentCultureInfo
            {
                get => CultureInfo.CurrentUICulture;
                set
                {
                    CultureInfo.CurrentCulture = value;
                    CultureInfo.CurrentUICulture = value;
                    CultureInfo.DefaultThreadCurrentCulture = value;
                    CultureInfo.DefaultThreadCurrentUICulture = value;
                }
            }
        }
    }
}
