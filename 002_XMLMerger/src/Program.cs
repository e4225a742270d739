/*
 * Merges newSettings.xml into Settings.xml in the executable's directory, and only when both files
 * exist. It first makes timestamped backups of both files. It then drops leaf elements of the new
 * document whose first attribute value matches a first attribute value in the old document. The
 * remaining entries are merged into the old data through DataSets, and the result replaces
 * Settings.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Data;

namespace XMLMerger
{
    class Program
    {
        /// <summary>
        /// Read by Contains during pruning, so it must be loaded before the do loop runs.
        /// </summary>
        static XDocument xmlOld;
        static XDocument xmlNew;
        static void Main(string[] args)
        {
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (System.IO.File.Exists(dir + "\\Settings.xml") && System.IO.File.Exists(dir + "\\newSettings.xml"))
            {
                System.IO.File.Copy(dir + "\\Settings.xml", dir + "\\Settings-" + DateTime.Now.ToFileTimeUtc().ToString() + ".xml");
                System.IO.File.Copy(dir + "\\newSettings.xml", dir + "\\newSettings-" + DateTime.Now.ToFileTimeUtc().ToString() + ".xml");
                xmlOld = System.Xml.Linq.XDocument.Load(dir + "\\Settings.xml");
                xmlNew = XDocument.Load(dir + "\\newSettings.xml");

                var allNodes = xmlNew.DescendantNodes();
                bool removedValue = false;
                do
                {
                    removedValue = false;
                    foreach (var each in allNodes)
                    {
                        if (each is XElement)
                        {
                            var xe = (XElement)each;
                            if (xe != null)
                            {
                                if (xe.FirstAttribute != null && Contains(xe.FirstAttribute.Value) && !xe.HasElements)
                                {
                                    // The break ends the pass after a removal, and the next pass
                                    // re-enumerates the lazily evaluated DescendantNodes over the
                                    // changed tree. The loop stops once a full pass removes
                                    // nothing.
                                    each.Remove();
                                    removedValue = true;
                                    break;
                                }
                            }
                        }
                    }
                } while (removedValue);
                xmlNew.Save(dir + "\\temp-new.xml");
                var ds1 = new DataSet("registry");
                var ds2 = new DataSet();

                ds2.ReadXml(dir + "\\Settings.xml");
                ds1.Merge(ds2);

                var ds3 = new DataSet();
                ds3.ReadXml(dir + "\\temp-new.xml");
                // Old settings are merged first, then the pruned new entries with preserveChanges
                // true, so rows that match by key keep the values already in ds1.
                ds1.Merge(ds3, true);
                ds1.WriteXml(dir + "\\Settings-2.xml");

                System.IO.File.Delete(dir + "\\newSettings.xml");
                System.IO.File.Delete(dir + "\\temp-new.xml");
                System.IO.File.Delete(dir + "\\Settings.xml");
                // The merged output is written under a temporary name because Settings.xml is
                // still being read until the merge finishes.
                System.IO.File.Copy(dir + "\\Settings-2.xml", dir + "\\Settings.xml");
                System.IO.File.Delete(dir + "\\Settings-2.xml");
            }
        }
        /// <summary>
        /// Scans every element of the old document and compares only first attributes, so an
        /// element without attributes never matches.
        /// </summary>
        static bool Contains(string attributeValue)
        {
            var allNodes = xmlOld.DescendantNodes();
            foreach (var each in allNodes)
            {
                if (each is XElement)
                {
                    var xe = (XElement)each;
                    if (xe != null)
                    {
                        if (xe.FirstAttribute != null && xe.FirstAttribute.Value == attributeValue)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
