using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace NGPluginManager
{
    /// <summary>
    /// Reads the capabilities a scanner definition declares.
    /// </summary>
    internal class CapabilityList
    {
        /// <summary>
        /// Reads the names of the child elements of scanner-def/capabilities.
        /// </summary>
        /// <param name="path">The path of the .scandef file.</param>
        /// <returns>The capability names; empty when there are none.</returns>
        public List<string> ReadScandef(string path)
        {
            // Load throws for a missing or malformed file, and the exception goes to the caller.
            // The root's name is not checked here.
            XElement capabilities = XDocument.Load(path).Root.Element("capabilities");
            // Without a capabilities element the list is empty, not null. The capability names are
            // the child element names, in document order.
            return capabilities == null ? new List<string>() : capabilities.Elements().Select(c => c.Name.LocalName).ToList();
        }
    }
}
