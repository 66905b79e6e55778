// stubs/Host: the start. MAINNS_API_URL points the app at the platform's server (the local OrgServer);
// MAINNS_STORE is the folder that keeps the phone's settings and keychain (default ~/.mainns).
using System;
using System.IO;
using Host;
using MainNS;

var url = Environment.GetEnvironmentVariable("MAINNS_API_URL");
if (!string.IsNullOrEmpty(url))
{
    App.ProdAPIURL = url.TrimEnd('/');
    App.resetAPI();
}
var store = Environment.GetEnvironmentVariable("MAINNS_STORE");
using var phone = new Phone(Console.Out, string.IsNullOrEmpty(store) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mainns") : store);
phone.Start();
string line;
while (!phone.Closed && (line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    phone.Execute(line);
}
