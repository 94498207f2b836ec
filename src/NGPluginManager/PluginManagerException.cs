using System;

namespace NGPluginManager
{
    /// <summary>
    /// Thrown when a plugin can't be handled.
    /// </summary>
    public class PluginManagerException : Exception
    {
        /// <summary>
        /// Creates the exception.
        /// </summary>
        /// <param name="type">What went wrong.</param>
        /// <param name="message">The message.</param>
        public PluginManagerException(ExceptionType type, string message) : base(message)
        {
            // Type lets callers tell failures apart without parsing the message, as the tests do.
            Type = type;
        }

        /// <summary>
        /// Gets what went wrong.
        /// </summary>
        public ExceptionType Type { get; }
    }
}
