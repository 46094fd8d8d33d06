/*
 * Installs a process-wide certificate validation callback that accepts a server certificate only
 * when the platform reported no SSL policy errors.
 */
using System.Net;
using Calritro.App.Core;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

[assembly: Xamarin.Forms.Dependency(typeof(Calritro.App.Android.ServicePointManager))]

namespace Calritro.App.Android
{
    public class ServicePointManager : IServicePointManager
    {
        public void  Validate()
        {
            // The handler is added with +=, so each call to Validate adds another copy.
            global::System.Net.ServicePointManager.ServerCertificateValidationCallback += delegate(object se, X509Certificate cert, X509Chain chain, SslPolicyErrors sslerror) {
                return sslerror == SslPolicyErrors.None;
            };
        }
    }
}
