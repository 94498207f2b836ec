namespace NGPluginManager
{
    /// <summary>
    /// The kinds of <see cref="PluginManagerException"/>.
    /// </summary>
    public enum ExceptionType
    {
        /// <summary>
        /// This is the only kind; the tests expect it when the scandef can't be read.
        /// </summary>
        CANT_READ_PLUGIN
    }
}
