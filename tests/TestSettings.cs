using System.Linq;
using System.Xml.Linq;

namespace UploadFMV.Tests
{
    /// <summary>
    /// The program's App.config settings, read from the test assembly's copy of it: under the test
    /// runner ConfigurationManager does not see that file.
    /// </summary>
    internal static class TestSettings
    {
        internal static string Get(string key)
        {
            XDocument config = XDocument.Load(typeof(TestSettings).Assembly.Location + ".config");
            return (config.Descendants("add").First(add => (string)add.Attribute("key") == key).Attribute("value").Value);
        }
    }
}
