// Stand-in for Java.IO and Java.Nio: File is a path on this machine; ByteBuffer exists for the
// video binding's signatures.
using System;
using Android.Runtime;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; }
        public File(File parent, string child) : this(System.IO.Path.Combine(parent.AbsolutePath, child)) { }

        public string AbsolutePath { get; }

        public bool Delete()
        {
            if (!System.IO.File.Exists(AbsolutePath))
                return false;
            System.IO.File.Delete(AbsolutePath);
            return true;
        }
    }
}

namespace Java.Nio
{
    public class ByteBuffer : Java.Lang.Object
    {
    }
}
