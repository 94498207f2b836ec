namespace NGPluginManager
{
    /// <summary>
    /// A file of a plugin.
    /// </summary>
    internal abstract class PluginFile
    {
        /// <summary>
        /// Gets whether the file is what it should be.
        /// </summary>
        public bool IsValid { get; protected set; }
    }
}
