/*
 * Shared xUnit collection fixture that deletes the database file so the service seeds a new one
 * and starts BookShop.exe under mono. It then waits until a GET of the Category set succeeds.
 * Disposing it sends Enter and kills the process if it hasn't exited within ten seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace BookShopTests
{
    /// <summary>Starts the built BookShop.exe with mono on a new database, as the README does, and stops it with Enter.</summary>
    public class ServiceFixture : IDisposable
    {
        public static readonly Uri Root = new Uri("http://localhost:7995/BookService.svc/");
        readonly Process service;

        public ServiceFixture()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            File.Delete(Path.Combine(dir, "BookShop.db"));
            service = Process.Start(new ProcessStartInfo("mono", "BookShop.exe")
                { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true });
            // Retries every 300 ms, and the filter lets the WebException escape after 100 retries
            // or as soon as the process has exited.
            for (int i = 0; ; i++)
            {
                try { using (new WebClient().OpenRead(new Uri(Root, "Category"))) return; }
                catch (WebException) when (i < 100 && !service.HasExited) { Thread.Sleep(300); }
            }
        }

        public void Dispose()
        {
            service.StandardInput.WriteLine();
            if (!service.WaitForExit(10000))
                service.Kill();
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
