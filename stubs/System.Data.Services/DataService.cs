// Stand-in for the server runtime of WCF Data Services (System.Data.Services): Mono ships that assembly empty
// and no package serves it. It answers OData v2 over Atom, as System.Data.Services.Client speaks it, through an
// HttpListener, for the entity sets of an Entity Framework ObjectContext: GET of a set, an entity or its
// navigation property (with $expand), POST, MERGE, PUT and DELETE. Only what the book service and its client use.
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Services.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace System.Data.Services
{
    [Flags]
    public enum EntitySetRights
    {
        None = 0, ReadSingle = 1, ReadMultiple = 2, WriteAppend = 4, WriteReplace = 8, WriteDelete = 16, WriteMerge = 32, All = 63
    }

    public class DataServiceBehavior
    {
        public DataServiceProtocolVersion MaxProtocolVersion { get; set; }
    }

    public class DataServiceConfiguration
    {
        readonly Dictionary<string, EntitySetRights> rights = new Dictionary<string, EntitySetRights>();

        public DataServiceBehavior DataServiceBehavior { get; } = new DataServiceBehavior();

        public void SetEntitySetAccessRule(string name, EntitySetRights rights)
        {
            this.rights[name] = rights;
        }

        internal EntitySetRights RightsOf(string set)
        {
            EntitySetRights r;
            return rights.TryGetValue(set, out r) || rights.TryGetValue("*", out r) ? r : EntitySetRights.None;
        }
    }

    interface IRequestHandler
    {
        void ProcessRequest(HttpListenerContext http, Uri root, DataServiceConfiguration config);
    }

    public class DataServiceHost
    {
        readonly Type serviceType;
        readonly Uri root;
        readonly HttpListener listener = new HttpListener();
        readonly DataServiceConfiguration config = new DataServiceConfiguration();

        public DataServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            this.serviceType = serviceType;
            // Only the first base address is listened on here, while the WCF DataServiceHost
            // serves each base address it is given.
            root = baseAddresses[0];
            listener.Prefixes.Add(root.ToString());
        }

        public void Open()
        {
            serviceType.GetMethod("InitializeService", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, new object[] { config });
            listener.Start();
            // Here requests are served one at a time on a single background thread, each by a new
            // service instance, while the WCF host can handle requests concurrently.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext http;
                    try { http = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    ((IRequestHandler)Activator.CreateInstance(serviceType)).ProcessRequest(http, root, config);
                }
            }) { IsBackground = true }.Start();
        }

        public void Close()
        {
            listener.Close();
        }
    }

    public class DataService<T> : IRequestHandler where T : ObjectContext, new()
    {
        const string Ds = "http://schemas.microsoft.com/ado/2007/08/dataservices";
        static readonly XNamespace A = "http://www.w3.org/2005/Atom", D = Ds, M = Ds + "/metadata";
        /// <summary>
        /// The path must name a set, a set with a key, or one navigation property of a keyed
        /// entity. The service document, $metadata, $links and $count don't match, so they give 404
        /// here, though WCF Data Services serves them.
        /// </summary>
        static readonly Regex Segments = new Regex(@"^(\w+)(?:\((\w*)\)(?:/(\w+))?)?$");
        static readonly Dictionary<string, EntitySetRights> Needed = new Dictionary<string, EntitySetRights>
        {
            { "POST", EntitySetRights.WriteAppend }, { "MERGE", EntitySetRights.WriteMerge },
            { "PUT", EntitySetRights.WriteReplace }, { "DELETE", EntitySetRights.WriteDelete }
        };

        T db;
        Uri root;
        HashSet<string> expand;

        void IRequestHandler.ProcessRequest(HttpListenerContext http, Uri root, DataServiceConfiguration config)
        {
            var request = http.Request;
            var response = http.Response;
            this.root = root;
            // $expand is the only query option read here: $filter, $top, $orderby and the rest are
            // ignored, while WCF Data Services applies them. Expansion also goes only one level
            // deep, so a path such as Book/Category names nothing.
            expand = new HashSet<string>((request.QueryString["$expand"] ?? "").Split(','));
            try
            {
                using (db = new T())
                {
                    db.ContextOptions.LazyLoadingEnabled = true;
                    db.MetadataWorkspace.LoadFromAssembly(typeof(T).Assembly);
                    var version = request.Headers["DataServiceVersion"];
                    if (version != null && double.Parse(version.Split(';')[0], CultureInfo.InvariantCulture) > (int)config.DataServiceBehavior.MaxProtocolVersion + 1)
                        throw new InvalidOperationException("DataServiceVersion " + version + " is above the highest version this service speaks.");
                    var path = request.Url.AbsolutePath.Substring(root.AbsolutePath.Length);
                    var m = Segments.Match(path);
                    var set = m.Success ? typeof(T).GetProperty(m.Groups[1].Value) : null;
                    if (set == null || !set.PropertyType.IsGenericType || set.PropertyType.GetGenericTypeDefinition() != typeof(ObjectQuery<>))
                        throw new KeyNotFoundException("Resource not found for the segment '" + path + "'.");
                    bool hasKey = m.Groups[2].Value != "";
                    EntitySetRights needed;
                    if (!Needed.TryGetValue(request.HttpMethod, out needed))
                        needed = hasKey ? EntitySetRights.ReadSingle : EntitySetRights.ReadMultiple;
                    if ((config.RightsOf(set.Name) & needed) != needed)
                        throw new UnauthorizedAccessException("Forbidden: " + request.HttpMethod + " on " + set.Name + ".");
                    var entity = hasKey ? Find(set.Name, m.Groups[2].Value) : null;
                    var nav = m.Groups[3].Success ? Navigations(entity?.GetType()).FirstOrDefault(p => p.Name == m.Groups[3].Value) : null;
                    if (m.Groups[3].Success && nav == null)
                        throw new KeyNotFoundException("Resource not found for the segment '" + path + "'.");

                    switch (request.HttpMethod)
                    {
                        case "GET":
                            Write(response, nav != null ? Payload(nav.GetValue(entity), path, true)
                                : hasKey ? Entry(entity, true) : Feed(set.Name, (IEnumerable)set.GetValue(db), true));
                            break;
                        case "POST":
                            var entry = XElement.Load(request.InputStream);
                            object added;
                            if (nav != null)
                                ((IRelatedEnd)nav.GetValue(entity)).Add(added = Activator.CreateInstance(nav.PropertyType.GetGenericArguments()[0]));
                            else if (!hasKey)
                                db.AddObject(set.Name, added = Activator.CreateInstance(set.PropertyType.GetGenericArguments()[0]));
                            else
                                throw new InvalidOperationException("POST goes to an entity set or a collection of an entity.");
                            Apply(added, entry);
                            db.SaveChanges();
                            response.StatusCode = 201;
                            response.AddHeader("Location", new Uri(root, EditLink(added)).ToString());
                            Write(response, Entry(added, false));
                            break;
                        case "MERGE":
                        case "PUT":
                        case "DELETE":
                            if (!hasKey || nav != null)
                                throw new InvalidOperationException(request.HttpMethod + " goes to a single entity.");
                            if (request.HttpMethod == "DELETE")
                                db.DeleteObject(entity);
                            else
                                Apply(entity, XElement.Load(request.InputStream));
                            db.SaveChanges();
                            Write(response, null);
                            break;
                        default:
                            throw new InvalidOperationException("Method " + request.HttpMethod + " is not supported.");
                    }
                }
            }
            catch (Exception e)
            {
                while (e.InnerException != null)
                    e = e.InnerException;
                // Any failure that is neither a missing resource nor a refusal is answered with
                // 400 and an empty code element, while WCF Data Services answers unhandled
                // exceptions with 500.
                response.StatusCode = e is KeyNotFoundException ? 404 : e is UnauthorizedAccessException ? 403 : 400;
                Write(response, new XElement(M + "error", new XElement(M + "code"),
                    new XElement(M + "message", new XAttribute(XNamespace.Xml + "lang", "en-US"), e.Message)));
            }
            finally
            {
                response.Close();
            }
        }

        object Find(string set, string key)
        {
            var type = typeof(T).GetProperty(set).PropertyType.GetGenericArguments()[0];
            // Only the first key property is used, so composite keys, which WCF Data Services
            // supports, can't be addressed here.
            var keyProperty = Scalars(type).First(p => p.GetCustomAttribute<EdmScalarPropertyAttribute>().EntityKeyProperty);
            object entity;
            if (!db.TryGetObjectByKey(new EntityKey(db.DefaultContainerName + "." + set, keyProperty.Name,
                    Convert.ChangeType(key, keyProperty.PropertyType, CultureInfo.InvariantCulture)), out entity))
                throw new KeyNotFoundException("Resource not found for the segment '" + set + "(" + key + ")'.");
            return entity;
        }

        /// <summary>Sets the entry's properties, but not the key, and binds the entities its related links name.</summary>
        void Apply(object entity, XElement entry)
        {
            var type = entity.GetType();
            foreach (var x in entry.Elements(A + "content").Elements(M + "properties").Elements())
            {
                var p = Scalars(type).FirstOrDefault(s => s.Name == x.Name.LocalName);
                if (p == null || p.GetCustomAttribute<EdmScalarPropertyAttribute>().EntityKeyProperty)
                    continue;
                p.SetValue(entity, (string)x.Attribute(M + "null") == "true" ? null
                    : Convert.ChangeType(x.Value, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType, CultureInfo.InvariantCulture));
            }
            foreach (var link in entry.Elements(A + "link"))
            {
                var nav = Navigations(type).FirstOrDefault(p => (string)link.Attribute("rel") == Ds + "/related/" + p.Name);
                if (nav == null || link.Attribute("href") == null)
                    continue;
                var m = Segments.Match(new Uri(root, (string)link.Attribute("href")).AbsolutePath.Substring(root.AbsolutePath.Length));
                var target = Find(m.Groups[1].Value, m.Groups[2].Value);
                if (nav.PropertyType.IsGenericType)
                    ((IRelatedEnd)nav.GetValue(entity)).Add(target);
                else
                    nav.SetValue(entity, target);
            }
        }

        static IEnumerable<PropertyInfo> Scalars(Type type)
        {
            return type.GetProperties().Where(p => p.IsDefined(typeof(EdmScalarPropertyAttribute)));
        }

        static IEnumerable<PropertyInfo> Navigations(Type type)
        {
            return type.GetProperties().Where(p => p.IsDefined(typeof(EdmRelationshipNavigationPropertyAttribute)));
        }

        static string EditLink(object entity)
        {
            var key = ((IEntityWithKey)entity).EntityKey;
            return key.EntitySetName + "(" + Convert.ToString(key.EntityKeyValues[0].Value, CultureInfo.InvariantCulture) + ")";
        }

        XElement Payload(object value, string path, bool expanding)
        {
            var items = value as IEnumerable;
            return items != null ? Feed(path, items, expanding) : value != null ? Entry(value, expanding) : null;
        }

        XElement Feed(string path, IEnumerable items, bool expanding)
        {
            return new XElement(A + "feed", new XElement(A + "title", path), new XElement(A + "id", new Uri(root, path)),
                new XElement(A + "link", new XAttribute("rel", "self"), new XAttribute("href", path)),
                from object e in items select Entry(e, expanding));
        }

        XElement Entry(object entity, bool expanding)
        {
            var type = entity.GetType();
            var edm = type.GetCustomAttribute<EdmEntityTypeAttribute>();
            var edit = EditLink(entity);
            return new XElement(A + "entry",
                new XElement(A + "id", new Uri(root, edit)),
                new XElement(A + "link", new XAttribute("rel", "edit"), new XAttribute("title", type.Name), new XAttribute("href", edit)),
                from p in Navigations(type)
                select new XElement(A + "link", new XAttribute("rel", Ds + "/related/" + p.Name),
                    new XAttribute("type", "application/atom+xml;type=" + (p.PropertyType.IsGenericType ? "feed" : "entry")),
                    new XAttribute("title", p.Name), new XAttribute("href", edit + "/" + p.Name),
                    expanding && expand.Contains(p.Name) ? new XElement(M + "inline", Payload(p.GetValue(entity), edit + "/" + p.Name, false)) : null),
                new XElement(A + "category", new XAttribute("term", edm.NamespaceName + "." + edm.Name), new XAttribute("scheme", Ds + "/scheme")),
                new XElement(A + "content", new XAttribute("type", "application/xml"),
                    new XElement(M + "properties",
                        from p in Scalars(type)
                        let value = p.GetValue(entity)
                        select new XElement(D + p.Name,
                            p.PropertyType == typeof(string) ? null : new XAttribute(M + "type", "Edm." + (Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType).Name),
                            value == null ? new XAttribute(M + "null", "true") : (object)Convert.ToString(value, CultureInfo.InvariantCulture)))));
        }

        void Write(HttpListenerResponse response, XElement payload)
        {
            if (payload == null)
            {
                response.StatusCode = 204;
                return;
            }
            payload.Add(new XAttribute(XNamespace.Xml + "base", root), new XAttribute(XNamespace.Xmlns + "d", D), new XAttribute(XNamespace.Xmlns + "m", M));
            var body = new MemoryStream();
            payload.Save(body);
            // Payloads are always Atom or plain XML: JSON is never offered, whatever the Accept
            // header asks for.
            response.ContentType = payload.Name == M + "error" ? "application/xml" : "application/atom+xml;charset=utf-8";
            response.ContentLength64 = body.Length;
            body.WriteTo(response.OutputStream);
        }
    }
}
