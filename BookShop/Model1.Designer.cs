using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[assembly: EdmSchema]
[assembly: EdmRelationship("BookShopModel", "FK_Book_Category", "Category", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(BookShop.Category), "Book", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(BookShop.Book))]

namespace BookShop
{
    #region ObjectContext

    
    public class BookShopEntities : ObjectContext
    {

        #region Constructors
    
        public BookShopEntities()
            : base("name=BookShopEntities", "BookShopEntities")
        {
        }
    
        public BookShopEntities(string connectionString)
            : base(connectionString, "BookShopEntities")
        {
        }
    
        public BookShopEntities(EntityConnection connection)
            : base(connection, "BookShopEntities")
        {
        }
    
        #endregion

        #region Поля класса
    
        private ObjectQuery<Book> _Book;
        private ObjectQuery<Category> _Category;

        #endregion

        #region Свойства

        public ObjectQuery<Book> Book
        {
            get
            {
                if ((_Book == null))
                {
                    _Book = base.CreateQuery<Book>("[Book]");
                }
                return _Book;
            }
        }
        
        public ObjectQuery<Category> Category
        {
            get
            {
                if ((_Category == null))
                {
                    _Category = base.CreateQuery<Category>("[Category]");
                }
                return _Category;
            }
        }

        #endregion

        #region Методы

        public void AddToBook(Book book)
        {
            base.AddObject("Book", book);
        }

        public void AddToCategory(Category category)
        {
            base.AddObject("Category", category);
        }

        #endregion

    }

    #endregion

    #region Классы сущностей
    
    [EdmEntityTypeAttribute(NamespaceName="BookShopModel", Name="Book")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Book : EntityObject
    {

        #region Factory Method
    
        public static Book CreateBook(int bookId, string name, decimal listPrice, short pageSize)
        {
            Book book = new Book();
            book.BookId = bookId;
            book.Name = name;
            book.ListPrice = listPrice;
            book.PageSize = pageSize;
            return book;
        }

        #endregion

        #region Свойства
        
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int BookId
        {
            get
            {
                return _BookId;
            }
            set
            {
                ReportPropertyChanging("BookId");
                _BookId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("BookId");
            }
        }
        private int _BookId;

        [EdmScalarProperty(IsNullable=false)]
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
            }
        }
        private string _Name;
    
        [EdmScalarProperty(IsNullable=false)]
        [DataMemberAttribute()]
        public decimal ListPrice
        {
            get
            {
                return _ListPrice;
            }
            set
            {
                ReportPropertyChanging("ListPrice");
                _ListPrice = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ListPrice");
            }
        }
        private decimal _ListPrice;
    
        [EdmScalarProperty(IsNullable=false)]
        [DataMemberAttribute()]
        public short PageSize
        {
            get
            {
                return _PageSize;
            }
            set
            {
                ReportPropertyChanging("PageSize");
                _PageSize = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("PageSize");
            }
        }
        private short _PageSize;

        #endregion

        #region Навигационные свойства
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BookShopModel", "FK_Book_Category", "Category")]
        public Category Category
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Category>("BookShopModel.FK_Book_Category", "Category").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Category>("BookShopModel.FK_Book_Category", "Category").Value = value;
            }
        }
        
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Category> CategoryReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Category>("BookShopModel.FK_Book_Category", "Category");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Category>("BookShopModel.FK_Book_Category", "Category", value);
                }
            }
        }

        #endregion

    }
    
    [EdmEntityTypeAttribute(NamespaceName="BookShopModel", Name="Category")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Category : EntityObject
    {

        #region Factory Method
    
        public static Category CreateCategory(int categoryId, string name)
        {
            Category category = new Category();
            category.CategoryId = categoryId;
            category.Name = name;
            return category;
        }

        #endregion

        #region Свойства
        
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int CategoryId
        {
            get
            {
                return _CategoryId;
            }
            set
            {
                ReportPropertyChanging("CategoryId");
                _CategoryId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CategoryId");
            }
        }
        private int _CategoryId;
    
        [EdmScalarProperty(IsNullable=false)]
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
            }
        }
        private string _Name;

        #endregion

        #region Навигационные свойства
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("BookShopModel", "FK_Book_Category", "Book")]
        public EntityCollection<Book> Book
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Book>("BookShopModel.FK_Book_Category", "Book");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Book>("BookShopModel.FK_Book_Category", "Book", value);
                }
            }
        }

        #endregion

    }

    #endregion
}
