/*
 * Reads settings from the catalog XML. Each call loads the file again and looks up attributes of
 * direct children of the root, such as Project, Logger and Database. Path attributes are resolved
 * into full paths against the catalog's folder, and the NHDPlus location into an absolute URI.
 * writeUseCaseTag edits UseCase entries under UseCases and saves the file in place.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;
using BitFactory.Logging;

namespace org.renlarex.utility
{
    /// <summary>
    /// Reads and writes the project's catalog XML. Relative paths in it resolve
    /// against its folder.
    /// </summary>
    public static class XML
    {
        public static Logger GetLoggersFromCatalog(string catalogPath)
        {
            // A missing Logger element or file attribute passes an empty path to the Logger.
            return new Logger(getPath(catalogPath, "Logger", "file"));
        }

        public static string GetSuppDataPathInCatalogXML(string catalogPath, Logger logger)
        {
            return getPath(catalogPath, "Project", "suppData");
        }

        public static string GetCachePathInCatalogXML(string catalogPath, Logger logger)
        {
            return getPath(catalogPath, "Project", "cache");
        }

        public static string GetNHDPlusPathInCatalogXML(string catalogPath, Logger logger)
        {
            // Resolved as a URI against the catalog file. A relative value such as data/ becomes a
            // file URI inside the catalog's folder, while an absolute http address is kept as
            // given.
            return new Uri(new Uri(Path.GetFullPath(catalogPath)), getAttribute(catalogPath, "Project", "nhdplus")).AbsoluteUri;
        }

        public static string GetProjectNameInCatalogXML(string catalogPath, Logger logger)
        {
            return getAttribute(catalogPath, "Project", "name");
        }

        /// <summary>
        /// Database attributes (dbType, loc) into connHashtable; false without any.
        /// </summary>
        public static bool GetConnectionHashtable(string catalogPath, Logger logger, Hashtable connHashtable)
        {
            // Only the first Database child of the root is read. Each of its attributes is copied,
            // overwriting keys already in the table.
            XmlNode db = load(catalogPath).DocumentElement.SelectSingleNode("Database");
            if (db == null)
                return false;
            foreach (XmlAttribute attribute in db.Attributes)
                connHashtable[attribute.Name] = attribute.Value;
            return true;
        }

        public static DataTable getChemicalsInCatalogXML(string catalogPath, Logger logger)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("CAS");
            dt.Columns.Add("name");
            foreach (XmlElement chem in load(catalogPath).DocumentElement.SelectNodes("Chemicals/Chemical"))
                dt.Rows.Add(chem.GetAttribute("CAS"), chem.GetAttribute("name"));
            return dt;
        }

        /// <summary>
        /// Sets an attribute of the named UseCase, created when missing if create is true.
        /// </summary>
        public static void writeUseCaseTag(string catalogPath, string useCaseName, string attribute,
            string value, bool create, Logger logger)
        {
            XmlDocument doc = load(catalogPath);
            XmlNode useCases = doc.DocumentElement.SelectSingleNode("UseCases")
                ?? doc.DocumentElement.AppendChild(doc.CreateElement("UseCases"));
            XmlElement useCase = null;
            // When names repeat, the last match is the one changed.
            foreach (XmlElement uc in useCases.SelectNodes("UseCase"))
                if (uc.GetAttribute("name") == useCaseName)
                    useCase = uc;
            // If the use case is absent and create is false, nothing is changed or saved.
            if (useCase == null && create)
            {
                useCase = (XmlElement)useCases.AppendChild(doc.CreateElement("UseCase"));
                useCase.SetAttribute("name", useCaseName);
            }
            if (useCase != null)
            {
                useCase.SetAttribute(attribute, value);
                doc.Save(catalogPath);
            }
        }

        private static XmlDocument load(string catalogPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(catalogPath);
            return doc;
        }

        private static string getAttribute(string catalogPath, string element, string attribute)
        {
            XmlElement e = (XmlElement)load(catalogPath).DocumentElement.SelectSingleNode(element);
            return e == null ? string.Empty : e.GetAttribute(attribute);
        }

        private static string getPath(string catalogPath, string element, string attribute)
        {
            string value = getAttribute(catalogPath, element, attribute);
            // An empty value stays empty instead of resolving to the catalog folder. For example,
            // catalog proj/Catalog.xml with cache="cache" gives the full path of proj/cache.
            return value == string.Empty ? value : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(catalogPath), value));
        }
    }
}
