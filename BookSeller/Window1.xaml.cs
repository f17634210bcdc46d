using System;
using System.Windows;
using System.Windows.Controls;
using System.Data.Services.Client;
using System.Data.Services;
using BookShopModel;

namespace BookSeller
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        BookShopEntities bs = null;
        DataServiceCollection<Category> _bookShopCollection = null;

        public Window1()
        {
            InitializeComponent();
            
            bs = new BookShopEntities(new Uri("http://localhost:7995/BookService.svc/"));
            // Expand("Book") loads each category with its books in one request. The collection is
            // tracked by bs, so changes to it are recorded for SaveChanges.
            _bookShopCollection = new DataServiceCollection<Category>(bs.Category.Expand("Book"));
            // Bind the Category with Book first.
            grdBook.DataContext = _bookShopCollection;
        }
           
        /// <summary>
        /// Sends every change pending in bs in one call.
        /// </summary>
        private void btnSaveChanges_Click(object sender, RoutedEventArgs e)
        {
            // Save the changes back. When the service can't be reached or refuses a change, say so;
            // the changes not saved stay pending in bs.
            try
            {
                bs.SaveChanges();
            }
            catch (DataServiceRequestException ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnAddBook_Click(object sender, RoutedEventArgs e)
        {
            Category category = cmbCategories.SelectedItem as Category;
            // With no category selected, nothing is added.
            if (category == null)
            {
                return;
            }

            // Text that is not a number, or a page count outside -32768 to 32767, adds no book.
            decimal listPrice;
            short pageSize;
            if (!decimal.TryParse(txtListPrice.Text, out listPrice) || !short.TryParse(txtPageSize.Text, out pageSize))
            {
                return;
            }
            Book book = new Book()
                {
                    ListPrice = listPrice,
                    Name = txtName.Text,
                    PageSize = pageSize,
                    Category = category
                };
            category.Book.Add(book);
        }
    }            

       
}
