/*
 * Keeps pending changes in Revit extensible storage. Each element that a change relates to holds
 * one entity of a single schema, with a SchemaVersion number and a string array of serialized
 * changes. GetSchema finds the schema by its fixed GUID and builds it on first use, and every
 * read, write and clear goes through it. WritePendingChanges merges new serialized changes ahead
 * of the stored ones. GetStoredChanges collects and deserializes them from every element carrying
 * the schema, and ClearExistingChanges removes the whole entity from each related element. Writes
 * and clears open their own transaction only when the document is not already modifiable.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClarityClient.Controllers
{
    static class DataStorageController
    {
        /// <summary>
        /// This is the schema's fixed identity. Schema.Lookup finds previously stored data only
        /// while this GUID stays the same.
        /// </summary>
        private static readonly Guid _SchemaId = new Guid("D05CD9DC-9F5A-4BFA-914C-B5A97D587DEB");
        /// <summary>
        /// This value is written into the SchemaVersion field of every entity that
        /// WritePendingChanges stores.
        /// </summary>
        private static readonly double _CurrentVersion = 1.0;  // If the schema is ever changed, update this

        /// <summary>
        /// Holds the schema most recently returned by GetSchema or created by buildSchema.
        /// </summary>
        private static Schema _schema = null;

        /// <summary>
        /// Provide the current schema.  If this is the first time access, build the schema
        /// </summary>
        /// <returns>Clarity's Schema for storing extensible data</returns>
        static internal Schema GetSchema ()
        {
            // Lookup returns null when no schema with this GUID exists in the session, and that is
            // the case the builder handles.
            Schema schema = Schema.Lookup(_SchemaId);
            if (schema == null)
            {
                schema = buildSchema();
            }
            _schema = schema;
            return schema;
        }

        /// <summary>
        /// Retrieve and deserialize pending changes from ExtensibleStorage
        /// </summary>
        /// <param name="doc">Document to retrieve changes from</param>
        /// <returns>Changes</returns>
        static internal List<PendingChange> GetStoredChanges(Document doc)
        {
            var changes = new List<PendingChange>();

            Schema schema = GetSchema();

            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // The filter keeps only elements that already carry an entity of this schema, so
            // elements without stored changes are never visited.
            var filter = new ExtensibleStorageFilter(schema.GUID);
            var elements = collector.WherePasses(filter).ToElements();

            foreach (Element element in elements)
            {
                Entity entity = element.GetEntity(schema);
                if (entity != null && entity.IsValid())
                {
                    entity.Get<double>("SchemaVersion", UnitTypeId.Fixed);

                    IList<string> readchanges = entity.Get<IList<string>>("Changes");
                    foreach (var change in readchanges)
                    {
                        // Entries that ReadFromSerial turns into null are skipped instead of
                        // failing the whole read.
                        var readchange = PendingChange.ReadFromSerial(change);
                        if (readchange != null)
                        {
                            changes.Add(readchange);
                        }
                    }
                }
            }

            return changes;
        }

        /// <summary>
        /// Serialize App Changes to Data Storage
        /// </summary>
        /// <param name="doc">Document to store changes to</param>
        /// <param name="changes">ChangeList to record</param>
        /// <returns>Success of writing the changes</returns>
        static internal bool WritePendingChanges(Document doc, IList<PendingChange> changes)
        {
            Transaction t = null;
            // When a caller already has a transaction open, the document is modifiable and the
            // writes join that transaction. Otherwise a local transaction is started here and
            // committed at the end.
            if (!doc.IsModifiable)
            {
                t = new Transaction(doc, "Store Pending Change Data");
                t.Start();
            }

            Schema schema = GetSchema();

            // Grouping by RelatedElementId lets each element's entity be read and written once for
            // all of its changes.
            var changesPerElement = changes.GroupBy(x => x.RelatedElementId);

            foreach (var group in changesPerElement)
            {
                var serializedChanges = new List<string>();
                foreach (var change in group)
                {
                    var serializedChange = change.Serialize();
                    if (serializedChange != null)
                    {
                        serializedChanges.Add(serializedChange);
                    }
                }
                // If every change in a group serializes to null, that element's existing entity is
                // left untouched.
                if (serializedChanges.Count > 0)
                {
                    Element element = doc.GetElement(group.Key);
                    // Changes whose element is no longer in the document are dropped without any
                    // report.
                    if (element != null)
                    {

                        Entity entity = element.GetEntity(schema);
                        // GetEntity returns an invalid entity for an element that has none of this
                        // schema, so a fresh entity is made in that case.
                        if ( !entity.IsValid() )
                        {
                            entity = new Entity(schema);
                        }
                        var preExistingChanges = entity.Get<IList<string>>("Changes");
                        var updatedChanges = new List<string>();
                        updatedChanges.AddRange(serializedChanges);
                        // New entries come first, followed by each stored entry not already
                        // present. For example, new [A,B] with stored [B,C] gives [A,B,C].
                        // Duplicates among the new entries themselves are kept.
                        if (preExistingChanges != null && preExistingChanges.Count > 0)
                        {
                            foreach (var existingchange in preExistingChanges)
                            {
                                if (!updatedChanges.Contains(existingchange))
                                {
                                    updatedChanges.Add(existingchange);
                                }
                            }
                        }

                        entity.Set<double>("SchemaVersion", _CurrentVersion, UnitTypeId.Fixed);
                        entity.Set<IList<string>>("Changes", updatedChanges);
                        // SetEntity replaces this schema's earlier entity on the element with the
                        // merged list.
                        element.SetEntity(entity);
                    }
                }
            }

            if (t != null)
            {
                t.Commit();
            }

            // Returns true whenever no exception was thrown on the way here.
            return true;
        }

        /// <summary>
        /// Clear Changes from Data Storage
        /// </summary>
        /// <param name="doc">Document to store changes to</param>
        /// <param name="changes">ChangeList to record</param>
        /// <returns>Success of writing the changes</returns>
        static internal bool ClearExistingChanges(Document doc, List<PendingChange> changes)
        {
            Transaction t = null;
            if (!doc.IsModifiable)
            {
                t = new Transaction(doc, "Clear Pending Change Data");
                t.Start();
            }

            Schema schema = GetSchema();
            var changesPerElement = changes.GroupBy(x => x.RelatedElementId);

            foreach (var group in changesPerElement)
            {
                Element element = doc.GetElement(group.Key);
                if (element != null)
                {
                    // DeleteEntity removes the entire entity, so every stored change for that
                    // element is cleared, not only the ones in the list passed in.
                    element.DeleteEntity(schema);
                }
            }
            if (t != null)
            {
                t.Commit();
            }

            return true;
        }

        /// <summary>
        /// Defines the schema with public read and write access, tied to the add-in's application
        /// GUID. It has a double SchemaVersion field using the Number spec and a string array field
        /// named Changes. Finish registers the schema so that later Lookup calls find it.
        /// </summary>
        private static Schema buildSchema()
        {
            SchemaBuilder schemaBuilder = new SchemaBuilder(_SchemaId);

            schemaBuilder.SetDocumentation("Storage of Pending Changes related to Clarity");

            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
            schemaBuilder.SetApplicationGUID(ExternalApp.AppGuid);
            schemaBuilder.SetVendorId("RAND");

            schemaBuilder.SetSchemaName("ClarityPendingChanges");

            FieldBuilder fieldBuilder = null;
            fieldBuilder = schemaBuilder.AddSimpleField("SchemaVersion", typeof(double));
            fieldBuilder.SetDocumentation("Version of the schema of the data inside");
            fieldBuilder.SetSpec(SpecTypeId.Number);

            fieldBuilder = schemaBuilder.AddArrayField("Changes", typeof(String));

            _schema = schemaBuilder.Finish();

            return _schema;
        }

    }
}
