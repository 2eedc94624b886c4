/*
 * Reads every .pnsx network in the Robur folder as XML and writes reports about it to the result
 * folder. DumpNetwork writes one indented element tree per network, GetMat writes total pipe
 * length per material, and ShowVorSoInfo shows element counts plus the same material lines. The
 * file list is read again and every file parsed again on each call. Initialize creates the result
 * folder, so it must run before either file-writing method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Topomatic.ApplicationPlatform.Plugins;

namespace PnsxDump
{
    public class PnsxDumpModule
    {
        // Each element of a network is an object; one with a Material attribute is a pipe.
        static string[] Networks() { return Directory.GetFiles(InstallPaths.RoburDir, "*.pnsx"); }

        static IEnumerable<XElement> Objects(string path)
        {
            // Root is included and elements come in document order, so every parent precedes its
            // children.
            return XDocument.Parse(File.ReadAllText(path)).Root.DescendantsAndSelf();
        }

        static List<XElement> AllObjects() { return Networks().SelectMany(Objects).ToList(); }

        static IEnumerable<string> MaterialLines(List<XElement> objects)
        {
            // Length is summed as a number, absent counts as 0 and a non-numeric value throws;
            // pipes "PE" of 10 and 5.5 give "PE;15.5".
            return objects.Where(e => e.Attribute("Material") != null)
                .GroupBy(e => e.Attribute("Material").Value)
                .Select(g => g.Key + ";" + g.Sum(e => (double?)e.Attribute("Length") ?? 0));
        }

        public void Initialize(PluginFactory factory) { Directory.CreateDirectory(InstallPaths.RezultDir); }

        public void DumpNetwork()
        {
            // Each network's dump goes to its base name plus .txt, overwriting any earlier dump;
            // indent is two spaces per ancestor.
            foreach (string path in Networks())
                File.WriteAllLines(Path.Combine(InstallPaths.RezultDir, Path.GetFileNameWithoutExtension(path) + ".txt"),
                    Objects(path).Select(e => new string(' ', 2 * e.Ancestors().Count()) + e.Name
                        + string.Concat(e.Attributes().Select(a => " " + a.Name + "=" + a.Value))));
        }

        public void GetMat() { File.WriteAllLines(Path.Combine(InstallPaths.RezultDir, "mat.txt"), MaterialLines(AllObjects())); }

        public void ShowVorSoInfo()
        {
            List<XElement> objects = AllObjects();
            // Grouping is by local name, so elements differing only in namespace are counted
            // together.
            IEnumerable<string> lines = objects.GroupBy(e => e.Name.LocalName)
                .Select(g => g.Key + ": " + g.Count()).Concat(MaterialLines(objects));
            MessageBox.Show(string.Join(Environment.NewLine, lines), "VOR/SO");
        }
    }
}
