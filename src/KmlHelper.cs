/*
 * Extracts the first .kml entry of a zip archive into the folder that holds the archive and
 * returns the extracted file's path. Entries are read in order. Entries that are not KML, and
 * entries whose resolved path would land outside that folder, are skipped, and reading stops after
 * the first KML is written. It returns null when no entry qualifies, and the finally block closes
 * the output file and the zip stream even when an exception is thrown.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace ValueStyleWithCountries
{
    public class KmlHelper
    {
        public string ProcessUnZip(string fileToUnZip)
        {
            ZipInputStream s = null;
            ZipEntry theEntry = null;
            string dirName = null;
            string fullFileName = null;
            FileStream streamWriter = null;
            try
            {
				s = new ZipInputStream(File.OpenRead(fileToUnZip));
				
				//Handle the files stored in the .zip file
				while ((theEntry = s.GetNextEntry()) != null) {
				 if (theEntry.Name != String.Empty)
					{
						
							if (theEntry.Name.EndsWith(".kml", StringComparison.InvariantCultureIgnoreCase)) {
								
                                string inputFilePath = Path.GetDirectoryName(fileToUnZip);
                                // Entry names may include folders: "docs/a.kml" under C:\maps
                                // becomes C:\maps\docs\a.kml after the slash swap below.
                                string entryFileName = Path.Combine(inputFilePath, theEntry.Name);

                                entryFileName = entryFileName.Replace("/", "\\");
                                // An entry such as "../a.kml" resolves outside inputFilePath and
                                // is skipped.
                                if (!IsInsideFolder(inputFilePath, entryFileName))
                                {
                                    continue;
                                }
                                fullFileName = entryFileName;
                                dirName = Path.GetDirectoryName(fullFileName);

                                if (Directory.Exists(dirName) == false)
                                {
                                    Directory.CreateDirectory(dirName);
                                }
									// File.Create overwrites any existing file with that name.
									streamWriter = File.Create(fullFileName);

									int size = 2048;
									byte[] data = new byte[2048];
									// Copies the current entry in 2048-byte chunks; Read returns 0
									// at the end of the entry.
									while (true) {
										
										size = s.Read(data, 0, data.Length);
										if (size > 0) {
											streamWriter.Write(data, 0, size);
										}
										else
										{	 break;
                                        }
									}
								
								// Stops at the first KML written, so later entries are never read.
								break;
							}
					}
				}

               
            
            }
            finally
            { 
                // Cleanup
                if (streamWriter != null)
                {
                    streamWriter.Close();
                    streamWriter = null;
                }
                if (theEntry != null)
                {
                    theEntry = null;
                }
                if (s != null)
                {
                    s.Close();
                    s = null;
                }
                GC.Collect();
                GC.Collect(1);
            }
            return fullFileName;
        }

        /// <summary>
        /// True when path resolves inside folder; a null or empty folder means the current
        /// directory. The separator is appended so that C:\maps does not match C:\maps2\a.kml, and
        /// the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
