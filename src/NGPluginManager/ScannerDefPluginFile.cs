using System;
using System.IO;
using System.Xml.Linq;

namespace NGPluginManager
{
    /// <summary>
    /// The scanner definition (.scandef) of a plugin.
    /// </summary>
    internal class ScannerDefPluginFile : PluginFile
    {
        /// <summary>
        /// Checks the file: it is valid when it is XML whose root is scanner-def.
        /// </summary>
        /// <param name="file">The .scandef file.</param>
        public ScannerDefPluginFile(FileInfo file)
        {
            try
            {
                // A missing, unreadable or malformed file counts as invalid. Only the root's local
                // name is compared, so a namespace on it is ignored.
                IsValid = XDocument.Load(file.FullName).Root.Name.LocalName == "scanner-def";
            }
            catch (System.Exception)
            {
                IsValid = false;
            }
        }
    }
}
