/*
 * Tests the Entity Framework model straight against the database that the shared service fixture
 * seeded. A new book is hung on the seeded Fiction category through its Category property and
 * saved, and a second context reads it back with its values and category.
 */
using System.Configuration;
using System.Linq;
using BookShop;
using Xunit;

namespace BookShopTests
{
    [Collection("service")]
    public class ModelTests
    {
        // Read once: under the test host's application domain on Mono, the configuration's connection strings
        // are gone after the first context is made.
        static readonly string Connection = ConfigurationManager.ConnectionStrings["BookShopEntities"].ConnectionString;

        [Fact]
        public void BookAddedToCategoryIsStoredThere()
        {
            int bookId;
            using (var db = new BookShopEntities(Connection))
            {
                var category = db.Category.Include("Book").ToList().First(c => c.Name == "Fiction");
                Assert.Contains(category.Book, b => b.Name == "Dune");
                var book = Book.CreateBook(0, "Solaris", 12.5m, 204);
                // Setting Category adds the new book to the context through relationship fixup, so
                // SaveChanges inserts it without AddObject.
                book.Category = category;
                db.SaveChanges();
                bookId = book.BookId;
            }
            using (var db = new BookShopEntities(Connection))
            {
                var book = db.Book.Include("Category").Single(b => b.BookId == bookId);
                Assert.Equal(new object[] { "Solaris", 12.5m, (short)204, "Fiction" },
                    new object[] { book.Name, book.ListPrice, book.PageSize, book.Category.Name });
            }
        }
    }
}
