// Stand-in for the Windows Script Host shortcut object. Save writes a Windows shell link file
// (the published .lnk layout: a 76-byte header, then the counted Unicode strings) with the
// target as its relative path, the working directory, the arguments and the icon.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string Arguments { get; set; }
        string TargetPath { get; set; }
        string IconLocation { get; set; }
        string WorkingDirectory { get; set; }
        string FullName { get; }
        void Save();
    }

    public class WshShortcut : IWshShortcut
    {
        private const int HasRelativePath = 0x08;
        private const int HasWorkingDir = 0x10;
        private const int HasArguments = 0x20;
        private const int HasIconLocation = 0x40;
        private const int IsUnicode = 0x80;
        private static readonly Guid LinkClsid = new Guid("00021401-0000-0000-C000-000000000046");

        private string _fullName;

        public WshShortcut(string fullName)
        {
            _fullName = fullName;
        }

        public string Arguments { get; set; }
        public string TargetPath { get; set; }
        public string IconLocation { get; set; }
        public string WorkingDirectory { get; set; }

        public string FullName
        {
            get { return _fullName; }
        }

        public void Save()
        {
            int flags = IsUnicode;
            if (!string.IsNullOrEmpty(TargetPath)) flags |= HasRelativePath;
            if (!string.IsNullOrEmpty(WorkingDirectory)) flags |= HasWorkingDir;
            if (!string.IsNullOrEmpty(Arguments)) flags |= HasArguments;
            if (!string.IsNullOrEmpty(IconLocation)) flags |= HasIconLocation;

            using (BinaryWriter w = new BinaryWriter(File.Create(_fullName)))
            {
                w.Write(0x4C);                      // header size
                w.Write(LinkClsid.ToByteArray());
                w.Write(flags);
                w.Write(0);                         // file attributes
                w.Write(0L);                        // creation, access and write times
                w.Write(0L);
                w.Write(0L);
                w.Write(0);                         // file size
                w.Write(0);                         // icon index
                w.Write(1);                         // show normal
                w.Write((short)0);                  // hot key
                w.Write(new byte[10]);              // reserved
                WriteString(w, TargetPath);
                WriteString(w, WorkingDirectory);
                WriteString(w, Arguments);
                WriteString(w, IconLocation);
                w.Write(0);                         // terminal block
            }
        }

        private static void WriteString(BinaryWriter w, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                w.Write((ushort)value.Length);
                w.Write(Encoding.Unicode.GetBytes(value));
            }
        }
    }
}
