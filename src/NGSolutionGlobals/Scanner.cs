using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// A scanner with the plugin read for it and its parameters.
    /// </summary>
    public class Scanner
    {
        /// <summary>
        /// Gets or sets the names of the scanner's capabilities.
        /// </summary>
        public List<string> Capabilities { get; set; }

        /// <summary>
        /// Gets or sets the scanner family.
        /// </summary>
        public string Family { get; set; }

        /// <summary>
        /// Gets or sets the plugin read for the scanner.
        /// </summary>
        public ScannerPlugIn Plugin { get; set; } = new ScannerPlugIn();

        /// <summary>
        /// Gets or sets the parameters by their category.
        /// </summary>
        public Dictionary<string, RawParameterGroup> RawParameterGroups { get; set; }

        /// <summary>
        /// Gets or sets the parameters by their ID.
        /// </summary>
        public Dictionary<string, Parameter> RawParameterDictionary { get; set; }

        /// <summary>
        /// Gets or sets the parameter tree.
        /// </summary>
        public List<ParameterItem> ScannerParameters { get; set; }

        /// <summary>
        /// Gets or sets whether the plugin was read.
        /// </summary>
        public GlobalEnumerations.ScannerObjectStates State { get; set; }
    }
}
