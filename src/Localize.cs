using System;
using System.Globalization;
using System.Threading;
using Android.App;
using Calritro.App.Core.Interface;
using Java.Util;

[assembly: Xamarin.Forms.Dependency(typeof(Calritro.App.Android.Localize))]

namespace Calritro.App.Android
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// Java writes locales as "en_US", while .NET expects "en-US", so the language tag is
        /// used; the WriteLine calls only log both forms and the thread cultures.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            var androidLocale = Java.Util.Locale.Default;
            var netLanguage = androidLocale.ToLanguageTag();
            Console.WriteLine("android:"+androidLocale.ToString());
            Console.WriteLine("net:" + netLanguage);

            Console.WriteLine(Thread.CurrentThread.CurrentCulture);
            Console.WriteLine(Thread.CurrentThread.CurrentUICulture);

            return new CultureInfo(netLanguage);
        }

        /// <summary>
        /// Sets both formatting and UI culture on the calling thread only; other threads keep their
        /// own cultures.
        /// </summary>
        public void SetLocale()
        {
            var androidLocale = Java.Util.Locale.Default;
            var netLanguage = androidLocale.ToLanguageTag(); // turns pt_BR into pt-BR
            var ci = new CultureInfo(netLanguage);
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }
}
