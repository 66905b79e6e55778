using System;
using System.IO;
using System.Linq;
using Host;
using MainNS;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MainNS.Tests
{
    /// <summary>The app started by stubs/Host against an OrgServer on a free loopback port, driven by Host's commands.</summary>
    public sealed class AppSession : IDisposable
    {
        static WebApplication server;
        readonly StringWriter output = new StringWriter();
        public readonly string Store;
        public Phone Phone;

        public AppSession(string store = null)
        {
            if (server == null)
            {
                server = OrgServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
                server.StartAsync().Wait();
            }
            App.ProdAPIURL = server.Urls.First();
            App.resetAPI();
            // App's static state as a new process has it.
            App.IsLoggedIn = false;
            App.remoteNotification = new Xamarin.Helpers.RemoteNotification();
            Store = store ?? Directory.CreateTempSubdirectory("mainns").FullName;
            Phone = new Phone(output, Store);
            Phone.Start();
        }

        public static string ServerUrl => server.Urls.First();

        /// <summary>Starts the app and searches the directory for words, which opens the first organisation found.</summary>
        public static AppSession Open(string words)
        {
            var session = new AppSession();
            session.Run("type Enter name/keyword/code " + words, "tap SEARCH");
            return session;
        }

        /// <summary>Types the lines into the host and gives what it printed meanwhile.</summary>
        public string Run(params string[] lines)
        {
            var start = output.ToString().Length;
            foreach (var line in lines)
            {
                Phone.Execute(line);
            }
            return output.ToString().Substring(start);
        }

        public void Dispose() => Phone.Dispose();
    }
}
