using System.Xml.Linq;

namespace NGPluginManager
{
    /// <summary>
    /// The metadata of a plugin, as the texts of its Metafile.xml.
    /// </summary>
    internal class PluginMetadata
    {
        private readonly XElement metafile;

        /// <summary>
        /// Reads the metadata.
        /// </summary>
        /// <param name="root">The root element of Metafile.xml.</param>
        public PluginMetadata(XElement root)
        {
            // Only the root is kept, so each property reads its element again on every access.
            metafile = root;
        }

        /// <summary>
        /// These stay raw strings, with "" for an absent element. ScannerPlugIn holds Build,
        /// ReleaseDate and the versions as int, DateTime and double, so they must parse when copied
        /// there.
        /// </summary>
        public string Build => Text("build");
        public string Description => Text("description");
        public string Family => Text("family");
        public string Firmware => Text("firmware");
        public string FirmwareNameStyleVersion => Text("firmware-naming-style");
        public string Name => Text("name");
        public string Revision => Text("revision");
        public string ReleaseDate => Text("release-date");
        public string RsmVersion => Text("rsm-version");
        public string PluginSchemaVersion => Text("plugin-schema-version");
        public string ReleaseType => Text("release-type");

        /// <summary>
        /// Gets the text of a child element of the root, or "" when it is absent.
        /// </summary>
        private string Text(string element) => metafile.Element(element)?.Value ?? string.Empty;
    }
}
