namespace NGSolutionGlobals
{
    /// <summary>
    /// A value of a parameter, with its caption.
    /// </summary>
    public class ParameterValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the ID of the caption's text.
        /// </summary>
        public int CaptionTextID { get; set; }

        /// <summary>
        /// Gets or sets the group that applies when this value is chosen.
        /// </summary>
        public ParameterGroup DependentGroup { get; set; }
    }
}
