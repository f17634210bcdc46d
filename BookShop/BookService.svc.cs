/*
 * Publishes the BookShopEntities context as an OData data service; the runtime calls
 * InitializeService once to configure access.
 */
using System.Data.Services;
using System.Data.Services.Common;
namespace BookShop
{
    public class BookService : DataService<BookShopEntities>
    {
        public static void InitializeService(DataServiceConfiguration config)
        {
            // The "*" wildcard gives every entity set full read and write rights.
            config.SetEntitySetAccessRule("*", EntitySetRights.All);
            config.DataServiceBehavior.MaxProtocolVersion = DataServiceProtocolVersion.V2;
        }
    }
}
