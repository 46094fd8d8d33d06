/*
 * Reports whether the device has a connected active network by asking Android's
 * ConnectivityManager. It is registered with the Xamarin.Forms dependency service for INetwork.
 */
using Calritro.App.Core;
using Calritro.App.Core.Interface;
using Android.Net;

[assembly: Xamarin.Forms.Dependency(typeof(Calritro.App.Android.NetworkUtility))]

namespace Calritro.App.Android
{
    public class NetworkUtility : INetwork
    {
        public bool isNetworkAvailable()
        {
            bool network = false;
            var cm = (ConnectivityManager)Xamarin.Forms.Forms.Context.GetSystemService(global::Android.Content.Context.ConnectivityService);
            NetworkInfo netInfo = cm.ActiveNetworkInfo;
            // No active network gives a null info object. That counts as offline, just like a
            // network that exists but is not connected.
            if (netInfo != null && netInfo.IsConnected)
            {
                network = true;
            }
            return network;
        }
    }
}
