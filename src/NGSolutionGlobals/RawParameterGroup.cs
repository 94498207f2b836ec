using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// The parameters of one category, as a flat list.
    /// </summary>
    public class RawParameterGroup
    {
        /// <summary>
        /// Creates the group of a category.
        /// </summary>
        /// <param name="category">The name of the category.</param>
        /// <param name="title">The title of the category.</param>
        public RawParameterGroup(string category, string title)
        {
            // Parameters starts empty and keeps the order of adding; the tests expect 209, 8, 210,
            // which is not sorted by ID.
            Category = category;
            // Both values are get-only and fixed at construction.
            Title = title;
        }

        /// <summary>
        /// Gets the name of the category.
        /// </summary>
        public string Category { get; }

        /// <summary>
        /// Gets the title of the category.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Gets the parameters of the category.
        /// </summary>
        public List<Parameter> Parameters { get; } = new List<Parameter>();
    }
}
