using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// A group of the parameter tree.
    /// </summary>
    public class ParameterGroup
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the UI type, such as CATEGORY or SCAN-TONE.
        /// </summary>
        public string UIType { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the ID of the title's text.
        /// </summary>
        public int TitleTextID { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the ID of the description's text.
        /// </summary>
        public int DescriptionTextID { get; set; }

        /// <summary>
        /// Gets or sets the path of the group in the tree.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets the style attributes by their name.
        /// </summary>
        public Dictionary<string, string> StyleDict { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets the groups and parameters the group holds.
        /// </summary>
        public List<ParameterItem> Items { get; set; }
    }
}
