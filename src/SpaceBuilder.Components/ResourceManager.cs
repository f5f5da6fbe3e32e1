/*
 * Looks up interface strings by name from an XML file that is loaded once, on first use, into a
 * static dictionary shared by all requests and never reloaded.
 */
using System.Collections.Generic;
using System.Web.Hosting;
using System.Xml;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 界面文字资源，取自 ~/Languages/Resources.xml
    /// </summary>
    public static class ResourceManager
    {
        static Dictionary<string, string> resources;

        public static string GetString(string key)
        {
            if (resources == null)
            {
                // The dictionary is filled completely before it is published. Concurrent first
                // calls may each load the file, but none ever sees a half-filled dictionary.
                Dictionary<string, string> loaded = new Dictionary<string, string>();
                XmlDocument document = new XmlDocument();
                document.Load(HostingEnvironment.MapPath("~/Languages/Resources.xml"));
                foreach (XmlElement element in document.DocumentElement.SelectNodes("resource"))
                    loaded[element.GetAttribute("name")] = element.InnerText;
                resources = loaded;
            }
            string value;
            // A missing key returns the key itself, so an untranslated name still shows as text.
            return resources.TryGetValue(key, out value) ? value : key;
        }
    }
}
