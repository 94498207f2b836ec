/*
 * Command-line tool that looks up a plugin version in a plugin list by model and optional
 * firmware, prints its metadata, file paths and capabilities, then reads the plugin and, when it
 * loaded, prints its parameter tree. Main drives PluginResolver in a fixed order: look up, fill
 * capabilities, read. PrintItems and PrintGroup recurse into each other to indent the tree, two
 * spaces a level.
 */
using NGSolutionGlobals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NGPluginManager
{
    /// <summary>
    /// Reads a plugin from a plugin list and prints it with its parameter tree.
    /// Usage: ReadPlugin &lt;plugin list&gt; &lt;model&gt; [firmware]
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            // Exit codes are 2 for too few arguments, 1 for a PluginManagerException and 0
            // otherwise; arguments past the third are ignored.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: ReadPlugin <plugin list> <model> [firmware]");
                return 2;
            }

            var resolver = new PluginResolver();
            try
            {
                ScannerPlugInVersion version = args.Length > 2
                    ? resolver.GetScannerPluginVersion(args[0], args[1], args[2])
                    : resolver.GetScannerPluginVersion(args[0], args[1]);
                // ScannerPlugInVersion gives Capabilities no initializer, so this call has to run
                // before the capabilities are joined for printing.
                resolver.FillCapabilities(version);

                Console.WriteLine($"Plugin: {version.Name}");
                Console.WriteLine($"Family: {version.Family}");
                Console.WriteLine($"Build: {version.Build}");
                Console.WriteLine($"Firmware: {version.Firmware}");
                Console.WriteLine($"Models: {string.Join(", ", version.Models)}");
                foreach (var path in version.FilePaths)
                {
                    Console.WriteLine($"File {path.Key}: {path.Value}");
                }
                Console.WriteLine($"Capabilities: {string.Join(", ", version.Capabilities)}");

                Scanner scanner = resolver.ReadPlugin(version);
                Console.WriteLine($"State: {scanner.State}");
                // A plugin that didn't load is reported only by its state, and the program still
                // exits with 0.
                if (scanner.State != GlobalEnumerations.ScannerObjectStates.LOADED)
                {
                    return 0;
                }
                Console.WriteLine($"Type: {scanner.Plugin.Type}");
                PrintItems(scanner.ScannerParameters, 0);
                return 0;
            }
            catch (PluginManagerException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        /// <summary>
        /// Prints a level of the parameter tree, a line for each group and parameter.
        /// </summary>
        private static void PrintItems(List<ParameterItem> items, int depth)
        {
            string indent = new string(' ', depth * 2);
            foreach (ParameterItem item in items)
            {
                if (item.ItemType == GlobalEnumerations.NGItemTypes.GROUP)
                {
                    PrintGroup((ParameterGroup)item.Item, depth);
                    continue;
                }

                var parameter = (Parameter)item.Item;
                // Newlines in the description become " / " so each parameter stays on one line;
                // for example "Decodes Code 128 barcodes." followed by a newline and "Attribute 8"
                // prints as "Decodes Code 128 barcodes. / Attribute 8".
                Console.WriteLine($"{indent}{parameter.ID} {parameter.Title} = {parameter.CurrentValue.Value} ({parameter.CurrentValue.Caption}): "
                    + parameter.Description.Replace(Environment.NewLine, " / "));
                foreach (ParameterValue value in parameter.ParaValues.Values.Where(v => v.DependentGroup != null))
                {
                    Console.WriteLine($"{indent}  when {value.Value} ({value.Caption}):");
                    PrintGroup(value.DependentGroup, depth + 2);
                }
            }
        }

        /// <summary>
        /// Prints a group and, below it, the items it holds.
        /// </summary>
        private static void PrintGroup(ParameterGroup group, int depth)
        {
            Console.WriteLine($"{new string(' ', depth * 2)}[{group.UIType}] {group.Title}");
            PrintItems(group.Items, depth + 1);
        }
    }
}
