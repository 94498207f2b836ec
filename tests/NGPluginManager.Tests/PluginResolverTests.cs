/*
 * xUnit tests that run PluginResolver against the sample plugin list and its SCN-100 folder. They
 * check version lookup, the parsed metadata and parameter tree, and how missing or invalid files
 * are reported. Each test starts from GetScannerPluginVersion, then edits the returned FilePaths
 * or calls ReadPlugin or FillCapabilities on the result.
 */
using NGSolutionGlobals;
using System;
using System.Linq;
using Xunit;
using FileTypes = NGSolutionGlobals.GlobalEnumerations.ScannerPluginFileTypes;

namespace NGPluginManager.Tests
{
    /// <summary>
    /// Tests PluginResolver on the sample plugin under examples/plugins, as the example program calls it.
    /// </summary>
    public class PluginResolverTests
    {
        /// <summary>
        /// Both paths are relative, so the working directory must hold examples/. The folder path
        /// ends with a slash so the file names below can be appended to it directly.
        /// </summary>
        private const string PluginList = "examples/plugins/Plugins.xml";
        private const string PluginFolder = "examples/plugins/SCN-100/";

        /// <summary>
        /// xUnit builds a new class instance for each test, so no resolver state carries over from
        /// one test to the next.
        /// </summary>
        private readonly PluginResolver resolver = new PluginResolver();

        [Fact]
        public void GetScannerPluginVersionReadsEveryFieldOfTheMatchingEntry()
        {
            // A lookup by the second model alone and a lookup by the first model with its firmware
            // must both resolve to the same entry.
            foreach (ScannerPlugInVersion version in new[]
            {
                resolver.GetScannerPluginVersion(PluginList, "SCN-100HD"),
                resolver.GetScannerPluginVersion(PluginList, "SCN-100", "FW100-R01")
            })
            {
                Assert.Equal("SCN-100 Standard", version.Name);
                Assert.Equal("Sample plugin of the SCN-100 scanners.", version.Description);
                Assert.Equal("SCN", version.Family);
                Assert.Equal(12, version.Build);
                Assert.Equal("A", version.Revision);
                Assert.Equal(1.5, version.SchemaVersion);
                Assert.Equal("FW100-R01", version.Firmware);
                Assert.Equal(1, version.FirmwareNameStyleVersion);
                Assert.Equal(2.1, version.RSMVersion);
                Assert.Equal(new DateTime(2026, 8, 1), version.ReleaseDate);
                Assert.Equal(new[] { "SCN-100", "SCN-100HD" }, version.Models);
                Assert.Equal(PluginFolder + "Metafile.xml", version.FilePaths[FileTypes.METADATA]);
                Assert.Equal(PluginFolder + "SCN-100.scandef", version.FilePaths[FileTypes.SCANNERDEF]);
                Assert.Equal(PluginFolder + "SCN-100.plg", version.FilePaths[FileTypes.SCANNERPLG]);
                // Only the metadata, scandef and plugin file paths are present; the other file
                // types have no entry.
                Assert.Equal(3, version.FilePaths.Count);
            }
        }

