// The phone's launcher: installs the app on the stand-in phone, starts its MainLauncher activity,
// then takes device actions from standard input, one a line, printing the screen after each.
using System;
using System.Threading;
using Android.Host;

Phone.Boot(typeof(Calritro.App.Android.MainActivity).Assembly);
Phone.Launch();
Console.Write(Phone.Screen());
Phone.Run(2500);
Console.Write(Phone.Screen());

var done = false;
new Thread(() =>
{
    for (string line; (line = Console.ReadLine()) != null;)
    {
        var action = line.Trim();
        Phone.Post(() => { Phone.Perform(action); Console.Write(Phone.Screen()); });
    }
    Phone.Post(() => done = true);
}) { IsBackground = true }.Start();
Phone.Run(int.MaxValue, () => done);
