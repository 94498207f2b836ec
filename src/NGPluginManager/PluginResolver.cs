/*
 * Turns a scanner plugin into a loaded Scanner object: it reads the plugin's metadata and its
 * scandef XML file, and it reads plugin-version entries from a plugin list file. ReadPlugin takes
 * a ScannerPlugInVersion, checks that its files exist and are valid, copies the metadata, and then
 * walks the scandef parameter tree through ReadParameters and the recursive CreateObjectTree.
 * While the tree is built, every parameter is also registered by category and by ID in two
 * instance dictionaries, through AddToRawParameters. Those dictionaries and ScanToneGroupName are
 * instance state, so one resolver should not parse two files at the same time.
 * GetScannerPluginVersion finds the matching <plugin> element by model, and by firmware in one
 * overload, and ReadPluginVersion streams its children into a ScannerPlugInVersion.
 */
#region Using Directive
using NGSolutionGlobals;
using NGSolutionGlobals.Extension_Methods;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
#endregion

namespace NGPluginManager
{
    /// <summary>
    /// Implements operations with ScannerDef files that would be returned in form of an XML Document.
    /// </summary>
    internal class PluginResolver
    {
        /// <summary>
        /// Release-type names and capability names; the release types are compared against the
        /// upper-cased ReleaseType in ReadPlugin.
        /// </summary>
        private const string CAP_PROGRAMMING = "cap-programming";
        private const string CAP_BARCODE_DECODING = "cap-barcode-decoding";
        private const string CAP_FORMATTING = "cap-formatting";
        private const string CAP_IMAGING = "cap-imaging";
        private const string STANDARD = "STANDARD";
        private const string CUSTOM = "CUSTOM";
        private const string BETA = "BETA";
        private const string X_CUSTOM_BETA = "X_CUSTOM_BETA";
        private const string NONE = "NONE";
        /// <summary>
        /// Lower-case element names of a &lt;plugin&gt; entry; ReadPluginVersion lower-cases each
        /// element name before it matches it against these.
        /// </summary>
        private const string build = "build";
        private const string description = "description";
        private const string family = "family";
        private const string firmware = "firmware";
        private const string firmwarenamingstyle = "firmware-naming-style";
        private const string name = "name";
        private const string revision = "revision";
        private const string pluginschemaversion = "plugin-schema-version";
        private const string metafilepath = "metafilepath";
        private const string scannerdef = "scannerdef";
        private const string scannerplg = "scannerplg";
        private const string scannerimage = "scannerimage";
        private const string firmwarefile = "firmwarefile";
        private const string releasenotes = "releasenotes";
        private const string models = "models";
        private const string rsmversion = "rsm-version";
        private const string releasedate = "release-date";

        /// <summary>
        /// Holds the result of the most recent scandef validity check; both ReadPlugin and
        /// FillCapabilities overwrite it.
        /// </summary>
        PluginFile scannerDefFileValidity;
        /// <summary>
        /// Backing field of the Plugin property; ReadPlugin declares a local of the same name, so
        /// it never touches this field.
        /// </summary>
        NGSolutionGlobals.ScannerPlugIn plugin;
        string pluginpath;

