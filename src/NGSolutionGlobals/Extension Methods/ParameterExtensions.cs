using System;

namespace NGSolutionGlobals.Extension_Methods
{
    /// <summary>
    /// Extension methods of <see cref="Parameter"/>.
    /// </summary>
    public static class ParameterExtensions
    {
        /// <summary>
        /// Gets the name of a group on the parameter's path.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="level">The level of the group on the path, root being 0.</param>
        /// <returns>The group at that level, or the last one when the path is shallower.</returns>
        public static string GetParentGroupName(this Parameter parameter, int level)
        {
            // The separator is two backslashes. For example, root\\symbologies\\Code 128 splits
            // into three names, with root at level 0.
            string[] groups = parameter.AbsolutePath.Split(@"\\");
            // A level past the end gives the last name, so level 5 above gives "Code 128". A
            // negative level throws.
            return groups[Math.Min(level, groups.Length - 1)];
        }
    }
}
