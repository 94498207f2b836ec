using System.IO;
using System.Xml.Linq;

namespace NGPluginManager
{
    /// <summary>
    /// The folder of a plugin.
    /// </summary>
    internal class Plugin
    {
        /// <summary>
        /// Reads the plugin's Metafile.xml and looks for its plugin file.
        /// </summary>
        /// <param name="folder">The plugin folder.</param>
        public Plugin(string folder)
        {
            // Any failure to read Metafile.xml marks the plugin invalid instead of throwing, and
            // Metadata then stays null.
            try
            {
                Metadata = new PluginMetadata(XDocument.Load(Path.Combine(folder, "Metafile.xml")).Root);
                IsValid = true;
            }
            catch (System.Exception)
            {
                IsValid = false;
            }
            // This is checked even when IsValid is false. GetFiles still throws when the folder
            // itself is missing.
            IsHavingPluginFile = Directory.GetFiles(folder, "*.plg").Length > 0;
        }

        /// <summary>
        /// Gets the metadata read from Metafile.xml.
        /// </summary>
        public PluginMetadata Metadata { get; }

        /// <summary>
        /// Gets whether Metafile.xml was read.
        /// </summary>
        public bool IsValid { get; }

        /// <summary>
        /// Gets whether the folder holds a .plg file.
        /// </summary>
        public bool IsHavingPluginFile { get; }
    }
}
