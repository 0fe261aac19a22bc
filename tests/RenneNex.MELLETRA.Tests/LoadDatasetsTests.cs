/*
 * Checks which datasets TorromexObject.LoadDatasets admits. MakeDataset writes a feature file
 * whose root carries the given attributes, and the test loads three: one branded, one with an esd
 * attribute and one with a mir attribute. It records each DatasetLoaded outcome by name.
 * LoadDatasets changes the list it is given, leaving only the admitted datasets in it.
 */
using System.Collections.Generic;
using System.IO;
using RenneNex.MELLETRA.Repository.Ini;
using RenneNex.MELLETRA.Repository.Torromex;
using Xunit;

namespace RenneNex.MELLETRA.Tests
{
    /// <summary>
    /// Shares the Torromex collection with the model tests, so it never runs beside them.
    /// </summary>
    [Collection("Torromex")]
    public class LoadDatasetsTests
    {
        /// <summary>
        /// Writes a feature file with the given root attributes and content and makes the Dataset
        /// from it, as IniFile does once the file's signature is checked.
        /// </summary>
        internal static Dataset MakeDataset(string name, string rootAttributes, string content = "")
        {
            // All test datasets go into one temp folder, created if missing; a file of the same
            // name is overwritten.
            string folder = Path.Combine(Path.GetTempPath(), "melletra-tests");
            Directory.CreateDirectory(folder);
            string fea = Path.Combine(folder, name + ".fea");
            File.WriteAllText(fea, "<feature " + rootAttributes + ">" + content + "</feature>");
            // The .torromex path is only named here; callers that need dictionary content write
            // that file themselves.
            return new Dataset(name, Path.Combine(folder, name + ".torromex"), fea);
        }

        [Fact]
        public void BrandedIsAdmittedAndLicensedOnesAreRefused()
        {
            var branded = MakeDataset("branded", "uid='U-1' branded='RenneNex'");
            var esd = MakeDataset("esd", "esd='12345'");
            var mirage = MakeDataset("mirage", "mir='1'");
            var datasets = new List<Dataset> { branded, esd, mirage };
            var loaded = new Dictionary<string, bool>();

            var torromex = new TorromexObject();
            torromex.DatasetLoaded += (i, ds, ok) => loaded[ds.Name] = ok;
            torromex.LoadDatasets(datasets);

            // The list passed in has been changed: esd and mirage were removed from it.
            Assert.Equal(new[] { branded }, datasets);
            Assert.True(loaded["branded"]);
            Assert.False(loaded["esd"]);
            Assert.False(loaded["mirage"]);
        }
    }
}
