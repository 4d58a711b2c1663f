/*
 * Checks that MultiLanguage picks its texts by the UI culture and falls back to English. It clears
 * the singleton through its private static field so that each Init starts from a fresh instance.
 */
using System.Globalization;
using System.IO;
using System.Reflection;
using Xunit;

public class MultiLanguageTests
{
    [Fact]
    public void TextsComeInTheSystemLanguage()
    {
        var culture = CultureInfo.CurrentUICulture;
        var cwd = Directory.GetCurrentDirectory();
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

            // An entry with no text for the language falls back to English.
            var dir = Directory.CreateDirectory(Path.Combine(Host.TempDir(), "Assets", "Resources"));
            File.WriteAllText(Path.Combine(dir.FullName, "Language.json"), "{\"Paint\": {\"en\": \"Paint\"}}");
            // Climbing from Resources past Assets makes the temp folder the working directory, so
            // the Init that follows loads this one-entry file in place of the usual one.
            Directory.SetCurrentDirectory(dir.Parent.Parent.FullName);
            instance.SetValue(null, null);
            MultiLanguage.Instance.Init();
            Assert.Equal("Paint", MultiLanguage.Instance.GetLang("Paint"));
        }
        finally
        {
            // The culture and working directory are restored and the singleton is cleared again,
            // so later tests see the real culture, directory and language file.
            Directory.SetCurrentDirectory(cwd);
            CultureInfo.CurrentUICulture = culture;
            instance.SetValue(null, null);
        }
    }
}
