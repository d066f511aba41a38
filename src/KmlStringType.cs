/*
 * Declares an enum with exactly two members, File and String.
 */
using System;
using System.Windows.Forms;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ValueStyleWithCountries
{
    /// <summary>
    /// With no explicit values, File is zero and String is one.
    /// </summary>
    public enum KmlStringType { File, String };
}