        [Fact]
        public void ReadPluginReadsMetadataAndTheParameterTree()
        {
            // Capabilities are asserted below without FillCapabilities being called, so ReadPlugin
            // fills them itself.
            Scanner scanner = resolver.ReadPlugin(resolver.GetScannerPluginVersion(PluginList, "SCN-100"));

            Assert.Equal(GlobalEnumerations.ScannerObjectStates.LOADED, scanner.State);
            Assert.Equal(GlobalEnumerations.NGPluginTypes.STANDARD, scanner.Plugin.Type);
            Assert.Equal("SCN-100 Standard", scanner.Plugin.Name);
            Assert.Equal(12, scanner.Plugin.Build);
            Assert.Equal(new DateTime(2026, 8, 1), scanner.Plugin.ReleaseDate);
            Assert.Equal(new[] { "cap-programming", "cap-barcode-decoding" }, scanner.Capabilities);

            // Tree shape: the first top-level item is a CATEGORY group with one child group, Code
            // 128, whose first item is the enable parameter and second the length parameter.
            var category = (ParameterGroup)scanner.ScannerParameters[0].Item;
            var code128 = (ParameterGroup)category.Items.Single().Item;
            var enable = (Parameter)code128.Items[0].Item;
            var length = (Parameter)code128.Items[1].Item;
            Assert.Equal("CATEGORY", category.UIType);
            Assert.Equal("Code 128", code128.Title);
            Assert.Equal("Enable", enable.CurrentValue.Caption);
            Assert.Null(enable.ParaValues["0"].DependentGroup);
            // Only value "1" carries a dependent group, and that group holds the single parameter
            // 209.
            var checks = enable.ParaValues["1"].DependentGroup;
            Assert.Equal("Code 128 Checks", checks.Title);
            Assert.Equal("209", ((Parameter)checks.Items.Single().Item).ID);
            Assert.Equal((1, 55, 1, "characters", "RANGE"), (length.SpinnerMin, length.SpinnerMax, length.SpinnerStep, length.InlineInfo, length.UIType));

            var scanTone = (ParameterGroup)scanner.ScannerParameters[1].Item;
            var tone = (Parameter)scanTone.Items.Single().Item;
            Assert.Equal(("^[A-G]{1,8}$", "TEXT"), (tone.RegExValidatorString, tone.UIType));
            Assert.Equal("The notes played after a good decode.", tone.Description);
            Assert.Equal("Decodes Code 128 barcodes." + Environment.NewLine + "Attribute 8", enable.Description);

            // The flat category list also includes 209 from the dependent group, in the order
            // asserted.
            Assert.Equal(new[] { "209", "8", "210" }, scanner.RawParameterGroups["symbologies"].Parameters.Select(p => p.ID));
            Assert.Equal("145", scanner.RawParameterGroups["root"].Parameters.Single().ID);
            // Assert.Same shows that the ID dictionary and the tree hold the same Parameter
            // object.
            Assert.Same(length, scanner.RawParameterDictionary["210"]);
        }

        /// <summary>
        /// A missing .plg file, or a scandef path that points at XML whose root isn't scanner-def,
        /// gives a NOT_LOADED scanner rather than an exception.
        /// </summary>
        [Theory]
        [InlineData(FileTypes.SCANNERPLG, PluginFolder + "missing.plg")]
        [InlineData(FileTypes.SCANNERDEF, PluginFolder + "Metafile.xml")]
        public void ReadPluginIsNotLoadedWhenAFileIsMissingOrInvalid(FileTypes file, string path)
        {
            ScannerPlugInVersion version = resolver.GetScannerPluginVersion(PluginList, "SCN-100");
            version.FilePaths[file] = path;

            Assert.Equal(GlobalEnumerations.ScannerObjectStates.NOT_LOADED, resolver.ReadPlugin(version).State);
        }

        [Fact]
        public void FillCapabilitiesReadsTheScandef()
        {
            ScannerPlugInVersion version = resolver.GetScannerPluginVersion(PluginList, "SCN-100");

            resolver.FillCapabilities(version);

            Assert.Equal(new[] { "cap-programming", "cap-barcode-decoding" }, version.Capabilities);
        }

        [Fact]
        public void FillCapabilitiesThrowsWhenTheScandefIsMissing()
        {
            ScannerPlugInVersion version = resolver.GetScannerPluginVersion(PluginList, "SCN-100");
            version.FilePaths[FileTypes.SCANNERDEF] = PluginFolder + "missing.scandef";

            // Unlike ReadPlugin, FillCapabilities throws on a missing scandef, and the exception
            // is tagged CANT_READ_PLUGIN.
            var e = Assert.Throws<PluginManagerException>(() => resolver.FillCapabilities(version));
            Assert.Equal(ExceptionType.CANT_READ_PLUGIN, e.Type);
        }
    }
}
