// The start: does the host's part and no more. Starts the event server replacement, points the app's
// server setting at it, signs in the seed participant as the sign-in screens would, loads the event and
// the participant through APIClient, opens the activity and hands standard input to the device console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidHost;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.HelperClasses;
using EventServer;

if (args.Length == 0)
{
    Console.Error.WriteLine("usage: dotnet run --project example/Start -- ACTIVITY [key=value ...]");
    return 2;
}

using var server = EventServerApp.Start();
APIClient.BaseUrl = server.BaseUrl;

var data = Environment.GetEnvironmentVariable("EVENTAPP_DATA");
if (string.IsNullOrEmpty(data)) data = Path.Combine(Path.GetTempPath(), "eventapp-" + Guid.NewGuid().ToString("N").Substring(0, 8));
Host.Init(data);
Console.WriteLine("data folder: " + Host.DataFolder);
Console.WriteLine("server: " + server.BaseUrl);

var seed = server.Seed;
var appId = Convert.ToInt32(seed.AppId);
var storage = AndroidSecureStorage.GetInstance();
Host.OnUi(() =>
{
    storage.SetString(AndroidSecureStorage.CurrentAppIdKey, appId.ToString()).Wait();
    storage.SetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken"), seed.AuthToken).Wait();
    storage.SetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId"), seed.EventId.ToString()).Wait();
    storage.SetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventCode"), seed.EventCode).Wait();
    Console.WriteLine("event: " + APIClient.getInstance().GetCurrentInstanceInformation(seed.AuthToken, seed.EventCode, seed.EventId.ToString()).Result);
    Console.WriteLine("participant: " + APIClient.getInstance().GetParticipantInfo(seed.AuthToken, seed.EventId).Result);
});

var extras = args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
Host.Start(args[0], extras);
Host.RunConsole(Console.In, Console.Out);
return 0;
