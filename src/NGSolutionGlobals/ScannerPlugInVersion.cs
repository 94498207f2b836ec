using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// A version of a scanner plugin as a plugin list names it.
    /// </summary>
    public class ScannerPlugInVersion : ScannerPlugIn
    {
        /// <summary>
        /// Gets or sets the names of the capabilities its scanner definition declares.
        /// </summary>
        public List<string> Capabilities { get; set; }
    }
}
