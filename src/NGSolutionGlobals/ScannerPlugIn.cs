using System;
using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// Describes a scanner plugin: its metadata and the paths of its files.
    /// </summary>
    public class ScannerPlugIn
    {
        /// <summary>
        /// Gets or sets the build number.
        /// </summary>
        public int Build { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the scanner family.
        /// </summary>
        public string Family { get; set; }

        /// <summary>
        /// Gets or sets the firmware the plugin is made for.
        /// </summary>
        public string Firmware { get; set; }

        /// <summary>
        /// Gets or sets the version of the firmware naming style.
        /// </summary>
        public int FirmwareNameStyleVersion { get; set; }

        /// <summary>
        /// Gets or sets the paths of the plugin's files by their type.
        /// </summary>
        public Dictionary<GlobalEnumerations.ScannerPluginFileTypes, string> FilePaths { get; set; }

        /// <summary>
        /// Gets or sets the scanner models the plugin is made for.
        /// </summary>
        public List<string> Models { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the release date.
        /// </summary>
        public DateTime ReleaseDate { get; set; }

        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// Gets or sets the RSM version.
        /// </summary>
        public double RSMVersion { get; set; }

        /// <summary>
        /// Gets or sets the version of the plugin schema.
        /// </summary>
        public double SchemaVersion { get; set; }

        /// <summary>
        /// Gets or sets the release type.
        /// </summary>
        public GlobalEnumerations.NGPluginTypes Type { get; set; }
    }
}
