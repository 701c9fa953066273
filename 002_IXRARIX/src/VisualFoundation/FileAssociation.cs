using System;
using System.Runtime.InteropServices;
using System.Text;

namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// What Windows opens files with.
    /// </summary>
    public static class FileAssociation
    {
        private const int AssocStrExecutable = 2;
        private const int SOk = 0;

        [DllImport("Shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int AssocQueryString(int flags, int str, string pszAssoc, string pszExtra, StringBuilder pszOut, ref uint pcchOut);

        /// <summary>
        /// The full path of the program that opens files with the extension (e.g. ".vxp"), or null
        /// when none is registered (or the system has no such registry).
        /// </summary>
        public static string GetExecFileAssociatedToExtension(string extension)
        {
            try
            {
                uint length = 1024;
                var path = new StringBuilder((int)length);
                return AssocQueryString(0, AssocStrExecutable, extension, null, path, ref length) == SOk ? path.ToString() : null;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return null;
            }
        }
    }
}
