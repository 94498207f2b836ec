namespace NGSolutionGlobals
{
    /// <summary>
    /// Holds the enumerations shared by the solution.
    /// </summary>
    public static class GlobalEnumerations
    {
        /// <summary>
        /// The files that make up a scanner plugin version.
        /// </summary>
        public enum ScannerPluginFileTypes
        {
            /// <summary>
            /// FilePaths need not hold every kind; the sample version in the tests holds only the
            /// first three.
            /// </summary>
            METADATA,
            SCANNERDEF,
            SCANNERPLG,
            SCANNERIMG,
            FIRMWARE,
            RELEASE_NOTES
        }

        /// <summary>
        /// The release types of a plugin.
        /// </summary>
        public enum NGPluginTypes
        {
            STANDARD,
            CUSTOM,
            BETA,
            X_CUSTOM_BETA,
            NONE,
            UNKNOWN
        }

        /// <summary>
        /// Tells whether a scanner object holds a plugin that was read.
        /// </summary>
        public enum ScannerObjectStates
        {
            /// <summary>
            /// NOT_LOADED is 0, so it is the State of a new Scanner until something sets LOADED.
            /// </summary>
            NOT_LOADED,
            LOADED
        }

        /// <summary>
        /// The kinds of item in the parameter tree.
        /// </summary>
        public enum NGItemTypes
        {
            /// <summary>
            /// GROUP is 0, so a new ParameterItem counts as a group until ItemType is set.
            /// </summary>
            GROUP,
            PARAMETER
        }
    }
}
