/*
 * Key-value storage backed by one private Android SharedPreferences file. Shared code reaches it
 * as IPreferences through the dependency service and also through a static shared instance. Each
 * setter opens an editor, writes a single value and commits it at once. The Permanent methods
 * bypass shared preferences and store a string as a file on external storage named by the key, so
 * Clear, Remove and IsKeyExists do not touch those values.
 */
using System;
using Calritro.App.Core;
using Android.Content;
using Java.IO;
using Android.App;
using System.Collections;
using System.Collections.Generic;

[assembly: Xamarin.Forms.Dependency(typeof(Calritro.App.Android.Preferences))]

namespace Calritro.App.Android
{
    public class Preferences : IPreferences
    {
        /// <summary>
        /// Every instance opens the same named file, so the static instance and those made by the
        /// dependency service see the same data.
        /// </summary>
        readonly ISharedPreferences preferences = Application.Context.GetSharedPreferences("MySharedPrefs", FileCreationMode.Private);
        public static Preferences sharedInstance = new Preferences();
        
        public void SetString(string key, string value)
        {
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.PutString(key,value);
            // Commit writes to disk synchronously before returning; its success result is not
            // checked.
            editor.Commit();
        }

        public string GetString(string key, string defaultValue = null)
        {
            return preferences.GetString(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.PutInt(key,value);
            editor.Commit();
        }
        /// <summary>
        /// Int32.MinValue is returned for a missing key unless another default is given, which lets
        /// callers tell "unset" from ordinary stored numbers.
        /// </summary>
        public int GetInt(string key, int defaultValue = Int32.MinValue)
        {
            return preferences.GetInt(key,defaultValue);
        }

        public void SetBool(string key, bool value)
        {
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.PutBoolean(key, value);
            editor.Commit();
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            return preferences.GetBoolean(key, defaultValue);
        }

        public void SetFloat(string key, float value)
        {
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.PutFloat(key, value);
            editor.Commit();
        }

        /// <summary>
        /// Same missing-key convention as GetInt, using float.MinValue.
        /// </summary>
        public float GetFloat(string key, float defaultValue = float.MinValue)
        {
            return preferences.GetFloat(key, defaultValue);
        }

        public string GetStringPermanent(string key, string defaultValue = null)
        {
            // A file that exists but cannot be read gives null from FileHelper rather than
            // defaultValue.
            if (FileHelper.Exists(key)) 
            {
                return FileHelper.ReadAllText (key);
            }

            return defaultValue;
        }

        public void SetStringPermanent(string key, string value)
        {
            FileHelper.WriteAllText (key, value);
        }

        /// <summary>
        /// Only shared preferences are checked; values written with SetStringPermanent are not seen
        /// here.
        /// </summary>
        public bool IsKeyExists(string key)
        {
            return preferences.Contains(key);
        }

        public void Clear()
        {
            ISharedPreferencesEditor editor = preferences.Edit();            
            editor.Clear();
            editor.Commit();
        }

        public IEnumerable<string> GetAllKeys()
        {
            // Keys come from the All map as it stands at the time of the call.
            return preferences.All.Keys;
        }

        public void Remove(string key)
        {
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.Remove(key);
            editor.Commit();
        }
    }
}
