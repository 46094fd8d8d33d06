/*
 * Loads font files from the app's assets by path and caches each loaded Typeface in a static
 * dictionary for the life of the process. This lets the editor renderer reuse one object per font.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Android.Graphics;

namespace Calritro.App.Android
{
    public class TypefaceManager
    {
        /// <summary>
        /// Only successful loads are stored; a failing path is retried on every call.
        /// </summary>
        static Dictionary<string, Typeface> mDictionary = new Dictionary<string, Typeface>();
        public TypefaceManager()
        { 
        }

        public static Typeface GetTypeface(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            if (mDictionary.ContainsKey(key))
            {
                return mDictionary[key];
            }

            try
            {
                Typeface typeface = Typeface.CreateFromAsset(Forms.Context.Assets,key);
                mDictionary[key] = typeface;
                return typeface;
            }
            catch (Exception e)
            {
                Console.WriteLine("not found in assets. Exception: {0}",e); 
            }
            
			return null;
        }
    }
}
