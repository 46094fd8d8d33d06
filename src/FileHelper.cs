/*
 * Static helpers that check, write and read text files whose names are resolved against the root
 * of Android's external storage directory. Preferences uses them for values kept outside shared
 * preferences.
 */
using System;
using System.IO;
using Android.OS;
using Xamarin.Forms;
using Environment = Android.OS.Environment;

namespace Calritro.App.Android
{
    public class FileHelper
    {
        public FileHelper()
        {
        }

        public static bool Exists(string filename)
        {
            return File.Exists (PathToFile (filename));
        }

        public static void WriteAllText(string filename, string text)
        {
            File.WriteAllText (PathToFile (filename), text);
        }

        public static string ReadAllText(string filename)
        {
            // Any failure while reading, such as a missing file or denied access, yields null
            // instead of an exception.
            try 
            {
                return File.ReadAllText (PathToFile (filename));
            } 
            catch 
            {
                return null;
            }
        } 

        public static string PathToFile(string filename)
        {
            #pragma warning disable 618
            // The name is appended after a slash with no checks, so a name like "a/b.txt" points
            // into a subfolder, which must already exist for writes.
            string path = Environment.ExternalStorageDirectory.Path + "/" + filename;
            #pragma warning restore 618
            return path;
        }
    }
}
