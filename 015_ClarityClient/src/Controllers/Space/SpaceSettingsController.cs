/*
 * Keeps the space-planning settings in a data storage element in the Revit model, looks up levels,
 * and gathers the Revit parameters that Clarity fields can be mapped to. GetRevitParameters is the
 * core routine. It reads project parameter bindings for generic models, masses, areas and rooms.
 * It then adds parameters from a sample element and its type, or a fixed set of room and area
 * parameters when the model has no room or area instance. GetRevitParameterRecommendations filters
 * that list with name rules for each Clarity field and drops pairs already present in the caller's
 * mappings. Entries are deduplicated by category name plus case-insensitive parameter name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Helpers;
using ClarityClient.Objects.Space;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace ClarityClient.Controllers.Space
{
    /// <summary>
    /// Holds no state; every method works directly from the document it is given.
    /// </summary>
    class SpaceSettingsController
    {
        public void SaveSettingsToModel(Document doc, SpaceSettings settings)
        {
            // Writes to the same storage element that ReadSettingsFromModel reads, so a save
            // followed by a read returns the saved settings.
            var element = SpaceDataStorageController.GetElement(doc);
            SpaceDataStorageController.Write(settings, element);
        }

        public SpaceSettings ReadSettingsFromModel(Document doc)
        {
            var settings = SpaceDataStorageController.GetSettings(SpaceDataStorageController.GetElement(doc));
            if (settings != null)
            {
                // The "Type Mark" default is filled in on each read only; it reaches the model
                // only when the settings are saved again.
                if (string.IsNullOrEmpty(settings.FFECodeParameter))
                    settings.FFECodeParameter = "Type Mark";
            }

            return settings;
        }

        #region Levels
        /// <summary>
        /// Returns null for an empty name even if a guid is given. A case-insensitive name match
        /// wins over a UniqueId match, so a renamed level is still found by guid unless another
        /// level now has the old name.
        /// </summary>
        public Level GetLevel(Document doc, string name, string guid)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            //attempt to find name match
            var levelsCollector = new FilteredElementCollector(doc);
            levelsCollector.OfClass(typeof(Level));

            var allLevels = levelsCollector.ToElements().Cast<Level>().ToList();

            foreach (var l in allLevels)
            {
                if (l.Name.ToUpper() == name.ToUpper())
                    return l;
            }

            //if not, attempt to find guid match
            foreach (var l in allLevels)
            {
                if (l.UniqueId == guid)
                    return l;
            }

            return null;
        }

        /// <summary>
        /// Keeps only levels whose Building Story parameter is 1; levels lacking the parameter are
        /// skipped.
        /// </summary>
        public IList<Level> GetLevels(Document doc)
        {
            var levelsCollector = new FilteredElementCollector(doc);
            levelsCollector.OfClass(typeof(Level));

            var allLevels = levelsCollector.ToElements().Cast<Level>().ToList();
            var realLevels = new List<Level>();
            foreach (var l in allLevels)
            {
                var parm = l.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY);
                if (parm == null)
                    continue;
                if (parm.AsInteger() == 1)
                    realLevels.Add(l);
            }

            return realLevels;
        }

        public void AutoMatchLevels(Document doc, IList<LevelMapping> levelMaps)
        {
            // Levels are ordered by project elevation, lowest first.
            var sorted = GetLevels(doc).OrderBy(e => e.ProjectElevation).ToList();

            foreach(var l in levelMaps.OrderBy(e => e.Ordinal))
            {
            }
        }
        #endregion

        #region Mapping Parameters

        /// <summary>
        /// RequirementId Shared parameter must exist in the Revit Project for the given category id
        /// in order for mapping to be listed.
        /// </summary>
        public RevitParameterToMap GetRequirementIdParam(Document doc, long categoryId)
        {
            // Walks every parameter binding in the project; Key is the parameter definition and
            // Current is its binding.
            var itor = doc.ParameterBindings.ForwardIterator();

            itor.Reset();
            while (itor.MoveNext())
            {
                // The name test ignores case, and the first binding whose categories include
                // categoryId is returned.
                if (itor.Key.Name.ToUpper() != "RequirementId".ToUpper())
                {
                    continue;
                }
                if (itor.Current is ElementBinding binding)
                {
                    if (binding.Categories == null)
                    {
                        continue;
                    }
                    foreach (Category cat in binding.Categories)
                    {
                        if (cat.Id.AsLong() == categoryId)
                        {
                            // Location is "Type" for a type binding and "Instance" for any other
                            // element binding.
                            var retVal = new RevitParameterToMap()
                            {
                                Source = cat.Name,
                                Parameter = itor.Key.Name,
                                Location = binding is TypeBinding ? "Type" : "Instance"
                            };

                            var spec = itor.Key.GetDataType();
                            // Type stays unset when the parameter's spec has no type id.
                            if (!string.IsNullOrEmpty(spec.TypeId))
                                retVal.Type = LabelUtils.GetLabelForSpec(spec);
                            return retVal;
                        }
                    }
                }
            }

            // Null means no "RequirementId" parameter is bound to that category.
            return null;
        }

        public List<RevitParameterToMap> GetRevitParameters(UIDocument uiDoc, long? categoryId = null)
        {
            var doc = uiDoc.Document;

            var maps = new List<RevitParameterToMap>();
            var itor = doc.ParameterBindings.ForwardIterator();

            itor.Reset();
            while (itor.MoveNext())
            {
                if (itor.Current is ElementBinding binding)
                {
                    if (binding.Categories == null)
                    {
                        continue;
                    }
                    foreach (Category cat in binding.Categories)
                    {
                        // With no categoryId, every bound category is considered, and then
                        // filtered to the four below.
                        if (categoryId.HasValue)
                        {
                            if (cat.Id.AsLong() != categoryId.Value)
                            {
                                continue;
                            }
                        }
                        if (cat.Id.IsCategory(BuiltInCategory.OST_GenericModel) ||
                            cat.Id.IsCategory(BuiltInCategory.OST_Mass) ||
                            cat.Id.IsCategory(BuiltInCategory.OST_Areas) ||
                            cat.Id.IsCategory(BuiltInCategory.OST_Rooms))
                        {
                            // The first binding seen for a category and name wins; later ones
                            // differing only in case are ignored.
                            if (maps.FirstOrDefault(m => m.Source == cat.Name && m.Parameter.ToUpper() == itor.Key.Name.ToUpper()) == null)
                            {
                                var retVal = new RevitParameterToMap()
                                {
                                    Source = cat.Name,
                                    Parameter = itor.Key.Name,
                                    Location = binding is TypeBinding ? "Type" : "Instance"
                                };
                                var spec = itor.Key.GetDataType();
                                if (!string.IsNullOrEmpty(spec.TypeId))
                                {
                                    retVal.Type = LabelUtils.GetLabelForSpec(spec);
                                }
                                maps.Add(retVal);
                            }
                        }
                    }
                }
            }


            // Masses and generic models are always added to from a sample element when their
            // category is requested.
            if (!categoryId.HasValue || categoryId.Value == (long)BuiltInCategory.OST_Mass)
                addToParamMapsByElement(uiDoc, BuiltInCategory.OST_Mass, maps);

            if (!categoryId.HasValue || categoryId.Value == (long)BuiltInCategory.OST_GenericModel)
                addToParamMapsByElement(uiDoc, BuiltInCategory.OST_GenericModel, maps);
                
            //for rooms, areas, the instance parameters aren't listed for some reason, so just always add them
            //add standard isntance parameters of area

            // Rooms
            if (!categoryId.HasValue || categoryId.Value == (long)BuiltInCategory.OST_Rooms)
            {
                // With no room in the model there is no sample element, so four standard room
                // parameters are listed instead. Area is marked read-only, which later keeps it
                // out of TargetArea recommendations and lets it qualify for ActualArea.
                if (!doesElementInstanceExist(uiDoc.Document, BuiltInCategory.OST_Rooms))
                {
                    maps.Add(new RevitParameterToMap()
                    {
                        Source = "Rooms",
                        Parameter = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_NUMBER),
                        Location = "Instance"
                    });
                    maps.Add(new RevitParameterToMap()
                    {
                        Source = "Rooms",
                        Parameter = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_NAME),
                        Location = "Instance"
                    });
                    maps.Add(new RevitParameterToMap()
                    {
                        Source = "Rooms",
                        Parameter = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_DEPARTMENT),
                        Location = "Instance"
                    });
                    maps.Add(new RevitParameterToMap()
                    {
                        Source = "Rooms",
                        Parameter = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_AREA),
                        Location = "Instance",
                        ReadOnly = true
                    });
                }
                else
                {
                    addToParamMapsByElement(uiDoc, BuiltInCategory.OST_Rooms, maps);
                }
            }

            // Area Instances
            if (!categoryId.HasValue || categoryId.Value == (long)BuiltInCategory.OST_Areas)
            {
                if (!doesElementInstanceExist(uiDoc.Document, BuiltInCategory.OST_Areas))
                {
                    // Areas use the same room parameter labels for their fixed defaults, with Area
                    // again marked read-only.
                    maps.Add(new RevitParameterToMap()
                    {
                        Source = "Areas",
                        Parameter = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_NUMBER),
                        Location = "Instance"
                    });
                    maps.Add(new RevitParameterToMap()
                    {
                        Source = "Areas",
                        Parameter = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_NAME),
                        Location = "Instance"
                    });
                    maps.Add(new RevitParameterToMap()
                    {
                        Source = "Areas",
                        Parameter = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_DEPARTMENT),
                        Location = "Instance"
                    });
                    maps.Add(new RevitParameterToMap()
                    {
                        Source = "Areas",
                        Parameter = LabelUtils.GetLabelFor(BuiltInParameter.ROOM_AREA),
                        Location = "Instance",
                        ReadOnly = true
                    });
                }
                else
                {
                    addToParamMapsByElement(uiDoc, BuiltInCategory.OST_Areas, maps);
                }
            }

            // The list holds binding entries first, then sample-element entries, then any fixed
            // defaults.
            return maps;
        }

        /// <summary>
        /// Returns an empty list when catName is empty. Any exception is logged and the
        /// recommendations gathered so far are returned.
        /// </summary>
        public List<ParameterMapping> GetRevitParameterRecommendations(IList<ParameterMapping> existing, IList<string> clarityFields, UIDocument uiDoc, long categoryId, string catName)
        {
            var doc = uiDoc.Document;

            var recommended = new List<ParameterMapping>();
            if (string.IsNullOrEmpty(catName))
                return recommended;

            try
            {
                // Only parameters of the requested category are considered.
                var revitParams = GetRevitParameters(uiDoc, categoryId);
                foreach (var clarityParam in clarityFields)
                {
                    //recommend a mapping for TargetArea
                    if (clarityParam == "TargetArea")
                    {
                        // Matches names containing AREA but neither FUNCTION nor ACTUAL; for
                        // example "Target Area" qualifies while "Actual Area" and "Area Function"
                        // do not. Read-only matches are then skipped, since values flow from
                        // Clarity into Revit.
                        var areaParams = revitParams.Where(p => p.Parameter.ToUpper().Contains("AREA") && !p.Parameter.ToUpper().Contains("FUNCTION") && !p.Parameter.ToUpper().Contains("ACTUAL"));
                        foreach (var areaParam in areaParams)
                        {
                            if (areaParam.ReadOnly != null && areaParam.ReadOnly.Value)
                                continue;
                            if (!doesMappingAlreadyExist(existing, categoryId, clarityParam, areaParam.Parameter))
                            {
                                recommended.Add(new ParameterMapping
                                {
                                    CategoryId = categoryId,
                                    CategoryName = catName,
                                    ClarityParam = clarityParam,
                                    Direction = ParameterMapping.MappingDirectionEnum.ClarityToRevit,
                                    RevitParam = areaParam.Parameter,
                                });
                            }
                        }
                    }

                    //recommend a mapping for TargetAreaSide
                    if (clarityParam == "TargetAreaSide")
                    {
                        // Any name containing LENGTH or WIDTH is offered for the side dimension,
                        // again skipping read-only ones.
                        var areaParams = revitParams.Where(p =>
                            p.Parameter.ToUpper().Contains("LENGTH") ||
                            p.Parameter.ToUpper().Contains("WIDTH"));
                        foreach (var areaParam in areaParams)
                        {
                            if (areaParam.ReadOnly != null && areaParam.ReadOnly.Value)
                                continue;
                            if (!doesMappingAlreadyExist(existing, categoryId, clarityParam, areaParam.Parameter))
                            {
                                recommended.Add(new ParameterMapping
                                {
                                    CategoryId = categoryId,
                                    CategoryName = catName,
                                    ClarityParam = clarityParam,
                                    Direction = ParameterMapping.MappingDirectionEnum.ClarityToRevit,
                                    RevitParam = areaParam.Parameter,
                                });
                            }
                        }
                    }

                    //recommend room/area instance params
                    if (categoryId == (long)BuiltInCategory.OST_Rooms ||
                        categoryId == (long)BuiltInCategory.OST_Areas)
                    {
                        if (clarityParam == "RoomType.Name")
                        {
                            // An exact, case-sensitive match on "Name" picks the room or area name
                            // parameter.
                            var foundParam = revitParams.FirstOrDefault(r => r.Parameter == "Name");
                            if (foundParam != null && !doesMappingAlreadyExist(existing, categoryId, clarityParam, foundParam.Parameter))
                            {
                                recommended.Add(new ParameterMapping
                                {
                                    CategoryId = categoryId,
                                    CategoryName = catName,
                                    ClarityParam = clarityParam,
                                    Direction = ParameterMapping.MappingDirectionEnum.ClarityToRevit,
                                    RevitParam = foundParam.Parameter
                                });
                            }
                        }
                        if (clarityParam == "Department" ||
                            clarityParam == "Department.Name")
                        {
                            // Both "Department" and "Department.Name" map to a parameter named
                            // exactly "Department".
                            var foundParam = revitParams.FirstOrDefault(r => r.Parameter == "Department");
                            if (foundParam != null && !doesMappingAlreadyExist(existing, categoryId, clarityParam, foundParam.Parameter))
                            {
                                recommended.Add(new ParameterMapping
                                {
                                    CategoryId = categoryId,
                                    CategoryName = catName,
                                    ClarityParam = clarityParam,
                                    Direction = ParameterMapping.MappingDirectionEnum.ClarityToRevit,
                                    RevitParam = foundParam.Parameter
                                });
                            }
                        }
                    }

                    //look for specific parameters
                    if (clarityParam.Contains("."))
                    {
                        // For a dotted field the last segment is matched against parameter names
                        // ignoring case; "Department.Number" gives "Number" and matches a
                        // parameter called "number".
                        var parts = clarityParam.Split('.');
                        var lastPart = parts.Last();
                        // This continue moves straight to the next field, so a field ending in
                        // ".Name" gets only the specific recommendations made above.
                        if (lastPart.ToUpper() == "NAME") //Too ambiguous, don't recommend
                            continue;

                        var specificRevitParams = revitParams.Where(p => p.Parameter.ToUpper() == lastPart.ToUpper());
                        foreach (var specificParam in specificRevitParams)
                        {
                            if (!doesMappingAlreadyExist(existing, categoryId, clarityParam, specificParam.Parameter))
                            {
                                recommended.Add(new ParameterMapping
                                {
                                    CategoryId = categoryId,
                                    CategoryName = catName,
                                    ClarityParam = clarityParam,
                                    Direction = ParameterMapping.MappingDirectionEnum.ClarityToRevit,
                                    RevitParam = specificParam.Parameter
                                });
                            }
                        }
                    }

                    //recommend mapping to read actual vs area parameters
                    if (clarityParam.ToUpper() == "ACTUALAREA")
                    {
                        // Qualifying parameters are read-only ones whose name contains AREA, or
                        // any whose name contains both ACTUAL and AREA. The fixed read-only "Area"
                        // default qualifies, and the direction is Revit to Clarity because the
                        // value is read from the model.
                        var actualParams = revitParams.Where(p => (p.Parameter.ToUpper().Contains("AREA") && 
                            p.ReadOnly.HasValue && p.ReadOnly.Value) || 
                        (p.Parameter.ToUpper().Contains("ACTUAL") && p.Parameter.ToUpper().Contains("AREA")));
                        foreach(var actualParam in actualParams)
                        {
                            if (!doesMappingAlreadyExist(existing, categoryId, clarityParam, actualParam.Parameter))
                            {
                                recommended.Add(new ParameterMapping
                                {
                                    CategoryId = categoryId,
                                    CategoryName = catName,
                                    ClarityParam = clarityParam,
                                    Direction = ParameterMapping.MappingDirectionEnum.RevitToClarity,
                                    RevitParam = actualParam.Parameter
                                });
                            }
                        }
                    }
                }
                
            }catch(Exception ex)
            {
                ExternalApp.Log("ERROR IN Mapping Recommendation Routine", ex);
            }

            return recommended;
        }

        /// <summary>
        /// The category id must match exactly, while the Clarity and Revit names are compared
        /// ignoring case; a null list counts as having no mappings.
        /// </summary>
        private bool doesMappingAlreadyExist(IList<ParameterMapping> existing, long categoryId, string clarityField, string revitField)
        {
            if (existing == null)
                return false;

            return existing.FirstOrDefault(m => m.CategoryId == categoryId &&
                m.ClarityParam.ToUpper() == clarityField.ToUpper() &&
                m.RevitParam.ToUpper() == revitField.ToUpper()) != null;
        }

        private bool doesElementInstanceExist(Document doc, BuiltInCategory cat)
        {
            var collector = new FilteredElementCollector(doc);
            // Only instances are counted, so a model with room or area types but no placed
            // instances still counts as empty.
            collector.OfCategory(cat).WhereElementIsNotElementType();
            return collector.FirstElement() != null;
        }

        /// <summary>
        /// The sample is the first selected element of the category, else the first instance in the
        /// document; nothing is added when neither exists.
        /// </summary>
        private void addToParamMapsByElement(UIDocument uiDoc, BuiltInCategory cat, List<RevitParameterToMap> maps)
        {
            Element element = null;
            var doc = uiDoc.Document;
            //Check to see if a sample element was selected
            var selectedId = uiDoc.Selection.GetElementIds();
            foreach (var id in selectedId)
            {
                var e = uiDoc.Document.GetElement(id);
                if (e != null && e.Category != null)
                {
                    if (e.Category.Id.IsBuiltInCategory(cat))
                    {
                        ExternalApp.Log($"NOTE: using {e.Name} as {e.Category.Name} sample element.");
                        element = e;
                        break;
                    }
                }
            }
            if (element == null)
            {
                //Load an instance of that category type
                var collector = new FilteredElementCollector(doc);
                collector.OfCategory(cat).WhereElementIsNotElementType();

                element = collector.FirstElement();
            }
            if (element != null)
            {
                // Instance parameters come first and are marked "Instance", with the element's own
                // read-only flag.
                foreach (Parameter parm in element.GetOrderedParameters())
                {
                    if (maps.FirstOrDefault(m => m.Source == element.Category.Name && m.Parameter.ToUpper() == parm.Definition.Name.ToUpper()) == null)
                    {
                        var retVal = new RevitParameterToMap()
                        {
                            Source = element.Category.Name,
                            Parameter = parm.Definition.Name,
                            Location = "Instance",
                            ReadOnly = parm.IsReadOnly
                        };
                        var spec = parm.Definition.GetDataType();
                        if (!string.IsNullOrEmpty(spec.TypeId))
                        {
                            retVal.Type = LabelUtils.GetLabelForSpec(spec);
                        }
                        maps.Add(retVal);
                    }
                }

                //then load the parameters of this sample element's Type
                var typeId = element.GetTypeId();
                if (typeId != ElementId.InvalidElementId)
                {
                    var type = doc.GetElement(typeId);
                    if (type != null)
                    {
                        //load all parameters of type for this category
                        foreach (Parameter parm in type.GetOrderedParameters())
                        {
                            if (maps.FirstOrDefault(m => m.Source == element.Category.Name && m.Parameter.ToUpper() == parm.Definition.Name.ToUpper()) == null)
                            {
                                var retVal = new RevitParameterToMap()
                                {
                                    Source = element.Category.Name,
                                    Parameter = parm.Definition.Name,
                                    Location = "Type",
                                    ReadOnly = parm.IsReadOnly
                                };
                                var spec = parm.Definition.GetDataType();
                                if (!string.IsNullOrEmpty(spec.TypeId))
                                {
                                    retVal.Type = LabelUtils.GetLabelForSpec(spec);
                                }
                                maps.Add(retVal);
                            }
                        }
                    }
                    // A "[Family Type]" entry with no Location or Type is appended whenever the
                    // element has a valid type id, even if the type element itself cannot be
                    // loaded.
                    maps.Add(new RevitParameterToMap()
                    {
                        Source = element.Category.Name,
                        Parameter = "[Family Type]"
                    });
                }
            }
        }
        #endregion
    }
}
