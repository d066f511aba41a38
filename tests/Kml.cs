/*
 * Builds small KML documents and writes them, as a plain file or packed into a zip archive, under
 * a fresh folder in the system temp path. Document wraps the body in a kml root whose Document is
 * named Doc, which the tests read back as the root folder's name. WriteFile and WriteKmz each call
 * NewFolder first, so every call gets its own folder and the fixed names test.kml and test.kmz
 * never clash between tests.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ValueStyleWithCountries.Tests
{
    /// <summary>
    /// Writes small KML documents and archives into a new temp folder.
    /// </summary>
    static class Kml
    {
        public static string Document(string body)
        {
            return "<kml xmlns='http://www.opengis.net/kml/2.2'><Document><name>Doc</name>" + body + "</Document></kml>";
        }

        public static string NewFolder()
        {
            // The GUID in "N" format is 32 hex digits with no dashes, giving each call a folder
            // name of its own.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string WriteFile(string body)
        {
            string path = Path.Combine(NewFolder(), "test.kml");
            File.WriteAllText(path, Document(body));
            return path;
        }

        /// <summary>
        /// Arguments are read in pairs, entry name then its text, so ("a.kml", "&lt;kml/&gt;")
        /// makes one entry; with an odd count the last i + 1 is past the end and the call throws.
        /// </summary>
        public static string WriteKmz(params string[] entryNamesAndTexts)
        {
            string path = Path.Combine(NewFolder(), "test.kmz");
            // Disposing the ZipOutputStream finishes the archive and closes the file it wraps, so
            // the returned path points to a complete archive.
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
            {
                for (int i = 0; i < entryNamesAndTexts.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(entryNamesAndTexts[i]));
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(entryNamesAndTexts[i + 1]);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }
            return path;
        }
    }
}
