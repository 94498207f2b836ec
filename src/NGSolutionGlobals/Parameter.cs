using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// A parameter of the parameter tree.
    /// </summary>
    public class Parameter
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
        /// Gets or sets the path of the groups above the parameter.
        /// </summary>
        public string AbsolutePath { get; set; }

        /// <summary>
        /// Gets or sets the permission.
        /// </summary>
        public string Permission { get; set; }

        /// <summary>
        /// Gets or sets the value type.
        /// </summary>
        public string ValueType { get; set; }

        /// <summary>
        /// Gets or sets the UI type.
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
        /// Gets or sets the data type of the options: LIST, RANGE or STRING.
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public ParameterValue DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        public ParameterValue CurrentValue { get; set; }

        /// <summary>
        /// Gets the style attributes by their name.
        /// </summary>
        public Dictionary<string, string> StyleDict { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Gets the values of a LIST parameter by their value.
        /// </summary>
        public Dictionary<string, ParameterValue> ParaValues { get; } = new Dictionary<string, ParameterValue>();

        /// <summary>
        /// Gets or sets the regular expression a STRING value must match.
        /// </summary>
        public string RegExValidatorString { get; set; }

        /// <summary>
        /// Gets or sets the information shown beside the value.
        /// </summary>
        public string InlineInfo { get; set; }

        /// <summary>
        /// Gets or sets the largest value of a RANGE parameter.
        /// </summary>
        public int SpinnerMax { get; set; }

        /// <summary>
        /// Gets or sets the smallest value of a RANGE parameter.
        /// </summary>
        public int SpinnerMin { get; set; }

        /// <summary>
        /// Gets or sets the step of a RANGE parameter.
        /// </summary>
        public int SpinnerStep { get; set; }

        /// <summary>
        /// Gets or sets the category group that lists the parameter.
        /// </summary>
        public RawParameterGroup ScannerParameterGroup { get; set; }
    }
}
