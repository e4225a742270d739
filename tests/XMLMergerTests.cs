/*
 * Runs XMLMerger.exe under mono in a fresh folder holding Settings.xml and, optionally,
 * newSettings.xml, then inspects what the folder holds afterwards. Merge copies the program into
 * that folder, so every file count includes it.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class XMLMergerTests
    {
        const string Old = "<registry><entry name=\"both\" value=\"old\" /><entry name=\"oldOnly\" value=\"kept\" /></registry>";
        /// <summary>
        /// Only "both" appears in both documents, so the merge expected below keeps "old" for it
        /// and adds "newOnly".
        /// </summary>
        const string New = "<registry><entry name=\"both\" value=\"new\" /><entry name=\"newOnly\" value=\"added\" /></registry>";

        static string Merge(string settings, string newSettings)
        {
            string dir = Programs.NewFolder();
            File.Copy(Programs.Exe("002_XMLMerger", "net48", "XMLMerger.exe"), Path.Combine(dir, "XMLMerger.exe"));
            File.WriteAllText(Path.Combine(dir, "Settings.xml"), settings);
            if (newSettings != null)
            {
                File.WriteAllText(Path.Combine(dir, "newSettings.xml"), newSettings);
            }
            Programs.Mono(Path.Combine(dir, "XMLMerger.exe"), dir, true);
            return dir;
        }

        [Fact]
        public void MergeKeepsOldValuesAddsNewEntriesAndBacksUpBoth()
        {
            string dir = Merge(Old, New);

            var entries = XDocument.Load(Path.Combine(dir, "Settings.xml")).Descendants("entry")
                .ToDictionary(e => (string)e.Attribute("name"), e => (string)e.Attribute("value"));
            Assert.Equal(3, entries.Count);
            Assert.Equal("old", entries["both"]);
            Assert.Equal("kept", entries["oldOnly"]);
            Assert.Equal("added", entries["newOnly"]);
            Assert.Equal(Old, File.ReadAllText(Directory.GetFiles(dir, "Settings-*.xml").Single()));
            Assert.Equal(New, File.ReadAllText(Directory.GetFiles(dir, "newSettings-*.xml").Single()));
            // The four files are the program, Settings.xml and the two backups, so newSettings.xml
            // must no longer be there.
            Assert.Equal(4, Directory.GetFiles(dir).Length);
        }

        [Fact]
        public void WithoutNewSettingsNothingChanges()
        {
            string dir = Merge(Old, null);

            Assert.Equal(Old, File.ReadAllText(Path.Combine(dir, "Settings.xml")));
            // The two files are the program and Settings.xml, so no backup is made.
            Assert.Equal(2, Directory.GetFiles(dir).Length);
        }
    }
}
