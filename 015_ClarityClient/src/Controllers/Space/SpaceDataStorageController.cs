/*
 * Stores Clarity space settings as a JSON string in an extensible-storage entity on a DataStorage
 * element. GetElement returns the first DataStorage element in the document and creates one if
 * none exists. GetSettings and Write read or replace the "Settings" field on that element through
 * lookupSchema, which builds the schema on first use. Creating and writing open their own
 * transaction only when the document is not already modifiable, so both work inside or outside a
 * caller's transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using ClarityClient.Controllers.Space;
using ClarityClient.Objects.Space;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Serialization;


namespace ClarityClient.Controllers.Space
{
    internal static class SpaceDataStorageController
    {
        /// <summary>
        /// Takes the first DataStorage element of any kind, so a document keeps reusing one element
        /// rather than accumulating new ones.
        /// </summary>
        internal static Element GetElement(Document doc)
        {
            var collector = new FilteredElementCollector((Document)doc);
            collector.OfClass(typeof(DataStorage));

            var element = collector.FirstElement();

            if (element != null)
            {
                return (Element)element;
            }

            Transaction? transaction = null;
            if (doc.IsModifiable == false)
            {
                transaction = new Transaction((Document)doc, "Creating Private Storage");
                transaction.Start();
            }

            element = DataStorage.Create(doc);
            doc.Regenerate();

            if (transaction != null)
            {
                transaction.Commit();
            }

            return element;
        }

        internal static SpaceSettings GetSettings(
            Element e)
        {
            var schema = lookupSchema();
            // An element that was never written returns an invalid entity, which the IsValid check
            // turns into null.
            Entity? entity = e!.GetEntity(schema);
            if (entity == null)
            {
                return null;
            }
            if (entity.IsValid() == false)
            {
                return null;
            }
            
            var value = entity.Get<string>("Settings");
            return SpaceSettings.FromJson(value);
        }


        internal static void Write(SpaceSettings settings, 
            Element e)
        {
            var schema = lookupSchema();

            Transaction? transaction = null;
            if (e.Document.IsModifiable == false)
            {
                transaction = new Transaction(e.Document,
                    "Write Clarity Space Settings");
                transaction.Start();
            }

            // A new entity replaces any existing one for this schema, so each write overwrites the
            // stored settings as a whole.
            var entity = new Entity(schema: schema);
            entity.Set<string>(
                "Settings",
                settings.Serialize()
                );
            e.SetEntity(entity);

            if (transaction != null)
            {
                transaction.Commit();
            }
        }

        private static double _CurrentVersion = 1.0d;
        private
        static Guid
        _SchemaId =
            new Guid(
                "110090CD-AA71-40DC-9415-E53F280AA1F1");

        /// <summary>
        /// An existing registration for this id is reused; only when none is registered is the
        /// schema built.
        /// </summary>
        private static Schema lookupSchema()
        {
            var schema = Schema.Lookup(_SchemaId);
            if (schema == null)
            {
                schema = GetSchema();
            }
            return schema;
        }

        public static string GetSchemaId()
        {
            return _SchemaId.ToString();
        }

        /// <summary>
        /// Once finished, a schema's fields are fixed. Public read and write levels let code
        /// outside the application access the stored data.
        /// </summary>
        public static Schema GetSchema()
        {
            var schemaBuilder = new SchemaBuilder((Guid)_SchemaId);

            schemaBuilder.SetDocumentation("Storage of Clarity Space Programming Settings");

            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
            schemaBuilder.SetApplicationGUID(ExternalApp.AppGuid);
            schemaBuilder.SetVendorId("RAND");
            schemaBuilder.SetSchemaName("ClaritySpaceProgramming");

            schemaBuilder.AddSimpleField("Settings", (Type)typeof(string))
                .SetDocumentation("Content of the Settings");

            return schemaBuilder.Finish();

        }
    }
}
