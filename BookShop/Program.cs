/*
 * Seeds the SQLite database from BookShop.sql when it has no Book table yet, then serves
 * BookService at the fixed address until a line is read from the console.
 */
using System;
using System.Data.Services;
using System.IO;
using System.Linq;

namespace BookShop
{
    class Program
    {
        static void Main()
        {
            // Creates the tables and their first rows from BookShop.sql on the first start only.
            using (var db = new BookShopEntities())
                if (db.ExecuteStoreQuery<long>("SELECT count(*) FROM sqlite_master WHERE name = {0}", "Book").Single() == 0)
                    db.ExecuteStoreCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BookShop.sql")));

            var host = new DataServiceHost(typeof(BookService), new[] { new Uri("http://localhost:7995/BookService.svc/") });
            host.Open();
            Console.WriteLine("BookService is serving http://localhost:7995/BookService.svc/ - press Enter to stop.");
            // The test fixture stops the service by writing an empty line to its standard input,
            // which ends this wait.
            Console.ReadLine();
            host.Close();
        }
    }
}
