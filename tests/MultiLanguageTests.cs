using System.Globalization;
using System.Reflection;
using Xunit;

public class MultiLanguageTests
{
    [Fact]
    public void TextsComeInTheSystemLanguage()
    {
        var culture = CultureInfo.CurrentUICulture;
        var instance = typeof(MultiLanguage).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        try
        {
            // The language is read once, when the singleton is made.
            instance.SetValue(null, null);
            MultiLanguage.Instance.Init();

            Assert.Equal("Revoir", MultiLanguage.Instance.GetLang("Review"));
            Assert.Equal("Rückblick", MultiLanguage.Instance.GetLang("Review", "de"));
            Assert.Equal("Paint", MultiLanguage.Instance.GetLang("Paint"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
            instance.SetValue(null, null);
        }
    }
}
