// Stand-in for the Revit API (Autodesk.Revit.DB.ExtensibleStorage): schemas registered in the
// session, and entities that hold field values on elements.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public, Vendor, Application }
    public enum ContainerType { Simple, Array, Map }

    public class Field
    {
        internal Field(string name, Type valueType, ContainerType containerType) { FieldName = name; ValueType = valueType; ContainerType = containerType; }
        public string FieldName { get; }
        public Type ValueType { get; }
        public ContainerType ContainerType { get; }
        public string Documentation { get; internal set; } = "";
        internal ForgeTypeId Spec { get; set; }
    }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> _registered = new Dictionary<Guid, Schema>();
        internal readonly List<Field> Fields = new List<Field>();

        internal Schema(Guid guid) { GUID = guid; }
        public Guid GUID { get; }
        public string SchemaName { get; internal set; } = "";
        public string VendorId { get; internal set; } = "";
        public string Documentation { get; internal set; } = "";
        public Guid ApplicationGUID { get; internal set; }
        public AccessLevel ReadAccessLevel { get; internal set; }
        public AccessLevel WriteAccessLevel { get; internal set; }
        public bool IsValidObject => _registered.ContainsKey(GUID);

        public static Schema Lookup(Guid guid) { lock (_registered) return _registered.TryGetValue(guid, out var s) ? s : null; }
        public static IList<Schema> ListSchemas() { lock (_registered) return _registered.Values.ToList(); }
        public Field GetField(string fieldName) => Fields.FirstOrDefault(f => f.FieldName == fieldName);
        // The stand-in runs one add-in at a time, which is the vendor and application of every schema it sees.
        public bool WriteAccessGranted() => true;

        internal static void Register(Schema s) { lock (_registered) _registered[s.GUID] = s; }
        internal static void Erase(Schema s) { lock (_registered) _registered.Remove(s.GUID); }
    }

    public class FieldBuilder
    {
        private readonly Field _field;
        internal FieldBuilder(Field field) { _field = field; }
        public FieldBuilder SetDocumentation(string documentation) { _field.Documentation = documentation; return this; }
        public FieldBuilder SetSpec(ForgeTypeId specTypeId) { _field.Spec = specTypeId; return this; }
    }

    public class SchemaBuilder
    {
        private readonly Schema _schema;
        public SchemaBuilder(Guid guid)
        {
            if (Schema.Lookup(guid) != null) throw new Exceptions.ArgumentException("A schema with this GUID already exists.");
            _schema = new Schema(guid);
        }
        public SchemaBuilder SetSchemaName(string name) { _schema.SchemaName = name; return this; }
        public SchemaBuilder SetVendorId(string vendorId) { _schema.VendorId = vendorId; return this; }
        public SchemaBuilder SetDocumentation(string documentation) { _schema.Documentation = documentation; return this; }
        public SchemaBuilder SetApplicationGUID(Guid applicationGUID) { _schema.ApplicationGUID = applicationGUID; return this; }
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) { _schema.ReadAccessLevel = level; return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) { _schema.WriteAccessLevel = level; return this; }
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => Add(fieldName, fieldType, ContainerType.Simple);
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) => Add(fieldName, fieldType, ContainerType.Array);

        private FieldBuilder Add(string name, Type type, ContainerType container)
        {
            if (_schema.GetField(name) != null) throw new Exceptions.ArgumentException("The field " + name + " already exists.");
            var f = new Field(name, type, container);
            _schema.Fields.Add(f);
            return new FieldBuilder(f);
        }

        /// <summary>
        /// This stub registers the schema without the readiness checks Revit makes before
        /// finishing, such as requiring a schema name to be set.
        /// </summary>
        public Schema Finish()
        {
            Schema.Register(_schema);
            return _schema;
        }
    }

    public class Entity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }
        public Entity(Guid schemaGuid) { Schema = Schema.Lookup(schemaGuid); }
        public Schema Schema { get; }
        public bool IsValid() => Schema != null;

        public T Get<T>(string fieldName) => Get<T>(fieldName, null);
        /// <summary>
        /// The unit argument is ignored, so the value comes back exactly as stored, where Revit
        /// converts the stored value from internal units into the given unit.
        /// </summary>
        public T Get<T>(string fieldName, ForgeTypeId unitTypeId)
        {
            var f = CheckField(fieldName);
            if (_values.TryGetValue(fieldName, out var v)) return (T)v;
            if (f.ContainerType == ContainerType.Array)
                return (T)Activator.CreateInstance(typeof(List<>).MakeGenericType(f.ValueType));
            return default(T);
        }

        public void Set<T>(string fieldName, T value) => Set(fieldName, value, null);
        /// <summary>
        /// The unit argument is ignored and the value's type is not checked against the field's
        /// type, where Revit converts the value into internal units and rejects a mismatched type.
        /// </summary>
        public void Set<T>(string fieldName, T value, ForgeTypeId unitTypeId)
        {
            var f = CheckField(fieldName);
            if (f.ContainerType == ContainerType.Array && value is System.Collections.IEnumerable items && !(value is string))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(f.ValueType));
                foreach (var i in items) list.Add(i);
                _values[fieldName] = list;
            }
            else _values[fieldName] = value;
        }

        private Field CheckField(string fieldName)
        {
            if (Schema == null) throw new Exceptions.InvalidOperationException("The entity is not valid.");
            return Schema.GetField(fieldName) ?? throw new Exceptions.ArgumentException("The schema has no field " + fieldName + ".");
        }

        internal Entity Copy()
        {
            var e = new Entity(Schema);
            foreach (var kv in _values)
                e._values[kv.Key] = kv.Value is System.Collections.IList l && !(kv.Value is Array)
                    ? Activator.CreateInstance(kv.Value.GetType(), l) : kv.Value;
            return e;
        }
    }

    public class DataStorage : Element
    {
        public static DataStorage Create(Document document) => document.AddElement(new DataStorage { Name = "Data Storage" });
    }
}
