/*
 * Exercises the running service through the generated client proxy: browsing categories with their
 * books expanded, adding books through a category's collection, inserting, linking, updating and
 * deleting entities, and the status codes of refused and missing requests. Reads after SaveChanges
 * use a new context from Connect, so they come from the service and not from objects the client
 * already tracks. All tests share one service and database, so they rely on seeded rows and don't
 * expect exact counts.
 */
using System.Data.Services.Client;
using System.Linq;
using BookShopModel;
using Xunit;

namespace BookShopTests
{
    /// <summary>Drives the running service through the client proxy, the way Window1 does.</summary>
    [Collection("service")]
    public class ServiceTests
    {
        static BookShopEntities Connect() => new BookShopEntities(ServiceFixture.Root);

        /// <summary>
        /// Expand("Book") has each category's books sent inline, and the tracking collection queues
        /// adds to category.Book for SaveChanges.
        /// </summary>
        static DataServiceCollection<Category> Browse(BookShopEntities bs) => new DataServiceCollection<Category>(bs.Category.Expand("Book"));

        [Fact]
        public void BrowseShowsCategoriesWithTheirBooks()
        {
            var categories = Browse(Connect());
            Assert.Contains(categories.Single(c => c.Name == "Programming").Book, b => b.Name == "Essential C#" && b.ListPrice == 44.95m && b.PageSize == 1008);
            // At least three, because other tests in the collection may add categories.
            Assert.True(categories.Count >= 3);
        }

        [Fact]
        public void BooksAddedToSelectedCategoryAreSaved()
        {
            var bs = Connect();
            var category = Browse(bs).Single(c => c.Name == "Databases");
            category.Book.Add(new Book { Name = "SQL Basics", ListPrice = 19.5m, PageSize = 320, Category = category });
            category.Book.Add(new Book { Name = "Query Plans", ListPrice = 31m, PageSize = 410, Category = category });
            bs.SaveChanges();

            var saved = Browse(Connect()).Single(c => c.Name == "Databases").Book;
            Assert.Contains(saved, b => b.Name == "SQL Basics" && b.ListPrice == 19.5m && b.PageSize == 320);
            Assert.Contains(saved, b => b.Name == "Query Plans" && b.ListPrice == 31m && b.PageSize == 410);
        }

        [Fact]
        public void ProxyAddsUpdatesAndDeletes()
        {
            var bs = Connect();
            var category = Category.CreateCategory(0, "Poetry");
            var book = Book.CreateBook(0, "Odes", 7.25m, 96);
            bs.AddToCategory(category);
            bs.AddToBook(book);
            // SetLink records the link from the book to its category, so SaveChanges sends it
            // along with the new entities.
            bs.SetLink(book, "Category", category);
            bs.SaveChanges();
            Assert.NotEqual(0, book.BookId);

            var read = Connect().Book.Expand("Category").Where(b => b.BookId == book.BookId).Single();
            Assert.Equal("Poetry", read.Category.Name);
            Assert.Equal("Poetry", Connect().Category.Where(c => c.CategoryId == category.CategoryId).Single().Name);

            book.ListPrice = 8.5m;
            bs.UpdateObject(book);
            bs.SaveChanges();
            Assert.Equal(8.5m, Connect().Book.Where(b => b.BookId == book.BookId).Single().ListPrice);

            bs.DeleteObject(book);
            bs.SaveChanges();
            // After the DELETE, the key lookup for the book is answered with 404.
            var gone = Assert.Throws<DataServiceQueryException>(() => Connect().Book.Where(b => b.BookId == book.BookId).Single());
            Assert.Equal(404, gone.Response.StatusCode);
        }

        [Fact]
        public void RefusedAndMissingEntitiesAreErrorsAndTheServiceGoesOn()
        {
            var bs = Connect();
            var category = Browse(bs).First();
            // A book with no Name is refused on save, and the client wraps the 400 response in a
            // DataServiceClientException.
            category.Book.Add(new Book { ListPrice = 1m, PageSize = 1, Category = category });
            var refused = Assert.Throws<DataServiceRequestException>(() => bs.SaveChanges());
            Assert.Equal(400, Assert.IsType<DataServiceClientException>(refused.InnerException).StatusCode);

            var missing = Assert.Throws<DataServiceQueryException>(() => Connect().Book.Where(b => b.BookId == 999999).Single());
            Assert.Equal(404, missing.Response.StatusCode);
            // An unknown set name gives 404. The final browse checks that the service still
            // answers after these errors.
            var unknown = Assert.Throws<DataServiceQueryException>(() => Connect().CreateQuery<Book>("Shelf").ToList());
            Assert.Equal(404, unknown.Response.StatusCode);

            Assert.NotEmpty(Browse(Connect()));
        }
    }
}
