/*
 * Declares the contracts that the shared code calls for platform services: clipboard, locale, a
 * network check, a progress hud, local notifications, typed key-value preferences, a Validate hook
 * and device utilities. None of them is implemented here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace Calritro.App.Core.Interface
{
    public interface IClip
    {
        void CopyText(string text);
    }

    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale();
    }

    public interface INetwork
    {
        bool isNetworkAvailable();
    }

    public interface IHud
    {
        void showHud(string title);
        void hideHud();
    }
}

namespace Calritro.App.Core
{
    public interface ILocalNotification
    {
        void RegisterForLocalNotification();
        void ScheduleLocalNotification(string title, string body, long fireIntervalInSecs, Dictionary<string, string> extras);
    }

    public interface IPreferences
    {
        void SetString(string key, string value);
        string GetString(string key, string defaultValue = null);
        void SetInt(string key, int value);
        /// <summary>
        /// The Int32.MinValue default stands for a missing key, so a stored MinValue cannot be told
        /// apart from absence without IsKeyExists.
        /// </summary>
        int GetInt(string key, int defaultValue = Int32.MinValue);
        void SetBool(string key, bool value);
        bool GetBool(string key, bool defaultValue = false);
        void SetFloat(string key, float value);
        /// <summary>
        /// float.MinValue plays the same role as GetInt's default, with the same ambiguity.
        /// </summary>
        float GetFloat(string key, float defaultValue = float.MinValue);
        string GetStringPermanent(string key, string defaultValue = null);
        void SetStringPermanent(string key, string value);
        bool IsKeyExists(string key);
        void Clear();
        IEnumerable<string> GetAllKeys();
        void Remove(string key);
    }

    public interface IServicePointManager
    {
        void Validate();
    }

    public interface IUtitlity
    {
        string GetDeviceId();
        float SystemVersion();
        bool CallPhoneNo(string phoneNo);
        void SendMail(string to, Action action);
        Size GetScreenSize();
        Size GetPageSize(bool landscape = false);
        string GetBuildVersion();
        void PlayVideo(string url);
        /// <summary>
        /// When no bounds are passed, default(Rectangle) gives an empty rectangle at 0,0.
        /// </summary>
        bool ShareLink(string link, Rectangle bounds = default(Rectangle));
        string Normailize(string text);
        string ToTitleCase(string text);
        void OpenUrl(string url);
    }
}