        /// <summary>
        /// Called to read the plugin.
        /// </summary>
        /// <param name="pluginversion">Takes the scanner def file of respective
        /// plugin version (after it is selected in scannerdef explorer)
        /// to load its parameters in scanner.</param>
        public Scanner ReadPlugin(ScannerPlugInVersion pluginversion)
        {
            // Created before the try block so that a Scanner is returned even when loading fails;
            // the caller must check State to tell the two cases apart.
            Scanner scanner = new Scanner();

            try
            {
                Dictionary<GlobalEnumerations.ScannerPluginFileTypes, string> filePaths = pluginversion.FilePaths;

                // The dictionary indexer throws KeyNotFoundException when no SCANNERDEF path is
                // present, and the catch below turns that into NOT_LOADED.
                string scannerDefFilePath = filePaths[GlobalEnumerations.ScannerPluginFileTypes.SCANNERDEF];
                FileInfo oScannerDefFile = new FileInfo(scannerDefFilePath);
                if (!oScannerDefFile.Exists)
                {
                    // ValidityFailed always throws, so the first failed check ends the read and no
                    // later step runs.
                    ValidityFailed();
                }

                scannerDefFileValidity = new ScannerDefPluginFile(oScannerDefFile);
                if (!scannerDefFileValidity.IsValid)
                {
                    ValidityFailed();
                }

                FileInfo scannerPlgFile = new FileInfo(filePaths[GlobalEnumerations.ScannerPluginFileTypes.SCANNERPLG]);
                if (!scannerPlgFile.Exists)
                {
                    ValidityFailed();
                }

                // Metadata is read from the folder that holds the scandef file, so the scandef
                // file and the plugin metadata must sit in the same directory.
                Plugin plugin = new Plugin(oScannerDefFile.Directory.FullName);
                if (!plugin.IsValid || !plugin.IsHavingPluginFile)
                {
                    ValidityFailed();
                }

                CapabilityList capabilityList = new CapabilityList();
                // Capabilities are read straight from the scandef path before any metadata
                // parsing, so a metadata parse error after this still leaves the scanner
                // NOT_LOADED.
                scanner.Capabilities = capabilityList.ReadScandef(scannerDefFilePath);


                string s_val = string.Empty;
                scanner.Family = plugin.Metadata.Family;
                // A blank or whitespace-only build leaves Build unchanged; non-numeric text makes
                // int.Parse throw, which ends in NOT_LOADED.
                s_val = plugin.Metadata.Build.Trim();
                if (s_val != string.Empty)
                {
                    scanner.Plugin.Build = int.Parse(s_val);
                }

                scanner.Plugin.Description = plugin.Metadata.Description;
                scanner.Plugin.Family = plugin.Metadata.Family;
                scanner.Plugin.Firmware = plugin.Metadata.Firmware;
                // Unlike Build, this value is not trimmed before the empty check or the parse.
                if (plugin.Metadata.FirmwareNameStyleVersion != string.Empty)
                {
                    scanner.Plugin.FirmwareNameStyleVersion = int.Parse(plugin.Metadata.FirmwareNameStyleVersion);
                }
                scanner.Plugin.FilePaths = pluginversion.FilePaths;
                scanner.Plugin.Models = pluginversion.Models;
                scanner.Plugin.Revision = plugin.Metadata.Revision;
                scanner.Plugin.Name = plugin.Metadata.Name;
                /*Parse date in following format dd/MM/yyyy and set release date*/
                DateTime dateTime;
                // Only the exact day/month/four-digit-year form with slashes is accepted; any
                // other form silently leaves ReleaseDate unset instead of failing the load.
                if (DateTime.TryParseExact(plugin.Metadata.ReleaseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                {
                    scanner.Plugin.ReleaseDate = dateTime;
                }
                /* Parsing of RSM Version is not independent of current culture. 
                 * This means that it will fail in cultures using comma as decimal point.
                 * Rather than change values in Files, we will change only current culture info
                 * for this one parse operation by explicitly specifying the Numeric format 
                 * and the en-US culture.
                 */
                s_val = plugin.Metadata.RsmVersion.Trim();
                if (s_val != string.Empty)
                {
                    scanner.Plugin.RSMVersion = double.Parse(s_val, new CultureInfo("en-US", false));
                }

                // Parsed with the same fixed en-US culture as the RSM version, so "1.5" gives 1.5
                // in any current culture.
                s_val = plugin.Metadata.PluginSchemaVersion.Trim();
                if (s_val != string.Empty)
                {
                    scanner.Plugin.SchemaVersion = double.Parse(s_val, new CultureInfo("en-US", false));
                }

                // The upper-casing makes the match case-insensitive, so "beta" maps to BETA; any
                // text outside the five names maps to UNKNOWN.
                switch (plugin.Metadata.ReleaseType.ToUpper())
                {
                    case STANDARD:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.STANDARD;
                        break;
                    case CUSTOM:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.CUSTOM;
                        break;
                    case BETA:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.BETA;
                        break;
                    case X_CUSTOM_BETA:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.X_CUSTOM_BETA;
                        break;
                    case NONE:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.NONE;
                        break;
                    default:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.UNKNOWN;
                        break;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, loading the scandef does not fetch any external DTD or entity
                // that the file references.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(oScannerDefFile.FullName);

                // These dictionaries are instance fields that CreateObjectTree fills, so they are
                // emptied here; otherwise parameters from an earlier ReadPlugin call on this
                // resolver would mix with this file's parameters.
                RawParameters.Clear();
                RawParameterDictionary.Clear();

                // Selects every element directly under scanner-def/parameter-categories; these
                // become the top level of the parameter tree.
                XmlNodeList groupList = xmlDoc.SelectNodes(XPathConstants.parameter_categories);

                var pluginParameters = ReadParameters(groupList);
                scanner.RawParameterGroups = RawParameters;
                scanner.RawParameterDictionary = RawParameterDictionary;
                scanner.ScannerParameters = pluginParameters;

                // Reached only when every step above succeeded.
                scanner.State = GlobalEnumerations.ScannerObjectStates.LOADED;
            }
            catch (System.Exception)
            {
                // Any exception, including the PluginManagerException from ValidityFailed and
                // parse errors, is absorbed here, and the scanner may keep the fields that were
                // set before the failure.
                scanner.State = GlobalEnumerations.ScannerObjectStates.NOT_LOADED;
            }
            
            return scanner;
        }

        /// <summary>
        /// Always throws the CANT_READ_PLUGIN error; its checks use it as a statement.
        /// </summary>
        private static void ValidityFailed() => throw new PluginManagerException(ExceptionType.CANT_READ_PLUGIN, PluginManagerResource.CANT_READ_PLUGIN);

        /// <summary>
        /// Called to load the plugin Parameters. This method is called recursively over
        /// the entire .scandef file.
        /// </summary>
        /// <param name="groupList">takes the nodelist obtained by an xpath for the parameters. This
        /// node list is then used to iterate through the entire parameter structure of the
        /// selected .scandef file.</param>
        public List<ParameterItem> ReadParameters(XmlNodeList groupList)
        {
            // Starts the recursion with "root" as category, title and path, so parameters that sit
            // under no category group are registered in a raw group keyed "root".
            return CreateObjectTree(groupList, "root", "root", "root");
        }

        /// <summary>
        /// Category name to raw group, filled by AddToRawParameters; a group's title is the one
        /// passed in when its category is first met.
        /// </summary>
        private Dictionary<string, RawParameterGroup> RawParameters = new Dictionary<string, RawParameterGroup>();
        /// <summary>
        /// Parameter ID to parameter across the whole file; when an ID repeats, the later parameter
        /// wins.
        /// </summary>
        private Dictionary<string, Parameter> RawParameterDictionary = new Dictionary<string, Parameter>();

        /// <summary>
        /// Runs the same existence and validity checks as the start of ReadPlugin and stores the
        /// capabilities on the version itself; it has no catch, so a failed check reaches the
        /// caller as a PluginManagerException.
        /// </summary>
        public void FillCapabilities(ScannerPlugInVersion pluginversion)
        {
            string scannerDefFilePath = pluginversion.FilePaths[GlobalEnumerations.ScannerPluginFileTypes.SCANNERDEF];

            FileInfo oScannerDefFile = new FileInfo(scannerDefFilePath);
            if (!oScannerDefFile.Exists)
            {
                ValidityFailed();
            }

            scannerDefFileValidity = new ScannerDefPluginFile(oScannerDefFile);
            if (!scannerDefFileValidity.IsValid)
            {
                ValidityFailed();
            }
            
            CapabilityList capabilityList = new CapabilityList();
            pluginversion.Capabilities = capabilityList.ReadScandef(scannerDefFilePath);
        }

        /// <summary>
        /// Title of the most recent SCAN-TONE group met by CreateObjectTree; ReadPlugin does not
        /// reset it, so it keeps its value from earlier files until another SCAN-TONE group
        /// replaces it.
        /// </summary>
        string ScanToneGroupName = "";

        /// <summary>
        /// This is a recursive method, called to construct the plugin tree.
        /// </summary>
        /// <param name="children">The child XmlNodes for which the lay-out is to be determined.</param>
        /// <param name="category">The parent category path.</param>
        /// <param name="title">The title of level.</param>
        /// <param name="absolutePath">Plugin path upto the desired level.</param>
        /// <returns>The tree like structure recursively created.</returns>
        private List<ParameterItem> CreateObjectTree(XmlNodeList children, string category, string title, string absolutePath)
        {
            // Items of this level only; nested groups keep their own children in
            // ParameterGroup.Items.
            List<ParameterItem> cLevelParameters = new List<ParameterItem>();

            #region xpaths

            // These local XPath constants hide the class constants of the same names, so inside
            // this method name and id are XPath expressions and not element names.
            const string dependent_group = "child::group";

            const string title_text_id = "child::title/attribute::text-id";
            const string desc = "child::desc";
            const string desc_text_id = "child::desc/attribute::text-id";
            const string ui_type = "child::style/attribute::ui-type";
            const string style_dict = "child::style/attribute::*";

            const string id = "attribute::id";
            const string name = "attribute::name";
            const string value_type = "attribute::value-type";
            const string permission = "attribute::permission";

            const string default_value = "child::default-value";

            const string data_type = "child::options/attribute::data-type";
            const string caption = "child::caption";
            const string caption_text_id = "child::caption/attribute::text-id";
            const string value = "attribute::value";
            const string options = "child::options";

            const string spin_max = "child::options/child::max/attribute::value";
            const string spin_min = "child::options/child::min/attribute::value";
            const string spin_step = "child::options/child::stepper/attribute::value";
            const string spin_measure = "child::options/child::measurement/attribute::value";

            const string info = "child::options/child::info/attribute::value";
            const string reg_ex = "child::options/child::validation/attribute::value";

            #endregion

            foreach (XmlNode child in children)
            {
                XmlElement childElement;
                try
                {
                    // A node that is not an element makes the cast throw, and the method then
                    // returns the items gathered so far, skipping any siblings after it.
                    childElement = (XmlElement)child;
                }
                catch (System.InvalidCastException)
                {
                    return cLevelParameters;
                }

                if (childElement.Name == "group")
                {
                    int j = 0;
                    ParameterGroup oGroup = new ParameterGroup();
                    // Each group needs an id, a name, a style ui-type, and text-id attributes on
                    // title and desc; when one is missing, SelectSingleNode returns null and the
                    // InnerText access throws.
                    oGroup.ID = childElement.SelectSingleNode(id).InnerText;
                    oGroup.Name = childElement.SelectSingleNode(name).InnerText;
                    oGroup.UIType = childElement.SelectSingleNode(ui_type).InnerText;

                    oGroup.Path = absolutePath;

                    // A text-id that is not a number becomes 0, so its resource key is "K_0".
                    oGroup.TitleTextID = Int32.TryParse(childElement.SelectSingleNode(title_text_id).InnerText, out j) ? j : 0;
                    oGroup.DescriptionTextID = Int32.TryParse(childElement.SelectSingleNode(desc_text_id).InnerText, out j) ? j : 0;
                    var title_value_msg = "";
                    var title_key = "K_" + oGroup.TitleTextID;
                    // The title is looked up as "K_" plus the text ID in PluginRes, then in
                    // PrintRes, and last it falls back to the inline <title> text; an exception
                    // during a lookup also falls back to that text.
                    try
                    {
                        title_value_msg = Properties.PluginRes.ResourceManager.GetString(title_key);
                        if (string.IsNullOrEmpty(title_value_msg))
                        {
                            title_value_msg = Properties.PrintRes.ResourceManager.GetString(title_key);
                            if (string.IsNullOrEmpty(title_value_msg))
                            {
                                title_value_msg = childElement.SelectSingleNode(XPathConstants.title).InnerText;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        title_value_msg = childElement.SelectSingleNode(XPathConstants.title).InnerText;
                    }

                    oGroup.Title = title_value_msg; 

                    /*We need scantone Group name in order to avoid appending parameter Id
                     * Everytime to characters string in scantone group since 
                     * the devices have attribute Id in scantone string
                     */
                    if (oGroup.UIType == "SCAN-TONE")
                    {
                        ScanToneGroupName = oGroup.Title;
                    }
                    
                    // The description is resolved the same way, PluginRes then PrintRes, with
                    // <desc> text as the fallback.
                    title_key = "K_" + oGroup.DescriptionTextID;
                    try
                    {
                        title_value_msg = Properties.PluginRes.ResourceManager.GetString(title_key);
                        if (string.IsNullOrEmpty(title_value_msg))
                        {
                            title_value_msg = Properties.PrintRes.ResourceManager.GetString(title_key);
                            if (string.IsNullOrEmpty(title_value_msg))
                            {
                                title_value_msg = childElement.SelectSingleNode(desc).InnerText;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        title_value_msg = childElement.SelectSingleNode(desc).InnerText;
                    }

                    oGroup.Description = title_value_msg;


                    // Copies each <style> attribute, ui-type included, by attribute name.
                    foreach (XmlNode node in childElement.SelectNodes(style_dict))
                    {
                        oGroup.StyleDict.Add(node.Name, node.InnerText);
                    }

                    // The group item is added before its children are parsed; the children go into
                    // oGroup.Items and are not added to this level's list.
                    var item = new ParameterItem();
                    item.Item = oGroup;
                    item.ItemType = GlobalEnumerations.NGItemTypes.GROUP;
                    cLevelParameters.Add(item);

                    // Only group and parameter children are passed down, so other child elements
                    // such as title, desc and style are left out.
                    XmlNodeList parameterList = child.SelectNodes("child::*[self::group or self::parameter]");
                    // A group whose ui-type is "category" in any case becomes the category, by
                    // name, and the title for everything below it; other groups inherit both. The
                    // path grows only for non-category groups that have children: with
                    // absolutePath "root" and a child-bearing group titled "Beeper", children get
                    // "root\\Beeper", because the verbatim string holds two backslashes.
                    oGroup.Items = CreateObjectTree(parameterList, oGroup.UIType.ToLower() == "category" ? oGroup.Name : category, oGroup.UIType.ToLower() == "category" ? oGroup.Title : title, absolutePath + (parameterList.Count > 0 && oGroup.UIType.ToLower() != "category" ? @"\\" + oGroup.Title : ""));
                }
                else if (childElement.Name == "parameter")
                {
                    int i = 0;
                    Parameter someParameter = new Parameter();
                    ParameterItem pItem = new ParameterItem();
                    pItem.Item = someParameter;
                    pItem.ItemType = GlobalEnumerations.NGItemTypes.PARAMETER;
                    // The item is listed before its fields are read; if a required node below is
                    // missing, the exception still leaves this method.
                    cLevelParameters.Add(pItem);

                    someParameter.ID = childElement.SelectSingleNode(id).InnerText;
                    someParameter.Name = childElement.SelectSingleNode(name).InnerText;
                    someParameter.AbsolutePath = absolutePath;
                    someParameter.Permission = childElement.SelectSingleNode(permission).InnerText;
                    someParameter.ValueType = childElement.SelectSingleNode(value_type).InnerText;
                    // The ui-type is upper-cased here, so later comparisons such as "TEXT" and
                    // "RANGE" use upper case.
                    someParameter.UIType = childElement.SelectSingleNode(ui_type).InnerText.ToUpper();
                   
                    someParameter.TitleTextID = Int32.TryParse(childElement.SelectSingleNode(title_text_id).InnerText, out i) ? i : 0;

                    // An ID of "5002" is stored as "45132" before the description suffix and the
                    // dictionary key are built, so both use "45132".
                    if (someParameter.ID == "5002")
                    {
                        someParameter.ID = "45132";
                    }
                    someParameter.DescriptionTextID = Int32.TryParse(childElement.SelectSingleNode(desc_text_id).InnerText, out i) ? i : 0;

                    // Title and then description are resolved with the same PluginRes, PrintRes,
                    // then XML fallback used for groups.
                    var param_value_msg = "";
                    var param_key = "K_" + someParameter.TitleTextID;
                    try
                    {
                        param_value_msg = Properties.PluginRes.ResourceManager.GetString(param_key);
                        if (string.IsNullOrEmpty(param_value_msg))
                        {
                            param_value_msg = Properties.PrintRes.ResourceManager.GetString(param_key);
                            if (string.IsNullOrEmpty(param_value_msg))
                            {
                                param_value_msg = childElement.SelectSingleNode(XPathConstants.title).InnerText;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        param_value_msg = childElement.SelectSingleNode(XPathConstants.title).InnerText;
                    }

                    someParameter.Title = param_value_msg;
                    param_key = "K_" + someParameter.DescriptionTextID;
                    try
                    {
                        param_value_msg = Properties.PluginRes.ResourceManager.GetString(param_key);
                        if (string.IsNullOrEmpty(param_value_msg))
                        {
                            param_value_msg = Properties.PrintRes.ResourceManager.GetString(param_key);
                            if (string.IsNullOrEmpty(param_value_msg))
                            {
                                param_value_msg = childElement.SelectSingleNode(desc).InnerText;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        param_value_msg = childElement.SelectSingleNode(desc).InnerText;
                    }
                    string full_description = param_value_msg;
                    // Only IDs shorter than six characters whose GetParentGroupName(4) result
                    // differs from the trimmed ScanToneGroupName get the attribute suffix. For ID
                    // "140" and description "Enables beep", the description becomes "Enables
                    // beep", a newline, then the Attribute resource text, a space and "140". A
                    // non-numeric ID such as "A1" makes Convert.ToInt32 throw; the empty catch
                    // swallows that and the description stays unchanged.
                    if (someParameter.ID.Length < 6)
                    {
                        if (someParameter.GetParentGroupName(4) != ScanToneGroupName.Trim())
                        {
                            try
                            {
                                if (Convert.ToInt32(someParameter.ID) >= 0 && someParameter.ID != null)
                                {
                                    // The newline is added only when there is text before it, so
                                    // an empty description becomes just the attribute text.
                                    if (!string.IsNullOrEmpty(full_description))
                                        full_description += Environment.NewLine;
                                    full_description += Properties.NGPluginManagerRes.Attribute + " " + someParameter.ID;
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }
                    }
                    someParameter.Description = full_description;

                    someParameter.DefaultValue = new ParameterValue();
                    // Every parameter needs a <default-value> element; the current value starts
                    // equal to it, and the captions stay empty unless a matching option fills them
                    // in below.
                    someParameter.DefaultValue.Value = childElement.SelectSingleNode(default_value).InnerText;
                    someParameter.DefaultValue.Caption = "";

                    someParameter.CurrentValue = new ParameterValue();
                    someParameter.CurrentValue.Caption = "";
                    someParameter.CurrentValue.Value = someParameter.DefaultValue.Value;
                    // The data-type attribute on <options> decides which of the three branches
                    // below reads the option details.
                    someParameter.DataType = childElement.SelectSingleNode(data_type).InnerText;

                    foreach (XmlNode node in childElement.SelectNodes(style_dict))
                    {
                        someParameter.StyleDict.Add(node.Name, node.InnerText);
                    }

                    // For strings, the validation regex and the info text are read, and any
                    // ui-type other than TEXT or DEFAULT is forced to TEXT. If either node is
                    // missing, the exception skips the rest of the block, so the ui-type stays as
                    // it was read.
                    if (someParameter.DataType == "STRING")
                    {
                        try
                        {
                            someParameter.RegExValidatorString = childElement.SelectSingleNode(reg_ex).InnerText;
                            someParameter.InlineInfo = childElement.SelectSingleNode(info).InnerText;
                            if (someParameter.UIType != "TEXT" && someParameter.UIType != "DEFAULT")
                            {
                                someParameter.UIType = "TEXT";
                            }
                        }
                        catch (System.Exception) { }
                    }
                    else if (someParameter.DataType == "RANGE")
                    {
                        // Max, min and stepper values that are not numbers become 0, but the
                        // <measurement> element is required, and its absence throws out of the
                        // method.
                        someParameter.SpinnerMax = int.TryParse(childElement.SelectSingleNode(spin_max).InnerText, out i) ? i : 0;
                        someParameter.SpinnerMin = int.TryParse(childElement.SelectSingleNode(spin_min).InnerText, out i) ? i : 0;
                        someParameter.SpinnerStep = int.TryParse(childElement.SelectSingleNode(spin_step).InnerText, out i) ? i : 0;
                        someParameter.InlineInfo = childElement.SelectSingleNode(spin_measure).InnerText;
                        if (someParameter.UIType != "RANGE")
                        {
                            someParameter.UIType = "RANGE";
                        }
                    }
                    else
                    {
                        // Any other data type is treated as a list of choices: each child of
                        // <options> is one value with a value attribute and a caption text-id.
                        foreach (XmlNode node in childElement.SelectSingleNode(options))
                        {
                            i = 0;
                            ParameterValue pVal = new ParameterValue();
                            pVal.Value = node.SelectSingleNode(value).InnerText;
                            pVal.CaptionTextID = Int32.TryParse(node.SelectSingleNode(caption_text_id).InnerText, out i) ? i : 0;
                            var msg = "";
                            // The caption is resolved like titles, PluginRes then PrintRes, with
                            // the option's <caption> text as the fallback.
                            var key = "K_" + pVal.CaptionTextID;
                            try
                            {
                                msg = Properties.PluginRes.ResourceManager.GetString(key);
                                if (string.IsNullOrEmpty(msg))
                                {
                                    msg = Properties.PrintRes.ResourceManager.GetString(key);
                                    if (string.IsNullOrEmpty(msg))
                                    {
                                        msg = node.SelectSingleNode(caption).InnerText;
                                    }
                                }
                            }
                            catch (System.Exception)
                            {
                                msg = node.SelectSingleNode(caption).InnerText;
                            }

                            pVal.Caption = msg;
                            // The option whose value equals the default value gives its caption
                            // and caption ID to both the default and the current value; when no
                            // option matches, both captions stay empty.
                            if (pVal.Value == someParameter.CurrentValue.Value)
                            {
                                someParameter.DefaultValue.Caption = pVal.Caption;
                                someParameter.DefaultValue.CaptionTextID = pVal.CaptionTextID;
                                someParameter.CurrentValue.Caption = someParameter.DefaultValue.Caption;
                                someParameter.CurrentValue.CaptionTextID = someParameter.DefaultValue.CaptionTextID;
                            }
                            if (node.SelectSingleNode(dependent_group) != null)
                            {
                                // A <group> inside an option is parsed with the parameter's
                                // category and title, and its path is extended by the parameter's
                                // title. Only the first resulting item is kept, cast to
                                // ParameterGroup. Parameters inside that group are registered in
                                // the raw dictionaries before the parameter that owns them,
                                // because the recursion runs first.
                                pVal.DependentGroup = (ParameterGroup)CreateObjectTree(node.SelectNodes(dependent_group + "/self::*[self::group or self::parameter]"), category, title, absolutePath + @"\\" + someParameter.Title)[0].Item;
                            }
                            someParameter.ParaValues.Add(pVal.Value, pVal);
                        }
                    }
                    // Registration happens only after the parameter is fully built, so a parameter
                    // whose parsing threw is listed in this level's items but never appears in the
                    // raw dictionaries.
                    AddToRawParameters(someParameter, category, title);
                }
            }
            return cLevelParameters;
        }

        void AddToRawParameters(Parameter parameter, string category, string title)
        {
            // The first parameter seen in a category creates its raw group and fixes its title;
            // later parameters of the same category join that group, whatever title they carry.
            if (!RawParameters.ContainsKey(category))
            {
                RawParameters.Add(category, new RawParameterGroup(category,title));
            }
            // Sets the back-reference from the parameter to its raw group before the parameter is
            // added to that group's list.
            parameter.ScannerParameterGroup = RawParameters[category];
            
            RawParameters[category].Parameters.Add(parameter);

            // A repeated ID replaces the earlier entry in the dictionary. Both parameters stay in
            // their group lists, so with ID "140" seen twice the dictionary holds the second one
            // and the list holds both.
            if (RawParameterDictionary.ContainsKey(parameter.ID))
            {
                RawParameterDictionary.Remove(parameter.ID);
            }
            RawParameterDictionary.Add(parameter.ID, parameter);
        }

        /// <summary>
        /// Gets or sets the selected plugin.
        /// </summary>
        /// <returns>NGScannerPlugIn object depicting the selected plugin.</returns>
        public ScannerPlugIn Plugin
        {
            get
            { return plugin; }
            set
            { plugin = value; }
        }

        /// <summary>
        /// Gets or sets the path to the desired Plugin.
        /// </summary>
        public string PluginPath
        {
            set
            { pluginpath = value; }
            get { return pluginpath; }
        }

        /// <summary>
        /// Loads the whole plugin list into memory and returns the version of the first
        /// &lt;plugin&gt; whose firmware matches exactly and whose &lt;models&gt; include the
        /// model. First() throws InvalidOperationException when nothing matches.
        /// </summary>
        internal ScannerPlugInVersion GetScannerPluginVersion(string xmlpath, string model, string firmware)
        {
            XElement pluginList;
            // DTDs are ignored and no resolver is set, so loading the list does not fetch external
            // resources; whitespace-only nodes are dropped so that ReadPluginVersion sees only
            // elements and text.
            using (var fileReader = XmlReader.Create(xmlpath, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, IgnoreWhitespace = true }))
            {
                pluginList = XElement.Load(fileReader);
            }
            // PluginResolver.firmware is written out in full because the method parameter named
            // firmware hides the class constant. Values are compared exactly and with case
            // sensitivity.
            var pluginElement = pluginList.Descendants("plugin").Where(c => c.Element(PluginResolver.firmware).Value.Equals(firmware) && c.Element(models).Elements("model").Any(d => d.Value.Equals(model))).First();

            var xmlreader = pluginElement.CreateReader();

            return ReadPluginVersion(xmlreader);
        }

        /// <summary>
        /// Same as the overload above but matches on the model alone, so the first &lt;plugin&gt;
        /// listing that model wins, whatever its firmware.
        /// </summary>
        internal ScannerPlugInVersion GetScannerPluginVersion(string xmlpath, string model)
        {
            XElement pluginList;
            using (var fileReader = XmlReader.Create(xmlpath, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, IgnoreWhitespace = true }))
            {
                pluginList = XElement.Load(fileReader);
            }
            var pluginElement = pluginList.Descendants("plugin").Where(c => c.Element(models).Elements("model").Any(d => d.Value.Equals(model))).First();

            var xmlreader = pluginElement.CreateReader();

            return ReadPluginVersion(xmlreader);
        }

        /// <summary>
        /// Streams the children of one &lt;plugin&gt; element into a new ScannerPlugInVersion,
        /// turning each known child name into a field or a file path entry.
        /// </summary>
        private ScannerPlugInVersion ReadPluginVersion(XmlReader xr)
        {
            var version = new ScannerPlugInVersion();
            version.FilePaths = new Dictionary<GlobalEnumerations.ScannerPluginFileTypes, string>();

            // Positions on the <plugin> element itself; the following Read moves to its first
            // child node.
            xr.MoveToContent();
            bool foundElement = xr.Read();
            do
            {
                // ReadElementString consumes a whole element and advances the reader, so this
                // branch does not call Read itself; empty elements and non-element nodes take the
                // else branch, which does.
                if (xr.NodeType == XmlNodeType.Element && !xr.IsEmptyElement)
                {
                    // Element names are lower-cased, so <Build> and <build> both match. A
                    // non-empty element with an unknown name is still consumed and simply ignored.
                    string elementName = xr.Name.ToLower();
                    // <models> is not read as a string because it holds child elements; the models
                    // case reads it through a subtree reader instead.
                    string elementValue = elementName == models ? string.Empty : xr.ReadElementString();
                    switch (elementName)
                    {
                        case build:
                            // Unlike ReadPlugin, a blank or non-numeric build throws here, and
                            // that exception reaches the caller of GetScannerPluginVersion.
                            version.Build = int.Parse(elementValue);
                            break;
                        case description:
                            version.Description = elementValue;
                            break;
                        case family:
                            version.Family = elementValue;
                            break;
                        case firmware:
                            version.Firmware = elementValue;
                            break;
                        case firmwarenamingstyle:
                            version.FirmwareNameStyleVersion = int.Parse(elementValue.Trim());
                            break;
                        case name:
                            version.Name = elementValue;
                            break;
                        case revision:
                            version.Revision = elementValue;
                            break;
                        case pluginschemaversion:
                            version.SchemaVersion = double.Parse(elementValue.Trim(), new CultureInfo("en-US", false));
                            break;
                        case metafilepath:
                            // Each file kind can appear only once; a second entry of the same kind
                            // makes Dictionary.Add throw ArgumentException.
                            version.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.METADATA, elementValue);
                            break;
                        case scannerdef:
                            version.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.SCANNERDEF, elementValue);
                            break;
                        case scannerplg:
                            version.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.SCANNERPLG, elementValue);
                            break;
                        case scannerimage:
                            version.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.SCANNERIMG, elementValue);
                            break;
                        case firmwarefile:
                            version.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.FIRMWARE, elementValue);
                            break;
                        case releasenotes:
                            version.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.RELEASE_NOTES, elementValue);
                            break;
                        case rsmversion:
                            double rsmVersionValue = 0.0;
                            // TryParse with NumberStyles.Any and en-US rules accepts forms such as
                            // "1,000.5". Any failure leaves 0.0 instead of throwing.
                            double.TryParse(elementValue, NumberStyles.Any, new CultureInfo("en-US", false), out rsmVersionValue);
                            version.RSMVersion = rsmVersionValue;
                            break;
                        case releasedate:
                            DateTime releaseDate;
                            // A date that does not match leaves ReleaseDate unset; the early break
                            // only skips the assignment.
                            if (!DateTime.TryParseExact(elementValue, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out releaseDate))
                            {
                                break;
                            }
                            version.ReleaseDate = releaseDate;
                            break;
                        case models:
                            // The subtree reader walks only the <models> element and adds the text
                            // of each <model> child to version.Models.
                            var reader = xr.ReadSubtree();
                            bool reg = reader.Read();
                            do
                            {
                                // ReadElementString advances the subtree reader past each <model>,
                                // so Read is called only for the other nodes.
                                if (reader.NodeType == XmlNodeType.Element && "model".Equals(reader.Name))
                                    version.Models.Add(reader.ReadElementString());
                                else
                                    reg = reader.Read();
                            } while (reg);
                            break;
                    }
                }
                else
                {
                    // Moves on to the next node; the loop ends when Read reports that no nodes are
                    // left.
                    foundElement = xr.Read();
                }
            } while (foundElement);

            return version;
        }

        /// <summary>
        /// XPath expressions against the scandef layout; ReadPlugin uses parameter_categories, and
        /// CreateObjectTree uses title for its title fallbacks.
        /// </summary>
        private static class XPathConstants
        {
            public const string parameter_categories = "child::scanner-def/child::parameter-categories/child::*";
            public const string title = "child::title";
            public const string title_text_id = "child::title/attribute::text-id";
            public const string desc = "child::desc";
            public const string desc_text_id = "child::desc/attribute::text-id";
            public const string ui_type = "child::style/attribute::ui-type";
            public const string style_dict = "child::style/attribute::*";
            public const string id = "attribute::id";
            public const string name = "attribute::name";
            public const string value_type = "attribute::value-type";
            public const string permission = "attribute::permission";
            public const string default_value = "child::default-value";
            public const string data_type = "child::options/attribute::data-type";
            public const string caption = "child::caption";
            public const string caption_text_id = "child::caption/attribute::text-id";
            public const string sequence = "attribute::sequence";
            public const string value = "attribute::value";
            public const string options = "child::options";
            public const string dependent_group = "child::group";
            public const string spin_max = "child::options/child::max/attribute::value";
            public const string spin_min = "child::options/child::min/attribute::value";
            public const string spin_step = "child::options/child::stepper/attribute::value";
            public const string spin_measure = "child::options/child::measurement/attribute::value";
            public const string info = "child::options/child::info/attribute::value";
            public const string reg_ex = "child::options/child::validation/attribute::value";
        }
    }
}
