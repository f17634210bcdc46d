namespace BookShopModel
{
    using System;
    using System.Data.Services;
    using System.Data.Services.Common;
    using System.Data.Services.Client;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class BookShopEntities : DataServiceContext
    {
        private DataServiceQuery<Book> _Book;

        private DataServiceQuery<Category> _Category;

        /// <summary>
        /// Initialize a new BookShopEntities object.
        /// </summary>
        public BookShopEntities(System.Uri serviceRoot) : 
                base(serviceRoot)
        {
        }
        /// <summary>
        /// There are no comments for Book in the schema.
        /// </summary>
        public DataServiceQuery<Book> Book
        {
            get
            {
                // Created on first read and then cached, so every read returns the same query
                // object. "Book" must match the entity set name used by the service.
                if ((this._Book == null))
                {
                    this._Book = base.CreateQuery<Book>("Book");
                }
                return this._Book;
            }
        }
        /// <summary>
        /// There are no comments for Category in the schema.
        /// </summary>
        public DataServiceQuery<Category> Category
        {
            get
            {
                // Same lazy caching as Book. "Category" must match the service's entity set name.
                if ((this._Category == null))
                {
                    this._Category = base.CreateQuery<Category>("Category");
                }
                return this._Category;
            }
        }
        /// <summary>
        /// There are no comments for Book in the schema.
        /// </summary>
        public void AddToBook(Book book)
        {
            // This only queues the book as added in this context. Nothing reaches the service
            // until SaveChanges is called.
            base.AddObject("Book", book);
        }
        /// <summary>
        /// There are no comments for Category in the schema.
        /// </summary>
        public void AddToCategory(Category category)
        {
            base.AddObject("Category", category);
        }
    }
    /// <summary>
    /// There are no comments for Book in the schema.
    /// </summary>
    /// <KeyProperties>
    /// BookId
    /// </KeyProperties>
    [EntitySetAttribute("Book")]
    [DataServiceKeyAttribute("BookId")]
    public partial class Book : object, System.ComponentModel.INotifyPropertyChanged
    {
        private int _BookId;
        
        private string _Name;
        
        private decimal _ListPrice;
        
        /// <summary>
        /// A short holds only -32768 to 32767, so larger page counts cannot be stored.
        /// </summary>
        private short _PageSize;
        
        private Category _Category;
        /// <summary>
        /// Create a new Book object.
        /// </summary>
        /// <param name="bookId">Initial value of BookId.</param>
        /// <param name="name">Initial value of Name.</param>
        /// <param name="listPrice">Initial value of ListPrice.</param>
        /// <param name="pageSize">Initial value of PageSize.</param>
        public static Book CreateBook(int bookId, string name, decimal listPrice, short pageSize)
        {
            Book book = new Book();
            // BookId is taken from the caller as given; nothing here checks it.
            book.BookId = bookId;
            book.Name = name;
            book.ListPrice = listPrice;
            book.PageSize = pageSize;
            return book;
        }
        /// <summary>
        /// There are no comments for Property BookId in the schema.
        /// </summary>
        public int BookId
        {
            get
            {
                return this._BookId;
            }
            set
            {
                // Every setter raises PropertyChanged, even when the value is unchanged. Bound
                // controls refresh from this event.
                this._BookId = value;
                this.OnPropertyChanged("BookId");
            }
        }
        /// <summary>
        /// There are no comments for Property Name in the schema.
        /// </summary>
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
                this.OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// There are no comments for Property ListPrice in the schema.
        /// </summary>
        public decimal ListPrice
        {
            get
            {
                return this._ListPrice;
            }
            set
            {
                this._ListPrice = value;
                this.OnPropertyChanged("ListPrice");
            }
        }
        /// <summary>
        /// There are no comments for Property PageSize in the schema.
        /// </summary>
        public short PageSize
        {
            get
            {
                return this._PageSize;
            }
            set
            {
                this._PageSize = value;
                this.OnPropertyChanged("PageSize");
            }
        }
        /// <summary>
        /// There are no comments for Category in the schema.
        /// </summary>
        public Category Category
        {
            get
            {
                return this._Category;
            }
            set
            {
                // This changes only this reference and raises the event. It does not put the book
                // into the category's Book collection.
                this._Category = value;
                this.OnPropertyChanged("Category");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers run synchronously on the caller's thread, before the setter returns.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
    }
    /// <summary>
    /// There are no comments for Category in the schema.
    /// </summary>
    /// <KeyProperties>
    /// CategoryId
    /// </KeyProperties>
    [EntitySetAttribute("Category")]
    [DataServiceKeyAttribute("CategoryId")]
    public partial class Category : object, System.ComponentModel.INotifyPropertyChanged
    {
        private int _CategoryId;
        
        private string _Name;
        
        /// <summary>
        /// Starts as an empty collection, so Book is not null on a new Category unless the setter
        /// assigns null.
        /// </summary>
        private DataServiceCollection<Book> _Book = new DataServiceCollection<Book>(null, TrackingMode.None);
        /// <summary>
        /// Create a new Category object.
        /// </summary>
        /// <param name="categoryId">Initial value of CategoryId.</param>
        /// <param name="name">Initial value of Name.</param>
        public static Category CreateCategory(int categoryId, string name)
        {
            // CategoryId is taken from the caller as given; the Book collection starts empty.
            Category category = new Category();
            category.CategoryId = categoryId;
            category.Name = name;
            return category;
        }
        /// <summary>
        /// There are no comments for Property CategoryId in the schema.
        /// </summary>
        public int CategoryId
        {
            get
            {
                return this._CategoryId;
            }
            set
            {
                this._CategoryId = value;
                this.OnPropertyChanged("CategoryId");
            }
        }
        /// <summary>
        /// There are no comments for Property Name in the schema.
        /// </summary>
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
                this.OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// There are no comments for Book in the schema.
        /// </summary>
        public DataServiceCollection<Book> Book
        {
            get
            {
                return this._Book;
            }
            set
            {
                // Replaces the whole collection. The "Book" notification lets bindings on Book,
                // such as the book list, pick up the new instance.
                this._Book = value;
                this.OnPropertyChanged("Book");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
    }
}
