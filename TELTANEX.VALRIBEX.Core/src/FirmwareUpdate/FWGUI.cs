using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.FirmwareUpdate
{
    /// <summary>
    /// Prepares bundles for sending.
    /// </summary>
    public static class FWGUI
    {
        /// <summary>
        /// Bytes of an image sent in one FlashWrite message.
        /// </summary>
        public const int BLOCK_SIZE = 1024;

        /// <summary>
        /// Orders versions "a.b.c" by their numbers, part by part; a missing or non-numeric part
        /// counts as 0, no version comes first.
        /// </summary>
        public class VersionComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                if (x == null || y == null)
                {
                    return (x == null ? 0 : 1) - (y == null ? 0 : 1);
                }
                string[] a = x.Split('.');
                string[] b = y.Split('.');
                for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
                {
                    int diff = Part(a, i).CompareTo(Part(b, i));
                    if (diff != 0)
                    {
                        return diff;
                    }
                }
                return 0;
            }

            private static int Part(string[] parts, int i)
            {
                int n;
                return i < parts.Length && int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
            }
        }

        /// <summary>
        /// Reads the image files of a bundle into blocks of BLOCK_SIZE bytes, stored in table by
        /// file path (a list of byte arrays each), file by file, letting the helper breathe in
        /// between; statusControl, when given, shows the file being read. False when a file
        /// cannot be read or the user cancelled.
        /// </summary>
        public static bool ParseFilesForFlashWrites(BundleInfo bi, Hashtable table, Control statusControl, IBundleHelper helper)
        {
            foreach (string file in bi.files)
            {
                if (helper != null)
                {
                    helper.Breathe();
                    if (!helper.CurrentlyUpdating)
                    {
                        return false;
                    }
                }
                if (statusControl != null)
                {
                    statusControl.Text = "Reading " + Path.GetFileName(file);
                }
                if (!File.Exists(file))
                {
                    return false;
                }
                byte[] image = File.ReadAllBytes(file);
                List<byte[]> blocks = new List<byte[]>();
                for (int pos = 0; pos < image.Length; pos += BLOCK_SIZE)
                {
                    byte[] block = new byte[Math.Min(BLOCK_SIZE, image.Length - pos)];
                    Array.Copy(image, pos, block, 0, block.Length);
                    blocks.Add(block);
                }
                table[file] = blocks;
            }
            return true;
        }
    }
}
