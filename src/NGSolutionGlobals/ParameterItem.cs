namespace NGSolutionGlobals
{
    /// <summary>
    /// A node of the parameter tree: a group or a parameter.
    /// </summary>
    public class ParameterItem
    {
        /// <summary>
        /// Gets or sets the <see cref="ParameterGroup"/> or <see cref="Parameter"/> this node holds.
        /// </summary>
        public object Item { get; set; }

        /// <summary>
        /// Gets or sets which of the two the node holds.
        /// </summary>
        public GlobalEnumerations.NGItemTypes ItemType { get; set; }
    }
}
