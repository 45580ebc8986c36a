using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using ClarityClient.Utilities;
using ClarityClient.Objects.Space;
using ClarityAPI;
using ClarityAPI.Services;
using ClarityAPI.Space;
using ClarityClient.Helpers;
using Autodesk.Revit.DB.Events;
using ClarityClient.UI.Space;
using System.Data;
using System.Globalization;
using ClarityClient.ViewModels;
using System.Diagnostics;
using System.Reflection;
using Autodesk.Revit.DB.Structure;
using Refit;
using Level = Autodesk.Revit.DB.Level;

namespace ClarityClient.Controllers.Space
{
    /// <summary>
    /// Instances come only from CreateAsync, because the constructor is private, and until its
    /// initialisation finishes _api and _program are null. One instance serves one document title
    /// through the static cache. Most methods read the shared _program and _settings rather than
    /// taking them as arguments, so a rescan made by one method changes what the next one sees.
    /// </summary>
    class SpaceController
    {
        /// <summary>
        /// Static map from Document.Title to controller, shared by every open document. The title
        /// is the only key, so two open documents with the same title resolve to whichever
        /// controller was registered first. ClearCache removes the entry when a document closes.
        /// </summary>
        private static Dictionary<string, SpaceController> _CachedControllers = new Dictionary<string, SpaceController>();
        /// <summary>
        /// Shared across all documents. It is set once the static DocumentChanged handler is
        /// attached to the application, so that a later RegisterController or
        /// EnableLiveUpdates(true) call does not attach the handler a second time.
        /// </summary>
        private static bool _InitializedEvents = false; 
        /// <summary>
        /// Name of the integer instance parameter that links a Revit element to a requirement's
        /// ReqId. Every scan, assignment and room creation reads or writes the element's link
        /// through this name.
        /// </summary>
        public const string REQ_ID_PARAM = "RequirementId";

        /// <summary>
        /// Program data loaded from the server by initializeAsync and refilled in place by
        /// RefreshProgramFromAPI. Requirements, room types, levels, custom parameters and the
        /// actuals built by scans all live in this one object.
        /// </summary>
        private ActualProgram _program;
        private SpaceSettings _settings;
        private string _host;
        private bool _useSSL;
        private ClarityAuthProvider _auth;
        /// <summary>
        /// Client for the space API, created from _host, _useSSL and _auth in initializeAsync and
        /// created again in RefreshProgramFromAPI.
        /// </summary>
        private IClaritySpaceAPI _api;
        /// <summary>
        /// Holds the filter built by RegisterForEvents: non-type elements in the room, area,
        /// generic model and mass categories.
        /// </summary>
        private ElementLogicalFilter _onChangeFilter;

        /// <summary>
        /// When true, getRooms keeps only rooms whose phase equals the active view's phase, and
        /// getElements drops elements that are demolished, temporary or past in that phase.
        /// </summary>
        public bool CurrentPhaseOnly { get { return _settings.CurrentPhaseOnly; } }
        /// <summary>
        /// When true, scans skip elements that belong to a non-primary design option; elements that
        /// are in no design option are kept.
        /// </summary>
        public bool ActiveDesignOptionsOnly { get { return _settings.PrimaryDesignOptionsOnly; } }
        /// <summary>
        /// Replacing the settings object here affects every later scan, level lookup and mapping;
        /// this setter saves nothing to the model.
        /// </summary>
        public SpaceSettings Settings { get { return _settings; } set { _settings = value; } }
        public ActualProgram Program  { get { return _program; } }
        public string ProjectId {  get { return _settings.ProjectExternalId; } }
        /// <summary>
        /// Just return all the Requirement Ids for use in checking for id conflicts.
        /// </summary>
        /// <returns></returns>
        internal List<int> GetRequirementIds()
        {
            // ReqId of every requirement in the loaded program, in program order, with duplicates
            // kept.
            return Program.ActualRequirements.Select(req => req.Requirement.ReqId).ToList();
        }

        /// <summary>
        /// Query the server for a list of FFE items required within specific room types in a project.
        /// </summary>
        /// <param name="roomTypeId"></param>
        /// <returns></returns>
        internal List<FFERoomTypeItem> GetFFEItemsForRoom(string roomTypeId)
        {
            // Blocks the calling thread until the HTTP call completes. RescanFFEActuals calls this
            // once for each distinct room type it meets.
            var task = _api.GetRoomFFEItems(_settings.ProjectExternalId, roomTypeId);
            task.Wait();

            // A non-success status becomes an ApplicationException that names the host and the
            // status code, so callers never get a partial list. The items come back as the server
            // sent them; the caller filters them down to modeled items.
            if (!task.Result.IsSuccessStatusCode)
                throw new ApplicationException("Communication issue with " + _host + ": " + task.Result.StatusCode.ToString());

            return task.Result.Content;
        }

       

        /// <summary>
        /// Only stores the connection details and settings. The API client and the program are
        /// created later by initializeAsync, which CreateAsync runs before it hands the instance
        /// out.
        /// </summary>
        private SpaceController(string host, bool useSSL, ClarityAuthProvider auth, SpaceSettings settings)
        {
            _settings = settings;
            _host = host;
            _useSSL = useSSL;
            _auth = auth;
           
            
        }
        /// <summary>
        /// The one way to obtain a controller: it builds the instance, then awaits initializeAsync,
        /// so the returned controller already holds an API client and a loaded program. The result
        /// is not cached; RegisterController does that separately.
        /// </summary>
        public static async Task<SpaceController> CreateAsync(string host, bool useSSL, ClarityAuthProvider auth, SpaceSettings settings)
        {
            var controller = new SpaceController(host, useSSL, auth, settings);
            var result = await controller.initializeAsync();
            return result;
        }
        /// <summary>
        /// Looks up the controller for a document by its title. It returns null when none was
        /// registered, and the static DocumentChanged dispatcher relies on that null to ignore
        /// documents that are not connected.
        /// </summary>
        public static SpaceController GetFromCache(Document doc)
        {
            string title = doc.Title;

            if (_CachedControllers.ContainsKey(title))
                return _CachedControllers[title];

            return null;
        }
        /// <summary>
        /// Caches the controller under the document title only if the title is new. A later call
        /// for the same title keeps the first controller and skips RegisterForEvents for the second
        /// one. The application-level DocumentChanged and DocumentClosing handlers are attached
        /// whenever this runs while the shared _InitializedEvents flag is false.
        /// </summary>
        public static void RegisterController(Document doc, SpaceController c)
        {
            string title = doc.Title;

            if (!_CachedControllers.ContainsKey(title))
            {
                _CachedControllers[title] = c;
                c.RegisterForEvents(doc);
            }            

            // The handlers are static and dispatch by document, so one subscription serves every
            // document; the flag stops the next registration from adding duplicate handlers.
            if (!_InitializedEvents)
            {
                doc.Application.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(Application_DocumentChanged);
                doc.Application.DocumentClosing += Application_DocumentClosing;
                _InitializedEvents = true;
            }
        }
        /// <summary>
        /// Sends a ProgramUpdate built by CompareModelToWeb to the server in a fixed order:
        /// departments, room types, functional areas, area updates, levels, new requirements, and
        /// last the requirement ids written into the model. The order matters because new
        /// requirements find their department, room type, functional area and level ids by name in
        /// lists that include entries created earlier in this call. Success and ErrorMessage are
        /// set on each update item so the caller can report results item by item.
        /// </summary>
        internal async Task ProcessProgramUpdate(ProgramUpdate updateData, Document document)
        {
            ExternalApp.Log($"Updating program from model...");

            // Working copies of the program lists. Items created on the server are appended here,
            // not to _program, so the name lookups later in this call can find them.
            var allDepartments = new List<Department>(_program.Departments);
            await ProcessDepartmentsUpdate(updateData, allDepartments);

           
            var allRoomTypes = new List<RoomType>(_program.RoomTypes);

            // Each new room type is sent with only its name and its area as a decimal. A failure
            // records the server's error message on the item, and the loop carries on with the
            // next room type.
            foreach (var roomType in updateData.RoomTypes)
            {
                ExternalApp.Log($"Adding Room Type {roomType}");
                var result = await _api.AddRoomType(_settings.ProjectExternalId, new RoomType()
                {
                    Name = roomType.Name,
                    Area = (decimal)roomType.Area
                });

                if (result.IsSuccessStatusCode)
                {
                    roomType.Success = true;
                    
                    allRoomTypes.Add(result.Content);
                   
                    continue;
                }

                roomType.ErrorMessage = result.Error?.Message;
                ExternalApp.Log($"Error when adding Room Type: {result.StatusCode} {result.Error}");
            }

            // Follows the same pattern as room types: created functional areas are appended so
            // that requirement additions below can resolve FunctionalAreaId by name.
            var allFunctionalAreas = new List<FunctionalArea>(_program.FunctionalAreas);

            foreach (var functionalArea in updateData.FunctionalAreas)
            {
                ExternalApp.Log($"Adding Functional Area {functionalArea}");
                var result = await _api.AddFunctionalArea(_settings.ProjectExternalId, new FunctionalArea()
                {
                    Name = functionalArea.Name
                });

                if (result.IsSuccessStatusCode)
                {
                    functionalArea.Success = true;
                    allFunctionalAreas.Add(result.Content);
                    
                    continue;
                }

                functionalArea.ErrorMessage = result.Error?.Message;
                ExternalApp.Log($"Error when adding Functional Area: {result.StatusCode} {result.Error}");
            }

            ExternalApp.Log("Updating requirements");

            // Update program requirements ActualArea parameter. This parameter is mapped to the area of the element so save the updated area on the website. 
            foreach (var addition in updateData.ProgramAreaUpdates)
            {
                // Carries over every id of the existing requirement and replaces only Area and the
                // update stamp; UpdatedDate is local time. A failed update is only logged, and the
                // item's Success flag is not set.
                var programRequirement = new UpdateRoomRequirement()
                {
                    ExternalId = addition.ExternalId,
                    UpdatedDate = DateTime.Now,
                    UpdatedBy = addition.UpdatedBy,
                    NoRooms = addition.NoRooms,
                    Area = addition.Area,
                    RoomTypeId = addition.RoomTypeId,
                    ScenarioId = addition.ScenarioId,
                    LevelId = addition.LevelId,
                    FunctionalAreaId = addition.FunctionalAreaId,
                    DepartmentId = addition.DepartmentId,
                };

                var result = await _api.UpdateRoomRequirement(_settings.ProjectExternalId, programRequirement);

                if (result.IsSuccessStatusCode)
                {
                    ExternalApp.Log("Updated Room Type Id: " + result.Content.RoomTypeId);
                    addition.Success = true;
                    continue;
                }

                ExternalApp.Log($"Error when updating Requirement: {result.StatusCode} {result.Error}");
            }

            var allLevels = new List<ClarityAPI.Space.Level>(_program.Levels);

            // Levels are sent only when the update asks for them. Each level created on the server
            // also gets a LevelMapping from its Revit level name and unique id to the new program
            // level id.
            if (updateData.IncludeLevel)
            {
                var newMappings = false;

                foreach (var level in updateData.Levels)
                {
                    ExternalApp.Log($"Adding level {level}");

                    var result = await _api.AddLevel(_settings.ProjectExternalId, new ClarityAPI.Space.Level()
                    {
                        Name = level.RevitLevel,
                        TotalArea = (decimal)level.Area,
                        RevitLevel = level.RevitLevel
                    });
                    
                    if (result.IsSuccessStatusCode)
                    {
                        level.Success = true;
                        allLevels.Add(result.Content);
                        
                        // FindMatchingLevel uses this mapping to resolve the new program level
                        // back to the Revit level, first by unique id and then by name.
                        _settings.LevelMappings.Add(new LevelMapping() { LevelName = level.RevitLevel, ProgramLevelId = result.Content.ExternalId, ProgramLevelName = level.RevitLevel, LevelUniqueId = level.RevitLevelUniqueId });
                        newMappings = true;
                    }
                    else
                    {
                        level.ErrorMessage = result.Error?.Message;
                        ExternalApp.Log($"Error when adding Level: {result.StatusCode} {result.Error}");
                    }
                }
                
                // Settings are written into the model only when at least one level mapping was
                // added, so a run with no new levels leaves the stored settings as they were.
                if (newMappings)
                {
                    var controller = new SpaceSettingsController();
                    controller.SaveSettingsToModel(document, _settings);
                }
            }

            
            // This is the same list object as updateData.ProgramAssignments. The assignments added
            // below for new requirements are therefore visible to the caller and are marked
            // Success along with the rest.
            var assignments = updateData.ProgramAssignments;
                
            ExternalApp.Log("Adding requirements");
            
            foreach (var addition in updateData.ProgramAdditions)
            {
                // Ids are resolved by exact, case-sensitive name match against the lists built
                // above. A name with no match leaves that id null, and the requirement is still
                // sent. For example, an addition with RoomType "Office" finds a room type created
                // earlier in this call only if that type's name is exactly "Office".
                var programRequirement = new ProgramRequirement()
                {
                    NoRooms = addition.NumberOfRooms,
                    Area = (decimal)addition.Area,
                    FunctionalAreaId = allFunctionalAreas.FirstOrDefault(fa => fa.Name == addition.FunctionalArea)?.ExternalId,
                    RoomTypeId = allRoomTypes.FirstOrDefault(rt => rt.Name == addition.RoomType)?.RoomTypeId,
                    DepartmentId = allDepartments.FirstOrDefault(d => d.Name == addition.Department)?.ExternalId,
                    CustomParameters = GetCustomParameterValues(addition.CustomParameters)
                };

                // LevelId is filled only when levels were included. A program level is matched by
                // its Name, which for levels created above is the Revit level name.
                if (updateData.IncludeLevel)
                {
                    programRequirement.LevelId = allLevels.FirstOrDefault(d => d.Name == addition.Level)?.ExternalId;
                }

                var result = await _api.AddRoomRequirement(_settings.ProjectExternalId, programRequirement);

                if (result.IsSuccessStatusCode)
                {
                    addition.Success = true;
                    ExternalApp.Log($"Added new Requirement with Id: {result.Content.ReqId}");

                    // Every element grouped into this addition gets an assignment to the new
                    // ReqId, so all of them are written into the model together below.
                    foreach (var elementId in addition.ElementIds)
                    {
                        assignments.Add(new ProgramAssignment()
                        {
                            ElementId = elementId,
                            RequirementId = result.Content.ReqId
                        });
                    }
                    continue;
                }

                addition.ErrorMessage = result.Error?.Message;
                ExternalApp.Log($"Error when adding Requirement: {result.StatusCode} {result.Error}");
            }
            
            // With nothing to write into the model, no transaction is opened.
            if (assignments.Count() == 0)
            {
                return;
            }

            ExternalApp.Log("Assigning requirement Ids");

            // Assign newly created requirements in Revit Rooms.
            var transaction = new Transaction(document, "Update Program From Model");
            // One transaction covers all assignments. If any element lacks a usable RequirementId
            // parameter, the whole batch is rolled back and no assignment is marked successful.
            transaction.Start();

            try
            {
                foreach (var assignment in assignments)
                {
                    var elementId = new ElementId(assignment.ElementId);
                    var element = document.GetElement(elementId);

                    var parameter = GetRequirementIdParam(element);

                    if (parameter == null)
                        throw new ApplicationException("The required parameter RequirementId does not exist on ROOMS?");

                    parameter.Set(assignment.RequirementId);
                }

                transaction.Commit();

                // Success is set only after Commit returns, so a rolled-back batch leaves every
                // assignment unmarked.
                assignments.ForEach(assignment => assignment.Success = true);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. The server records created above stay
                // in place even though the model was not updated.
                transaction.RollBack();
                ExternalApp.Log($"Error when assigning requirement ids: ", ex);
            }

        }

        /// <summary>
        /// Starts the department tree at the top level, with no parent id.
        /// </summary>
        private async Task ProcessDepartmentsUpdate(ProgramUpdate updateData, List<Department> allDepartments)
        {
            await CreateDepartments(allDepartments, updateData.Departments);

        }

        /// <summary>
        /// Creates departments depth-first. Each department is sent with its parent's server
        /// ExternalId, and only after it succeeds are its SubDepartments created under the returned
        /// id. When a parent fails, none of its sub-departments are sent.
        /// </summary>
        private async Task CreateDepartments(List<Department> allDepartments, List<ProgramDepartment> departmentsToAdd, string parentExternalId = null)
        {

            foreach (var department in departmentsToAdd)
            {
                ExternalApp.Log($"Adding Department {department}");
                var result = await _api.AddDepartment(_settings.ProjectExternalId, new DepartmentRequest()
                {
                    Name = department.Name,
                    DepartmentNumber = department.DepartmentNumber,
                    ParentExeternalId = parentExternalId
                });

                if (result.IsSuccessStatusCode)
                {
                    department.Success = true;
                    allDepartments.Add(result.Content);

                    await CreateDepartments(allDepartments, department.SubDepartments, result.Content.ExternalId);

                    continue;
                }

                department.ErrorMessage = result.Error?.Message;
                ExternalApp.Log($"Error when adding department: {result.StatusCode} {result.Error}");
            }
        }

        /// <summary>
        /// Turns a name-to-value map read from the model into server custom parameter values. Only
        /// the part after the last dot of each key is compared, ignoring case, with the program's
        /// parameter names, so "RoomRequirement.Finish" and "finish" both match a parameter named
        /// "Finish". Keys with no matching parameter are dropped.
        /// </summary>
        public List<CustomParameterValue> GetCustomParameterValues(Dictionary<string, string> paramValues)
        {
            var customParamValues = new List<CustomParameterValue>();

            foreach (var customParam in paramValues)
            {
                var paramFromProgram = _program.CustomParameters.FirstOrDefault(p => p.Name.ToLower() == customParam.Key.Split('.').Last().ToLower());

                if (paramFromProgram != null)
                {
                    customParamValues.Add(new CustomParameterValue()
                    {
                        ExternalId = paramFromProgram.ExternalId,
                        Value = customParam.Value
                    });
                }
            }
            return customParamValues;
        }

        /// <summary>
        /// Attaches or detaches only the static DocumentChanged handler and flips the shared flag,
        /// which affects every cached controller at once. The DocumentClosing handler is left as it
        /// is.
        /// </summary>
        public static void EnableLiveUpdates(Document doc, bool shouldUpdate)
        {
            if (shouldUpdate)
            {
                if (!_InitializedEvents)
                {
                    doc.Application.DocumentChanged += Application_DocumentChanged;
                    _InitializedEvents = true;
                }
            }
            else
            {
                if (_InitializedEvents)
                {
                    doc.Application.DocumentChanged -= Application_DocumentChanged;
                    _InitializedEvents = false;
                }
            }

        }

        /// <summary>
        /// Get all the elements of the requested CAD type
        /// </summary>
        /// <returns></returns>
        internal IList<Element> GetAllElements(UIDocument uiDoc, ActualRoom.CADTypeEnum cadType)
        {

            // Each CAD type maps to one collector, and every one of them honours the design option
            // and category setup filters. Any other enum value falls through to an empty list.
            switch (cadType)
            {
                case ActualRoom.CADTypeEnum.Room:
                    return getRooms(uiDoc, false);
                    
                case ActualRoom.CADTypeEnum.Mass:
                    return getElements(uiDoc, BuiltInCategory.OST_Mass, false);
                    
                case ActualRoom.CADTypeEnum.GenericModel:
                    return getElements(uiDoc, BuiltInCategory.OST_GenericModel, false);

                case ActualRoom.CADTypeEnum.Area:
                    return getAreas(uiDoc, false);
                    
            }

            return new List<Element>();
        }

        /// <summary>
        /// Configured folders are semi-colon delimited list of folders where FFE Families should be found. 
        /// This function returns a list of family file names. A dialog is shown in case something was wrong with the configured folders.
        /// </summary>
        /// <returns>List of .rfa file names</returns>
        public List<string> GetFamiliesInFolders(Document doc)
        {
            // Searches every configured folder, including subfolders, for .rfa files. Folders that
            // do not exist are skipped without a message. Folders that exist but throw while being
            // read are collected and reported together, in the journal and in one dialog, after
            // the scan.
            List<string> files = new List<string>();
            List<string> problems = new List<string>();

            foreach (var rawFolder in _settings.FFEFamilyFoldersList)
            {
                // Version substitution is defined with [VERSION]. Apply that substitution.
                string folder = rawFolder.ToUpper().Replace("[VERSION]", doc.Application.VersionNumber);

                // The whole path is upper-cased before the substitution, so the placeholder
                // matches in any letter case. For example "c:\fam\[Version]" becomes "C:\FAM\"
                // followed by the application's VersionNumber.
                if (Directory.Exists(folder))
                {
                    try
                    {
                        // Get all .rfa files in this directory, and include subdirectories.
                        files.AddRange(Directory.GetFiles(folder, "*.rfa", SearchOption.AllDirectories));
                    }
                    catch (Exception ex)
                    {
                        problems.Add($"{folder}: {ex.GetType().Name}: {ex.Message}");
                    }
                }
            }

            // The dialog appears only if some folder failed, and it lists one line per failure.
            if (problems.Count > 0)
            {
                foreach (var problem in problems)
                {
                    doc.Application.WriteJournalComment("PROBLEMS RETRIEVING FAMILY FILES: " + problem, false);
                }

                var readme = "The following family folders had issues: " + Environment.NewLine + string.Join(Environment.NewLine, problems);

                var td = new Autodesk.Revit.UI.TaskDialog($"Problems with Space Programming Configured Family Folders.");
                td.MainContent = readme;
                td.Show();
            }

            // Normalize to just file names only since that's what the drop down will contain. We can turn back into full path later.
            files = files.Select(file => Path.GetFileName(file).ToLower()).ToList();

            // Names are lower-cased and stripped of their folders, so the same family name found
            // in two folders appears twice. GetFamilyFullPath maps a chosen name back to a full
            // path.
            return files;
        }

        /// <summary>
        /// Gets full path of file either because it was given to us on valid path,
        /// or in the "Configured/Default Families" folder for the FFE Configuration
        /// </summary>
        /// <param name="familyFileName"></param>
        /// <returns></returns>
        public string GetFamilyFullPath(Document doc, string familyFileName)
        {
            // FFE Entries have a raw file. Re-map to full path first.
            if (File.Exists(familyFileName) && familyFileName.EndsWith(".rfa"))
            {
                return familyFileName; // that is the full path
            }

            // When the argument is not an existing path ending in ".rfa" (an extension check that
            // is case-sensitive), the configured folders are searched again. Read failures here
            // are only written to the journal.
            List<string> files = new List<string>();

            // Get the latest family files we can - this will have them from all the configured folders. We'll map the selected family back to the full file path.
            foreach (var rawFolder in _settings.FFEFamilyFoldersList)
            {
                // Version substitution is defined with [VERSION]. Apply that substitution.
                string folder = rawFolder.ToUpper().Replace("[VERSION]", doc.Application.VersionNumber);

                if (Directory.Exists(folder))
                {
                    try
                    {
                        // Get all .rfa files in this directory, and include subdirectories.
                        files.AddRange(Directory.GetFiles(folder, "*.rfa", SearchOption.AllDirectories));
                    }
                    catch (Exception ex)
                    {
                        doc.Application.WriteJournalComment("NOTE: Unable to read families from folder: " + folder + " Exception: " + ex.GetType().Name + ": " + ex.Message, false);
                    }
                }
            }

            // The first file whose name matches, ignoring case, wins, in the folder order from
            // settings. The result is null when no folder holds that name.
            string fullPath = files.FirstOrDefault(file => Path.GetFileName(file)?.ToLower() == familyFileName?.ToLower());

            return fullPath;
        }


        /// <summary>
        /// Creates one room for each entry, in list order. It opens no transaction itself, so the
        /// caller must have one open, as Revit requires for creating elements.
        /// </summary>
        internal void CreateRooms(List<ActualRoom> roomsToCreate, Document document)
        {
            foreach (var roomToCreate in roomsToCreate)
            {
                CreateRoomInPlace(document, roomToCreate);
            }
        }

        /// <summary>
        /// Builds a room for one matched element. It resolves the requirement by ExternalId, picks
        /// a level, places the room at the source element's X and Y, names it after the
        /// requirement's room type, stamps the ReqId, copies same-named parameters from the source,
        /// applies the parameter mappings as for a new element, and tags the room at the same
        /// point. It relies on the source element having a point location and on the requirement
        /// being in the loaded program.
        /// </summary>
        private void CreateRoomInPlace(Document document, ActualRoom actualRoom)
        {
            var elementId = new ElementId(actualRoom.ElementId);
            var sourceElement = document.GetElement(elementId);

            var actualRequirement = Program.ActualRequirements.FirstOrDefault(req => req.Requirement.ExternalId == actualRoom.RequirementId);

            // A mapped program level is preferred. Otherwise GetLevel falls back to the source
            // element's own level, or to the level found from its Z.
            Level level = FindMatchingLevel(document, actualRoom.Level);
            var location = sourceElement.Location as LocationPoint;

            if (level == null)
            {
                level = GetLevel(document, sourceElement, location.Point.Z);
            }

            // The room is placed by its plan point only. The calling paths below create walls or
            // room separation lines before this call.
            var targetRoom = document.Create.NewRoom(level, new UV(location.Point.X, location.Point.Y));
           
            var new_req_type = Program.RoomTypes.FirstOrDefault(type => type.RoomTypeId == actualRequirement.Requirement.RoomTypeId);

            if (new_req_type != null)
            {
                targetRoom.Name = new_req_type.Name;
            }

            // Unlike the mappings, this link is required: GetRequirementIdParam throws when the
            // parameter is missing or is not an integer.
            var targetParam = SpaceController.GetRequirementIdParam(targetRoom);

            if (targetParam == null)
                throw new ApplicationException("The required parameter RequirementId does not exist on ROOMS?");

            targetParam.Set(actualRequirement.Requirement.ReqId);

            // Parameters are copied before the mappings run, so a mapped value overwrites a copied
            // value with the same name.
            this.copyParameters(sourceElement, targetRoom);

            // justCreated is true here, so mappings marked OnlyOnCreate are applied as well.
            this.updateParameters(document.IsModifiable, actualRequirement, actualRoom, targetRoom, true);

            // The room tag is placed at the same XY point as the room.
            var tag = document.Create.NewRoomTag(new LinkElementId(targetRoom.Id), new UV(location.Point.X, location.Point.Y), null);
        }


        /// <summary>
        /// For each element, this finds its level and a plan view on that level, traces the bottom
        /// outline of its geometry, draws room separation lines along that outline in the view, and
        /// then creates the room inside. Elements with no usable view or outline are skipped with a
        /// journal warning, and the rest of the list is still processed.
        /// </summary>
        public void CreateRoomsAndSeparators(List<ActualRoom> roomsToCreate, Document document)
        {
            var origDoc = document;
            var origView = origDoc.ActiveView;

            foreach (var roomToCreate in roomsToCreate)
            {
                var sourceElement = document.GetElement(ElemIdUtils.FromLong(roomToCreate.ElementId));

                Level level = null;

                level = FindMatchingLevel(document, roomToCreate.Level);

                if (level == null)
                {
                    var loc = sourceElement.Location as LocationPoint;

                    if (loc != null)
                    {
                        var pt = loc.Point;
                        level = GetLevel(document, sourceElement, loc.Point.Z);
                    }
                }

                // A plan view is needed because both the geometry options and the separation lines
                // are tied to a view and its sketch plane.
                var view = GetViewForLevel(level, document);

                if (view == null)
                {
                    document.Application.WriteJournalComment("WARNING: Could not find a view plan for element: " + sourceElement.GetType().Name + ": " + sourceElement.Id?.ToString(), false);
                    continue;
                }

                // The curves come from the lowest horizontal edges of the element's solids, as
                // built by populateCurves.
                var curves = GetCurvesAroundElement(sourceElement, view);

                if (curves.Count == 0)
                {
                    document.Application.WriteJournalComment("WARNING: Could not find curves to go around element: " + sourceElement.GetType().Name + ": " + sourceElement.Id?.ToString(), false);
                    continue;
                }

                //Place a room separator
                var curveArray = new CurveArray();

                curves.ForEach(curve => curveArray.Append(curve));

                // Separation lines go into the chosen plan view on its sketch plane, and the room
                // is created after them.
                var separator = document.Create.NewRoomBoundaryLines(view.SketchPlane, curveArray, view);

                CreateRoomInPlace(origDoc, roomToCreate);
            }
        }

        /// <summary>
        /// Picks a plan view generated from the given level that has a sketch plane. It takes the
        /// active view if that view qualifies, else the first floor plan, else any such plan view,
        /// and returns null when there is none.
        /// </summary>
        private View GetViewForLevel(Level level, Document document)
        {
            var collector = new FilteredElementCollector(document);

            var viewPlans = collector.OfClass(typeof(ViewPlan)).Cast<ViewPlan>().Where(viewPlan =>
            {
                return viewPlan.GenLevel != null && viewPlan.GenLevel.Id == level.Id && viewPlan.SketchPlane != null;
            } );

            // Prefer an exact level match with the current active view
            var viewPlan = viewPlans.FirstOrDefault(v => v.Id == document.ActiveView.Id);

            if (viewPlan != null)
                return viewPlan;

            // Otherwise, prefer a floor plan view of the level
            var viewplanOfLevel = viewPlans.FirstOrDefault(v => v.ViewType == ViewType.FloorPlan);

            if (viewplanOfLevel != null)
                return viewplanOfLevel;
            else // If there's no floor plan view, then just pick any valid plan view.
                return viewPlans.FirstOrDefault();
        }

        /// <summary>
        /// First collects the bottom outline of every element, optionally offset by half the wall
        /// width. It then merges or drops overlapping segments from neighbouring elements across
        /// the whole set, creates one wall per remaining curve, and finally creates the rooms. Each
        /// wall takes its source element's Height parameter, or 15.0 in Revit's internal length
        /// units when there is none.
        /// </summary>
        public void CreateRoomsAndWalls(List<ActualRoom> roomsToCreate, WallType wallType, Document document, bool offsetCurves)
        {
            var tempWallCurves = new List<Curve>();
            var actualWalls = new List<ActualCurve>();

            foreach (var roomToCreate in roomsToCreate)
            {
                var sourceElement = document.GetElement(ElemIdUtils.FromLong(roomToCreate.ElementId));

                Level level = null;

                if (level == null)
                {
                    level = FindMatchingLevel(document, roomToCreate.Level);

                    if (level == null)
                    {
                        var loc = sourceElement.Location as LocationPoint;

                        if (loc != null)
                        {
                            var pt = loc.Point;
                            level = GetLevel(document, sourceElement, loc.Point.Z);
                        }
                    }
                }

                var curves = GetCurvesAroundElement(sourceElement, GetViewForLevel(level, document));

                if (curves.Count == 0)
                {
                    document.Application.WriteJournalComment("WARNING: Could not find curves to go around element: " + sourceElement.GetType().Name + ": " + sourceElement.Id?.ToString(), false);
                    continue;
                }

                // With offsetting on, the curves are offset by half the wall type's width before
                // walls are built on them; OffsetRooms sorts the loop first.
                if (offsetCurves)
                {
                    curves = OffsetRooms(curves, wallType.Width / 2, document.ActiveView);
                }

                tempWallCurves.AddRange(curves);

                Parameter heightParam = sourceElement.LookupParameter("Height");
                // Fallback height, in Revit internal length units, used when the element has no
                // Height parameter.
                double height = 15.0;
                if (heightParam != null)
                {
                    height = heightParam.AsDouble();
                }

                curves.ForEach(curve => actualWalls.Add(new ActualCurve(curve, height, level)));
            }

            // Half the wall width is the tolerance, so outline segments of touching elements that
            // coincide within that distance end up as one wall rather than two.
            RemoveIntersectingCurves(actualWalls, wallType.Width / 2);

            foreach (var actualWall in actualWalls)
            {
                // Walls are created with zero base offset, not flipped and not structural, on the
                // level found for their source element.
                Wall.Create(document, actualWall.GetCurve(), wallType.Id, actualWall.Level.Id, actualWall.Height, 0, false, false);
            }

            // Rooms come last, after every wall has been created.
            foreach (var roomToCreate in roomsToCreate)
            {
                CreateRoomInPlace(document, roomToCreate);
            }
        }

        /// <summary>
        /// Uses the element's own level when it has one. Otherwise it walks the levels from lowest
        /// to highest and returns the first whose elevation equals z within 0.0001 or lies above
        /// it. With levels at 0, 12 and 24, z = 5 gives the level at 12, z = 12.00005 gives 12, and
        /// z = 30 gives null.
        /// </summary>
        public static Level GetLevel(Document doc, Element e, double z)
        {
            var levels = GetSortedLevels(doc);
            Level level = null;

            var levelId = e.LevelId;

            if (null == levelId || ElementId.InvalidElementId == levelId)
            {              
                foreach (var lev in levels)
                {
                    var levelZ = lev.Elevation;

                    if (Math.Abs(z - levelZ) < 0.0001 || z <= lev.Elevation)
                    {
                        level = lev;
                        break;
                    }
                }
            }
            else
            {
                level = doc.GetElement(levelId) as Level;
            }

            return level;
        }
        /// <summary>
        /// Instances with a point location return their insertion point; all others fall back to
        /// the origin of their transform.
        /// </summary>
        public static XYZ GetElementLocation(FamilyInstance room1Door)
        {
            var loc = room1Door.Location as LocationPoint;

            if (loc == null)
            {
                return room1Door.GetTransform().Origin;
            }
            else
            {
                return loc.Point;
            }            
        }

        /// <summary>
        /// The result is lazy: the collector runs again on each enumeration, ordered by Elevation.
        /// </summary>
        public static IOrderedEnumerable<Level> GetSortedLevels(Document doc)
        {
            var levels = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(lev => lev.Elevation);

            return levels;
        }


        /// <summary>
        /// See:
        ///http://www.revitapi.com/category/element-types-and-instances/floors/
        ///https://forums.autodesk.com/t5/revit-api-forum/creating-wall-on-3-points-code-python/td-p/4927377
        ///https://thebuildingcoder.typepad.com/blog/2014/03/new-app-reading-room-separator-boundary.html
        /// https://thebuildingcoder.typepad.com/blog/2012/06/sync-site-location-location-between-files.html#9
        /// </summary>
        /// <param name="view"></param>
        /// <param name="loop"></param>
        private void CreateModelCurves(View view, CurveLoop loop)
        {
            // Obtain the document.
            var doc = view.Document; 
            
            // Get the plane for the view. 
            var sketchPlane = view.SketchPlane;

            // Obtain the geometrical normal to the sketch plane where the wall will be created. 
            var normal = sketchPlane.GetPlane().Normal;

            // Go through all wall lines. 
            foreach (var curve in loop)
            {
                var firstEndPoint = curve.GetEndPoint(1);
                var secondEndPoint = curve.GetEndPoint(0);

                // Make a vector which is the difference between the wall endpoints. 
                var dVec = firstEndPoint - secondEndPoint;
               
                // Determine the product of the wall vector and the sketch plane normal. 
                var vNormProd = normal.DotProduct(dVec);

                // Each curve of the loop is drawn reversed, as a model curve on the view's sketch
                // plane.
                doc.Create.NewModelCurve(curve.CreateReversed(), sketchPlane);
            }            
        }

        /// <summary>
        /// Sorts the curves into a connected chain, which CurveLoop.Create requires, and offsets
        /// the loop in the XY plane with +Z as the normal. SortCurves removes the chained curves
        /// from the caller's list.
        /// </summary>
        private List<Curve> OffsetRooms(List<Curve> roomCurves, double offset, View view)
        {
            roomCurves = SortCurves(roomCurves);

            var primaryCurveLoop = CurveLoop.Create(roomCurves);

            var offsetCurveLoop = CurveLoop.CreateViaOffset(primaryCurveLoop, offset, new XYZ(0, 0, 1));
                       
            var resultOfOffset = offsetCurveLoop.ToList();

            return resultOfOffset;
        }

        /// <summary>
        /// Compares only the first endpoint's Z with the sketch plane origin. Curves already at
        /// that height are passed through unchanged.
        /// </summary>
        private List<Curve> MoveCurvesToSketchPlane(List<Curve> roomCurves, View view)
        {
            var planeOrigin = view.SketchPlane.GetPlane().Origin;
            var newCurves = new List<Curve>();

            foreach (var curve in roomCurves)
            {
                // This is assuming the sketch plane will never rotate.
                if (planeOrigin.Z != curve.GetEndPoint(0).Z)
                {
                    newCurves.Add(curve.CreateOffset(planeOrigin.Z - curve.GetEndPoint(0).Z, new XYZ(1, 0, 0)));
                }
                else
                {
                    newCurves.Add(curve);
                }
            }
            
            return newCurves;
        }


        /// <summary>
        /// Starts the chain with the first curve and lets AddNextCurve follow the connections from
        /// it. Curves that never connect stay in roomCurves and are missing from the result. An
        /// empty list makes First throw.
        /// </summary>
        private List<Curve> SortCurves(List<Curve> roomCurves)
        {
            var sortedCurves = new List<Curve>();

            var firstCurve = roomCurves.First();
            sortedCurves.Add(roomCurves[0]);
            roomCurves.Remove(firstCurve);

            sortedCurves.AddRange(AddNextCurve(firstCurve, roomCurves));

            return sortedCurves;
        }

        /// <summary>
        /// Walks the loop recursively, matching the next curve's start or end to the previous end,
        /// rounded to 5 decimals in X and Y only. A reversed curve is added as a new object, and the
        /// original is removed from roomCurves.
        /// </summary>
        private List<Curve> AddNextCurve(Curve firstCurve, List<Curve> roomCurves)
        {
            var curvesToReturn = new List<Curve>();
            var previousCurveEnd = firstCurve.GetEndPoint(1);

            Curve foundCurve = null;

            foreach (var curve in roomCurves)
            {
                var curveStart = curve.GetEndPoint(0);
                var curveEnd = curve.GetEndPoint(1);

                // For example, a previous end at X 10.0000004 and a start at X 10.000001 both
                // round to 10.0, so they connect. Z is not compared, so curves at different
                // heights can still chain.
                if ((Math.Round(curveStart.X, 5) == Math.Round(previousCurveEnd.X, 5)) && (Math.Round(curveStart.Y, 5) == Math.Round(previousCurveEnd.Y, 5)))
                {
                    foundCurve = curve;
                    break;
                }
                else if ((Math.Round(curveEnd.X, 5) == Math.Round(previousCurveEnd.X, 5)) && (Math.Round(curveEnd.Y, 5) == Math.Round(previousCurveEnd.Y, 5)))
                {
                    // A curve found back to front is replaced by a reversed copy so the chain
                    // keeps one direction. The original is removed here because the copy is a
                    // different object, and the later Remove would not find it.
                    foundCurve = curve.CreateReversed();
                    roomCurves.Remove(curve);
                    break;
                }
            }

            // Recurses once per chained curve, so the recursion depth equals the number of curves
            // in the loop.
            if (foundCurve != null)
            {
                curvesToReturn.Add(foundCurve);
                
                roomCurves.Remove(foundCurve);

                curvesToReturn.AddRange(AddNextCurve(foundCurve, roomCurves));
            }

            return curvesToReturn;
        }

        /// <summary>
        /// Clears duplicate wall lines between neighbouring outlines. For each pair the helpers
        /// report as next to each other within the tolerance, the shorter curve is dropped, or the
        /// other one when the lengths are equal. For a pair reported as continuous, both are
        /// dropped and a merged curve is appended. Removal is deferred to the end so the indices
        /// stay valid during the scan.
        /// </summary>
        private void RemoveIntersectingCurves(List<ActualCurve> curves, double tolerance)
        {
            var curvesToRemove = new List<ActualCurve>();

            var consecutiveCurves = new List<ActualCurve>();

            // Uses an index loop because merged curves are appended during the scan; the loop
            // reaches them later and compares them like any other curve.
            for (int i = 0; i < curves.Count; i++)
            {
                var curve = curves[i];

                // A curve already marked for removal takes no further part, either as the current
                // curve or as a partner.
                if (curvesToRemove.Contains(curve))
                    continue;

                foreach (var otherCurve in curves)
                {
                    if (curvesToRemove.Contains(otherCurve))
                        continue;

                    if (curve == otherCurve)
                        continue;

                    if (CurveExtensionsMethod.AreCurveNextToEachOther(curve.GetCurve(), otherCurve.GetCurve(), tolerance))
                    {
                        if (curve.Length >= otherCurve.Length)
                        {
                            curvesToRemove.Add(otherCurve);
                        }
                        else
                        {
                            curvesToRemove.Add(curve);
                        }
                    }
                    else if (CurveExtensionsMethod.AreCurvesContinuos(curve.GetCurve(), otherCurve.GetCurve(), tolerance))
                    {
                        curvesToRemove.Add(curve);
                        curvesToRemove.Add(otherCurve);

                        curves.Add(new ActualCurve(CurveExtensionsMethod.CreateMerged(curve.GetCurve(), otherCurve.GetCurve(), tolerance), curve.Height, curve.Level));

                        // After a merge the current curve is marked for removal, so the scan moves
                        // on to the next index.
                        break;
                    }
                }
            }

            // List.Remove drops the first equal entry. Merged curves appended above stay unless a
            // later comparison marked them.
            curvesToRemove.ForEach(curveToRemove => curves.Remove(curveToRemove));

        }

        /// <summary>
        /// Reads the element's geometry as seen in the given view and keeps the lowest horizontal
        /// edges of its solids, which trace the element's outline at its bottom.
        /// </summary>
        protected List<Curve> GetCurvesAroundElement(Element element1, Autodesk.Revit.DB.View view)
        {
            var curves = new List<Curve>();

            var options = new Autodesk.Revit.DB.Options()
            {
                View = view
            };

            var geometry = element1.get_Geometry(options);

            populateCurves(geometry, curves);


            return curves;
        }

        /// <summary>
        /// Recurses into nested geometry instances through their instance geometry, which Revit
        /// returns in model coordinates.
        /// </summary>
        private void populateCurves(GeometryElement geometry, IList<Curve> curves)
        {                     
            foreach (var geomObject in geometry)
            {
                if (geomObject is Autodesk.Revit.DB.GeometryInstance)
                {
                    var instanceGeometry = (geomObject as Autodesk.Revit.DB.GeometryInstance).GetInstanceGeometry();

                    populateCurves(instanceGeometry, curves);
                }

                if (geomObject is Autodesk.Revit.DB.Solid)
                {
                    Solid solid1 = (Autodesk.Revit.DB.Solid)geomObject;

                    // The first pass finds the lowest Z among all edge endpoints of this solid;
                    // each solid gets its own minimum.
                    var z = double.MaxValue;

                    foreach (Autodesk.Revit.DB.Edge te in solid1.Edges)
                    {
                        var xyz0 = te.Evaluate(0);
                        var xyz1 = te.Evaluate(1);

                        if (xyz0.Z < z)
                        {
                            z = xyz0.Z;
                        }

                        if(xyz1.Z < z)
                        {
                            z = xyz1.Z;
                        }
                    }

                    foreach (Autodesk.Revit.DB.Edge te in solid1.Edges)
                    {
                        var endPoint1 = te.Evaluate(0);
                        var endPoint2 = te.Evaluate(1);

                        // Keeps only level edges that lie at that minimum, exactly or within
                        // 0.00001. For a box from Z 0 to 10, the four bottom edges are kept, and
                        // the vertical and top edges are not.
                        if ((endPoint1.Z - endPoint2.Z) == 0 && ((endPoint1.Z == z) || (Math.Abs(endPoint1.Z - z) < 0.00001)))
                        {
                            var curve = te.AsCurve().Clone();
                            curves.Add(curve);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the walls on the same level whose location curves intersect this wall's line, as
        /// reported by Curve.Intersect.
        /// </summary>
        private List<Wall> DoesWallIntersect(Wall wall, Document document)
        {
            var curve1 = ((wall.Location as LocationCurve).Curve as Line);

            var allWallsInLevel = GetAllWallsInLevel(document, wall.LevelId);
            IntersectionResultArray resultArray;

            var chosenWalls = new List<Wall>();

            foreach (var innerWall in allWallsInLevel)
            {
                Curve curve2 = (innerWall.Location as LocationCurve).Curve;
                curve1.Intersect(curve2, out resultArray);

                if (resultArray != null && !resultArray.IsEmpty)
                {
                    chosenWalls.Add(innerWall);
                }
            }

            return chosenWalls;
        }

        /// <summary>
        /// Collects walls by category and keeps the wall instances on the given level id.
        /// </summary>
        private List<Wall> GetAllWallsInLevel(Document document, ElementId levelId)
        {
            var collector = new FilteredElementCollector(document);

            var categoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_Walls);

            var walls = collector.WherePasses(categoryFilter).Where(element => element is Wall).Cast<Wall>().Where(wall => wall.LevelId == levelId);

            return walls.ToList();
        }

        /// <summary>
        /// Drops the cache entry for the closing document, so a later lookup by that title finds
        /// nothing.
        /// </summary>
        private static void Application_DocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            ClearCache(e.Document);
        }

        /// <summary>
        /// See http://thebuildingcoder.typepad.com/blog/2014/05/tip-to-minimise-document-changed-event-handling.html
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Application_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            // One static handler serves all documents. It forwards to the controller cached under
            // this document's title and ignores documents that have none.
            var controller = GetFromCache(e.GetDocument());            

            if (controller != null)
            {
                controller.application_DocumentChanged(sender, e);
            }
        }

        /// <summary>
        /// A null document is ignored, and a title that is not cached leaves the cache unchanged.
        /// </summary>
        public static void ClearCache(Document doc)
        {
            if (doc != null)
            {
                string title = doc.Title;

                if (_CachedControllers.ContainsKey(title))
                {
                    _CachedControllers.Remove(title);
                }
            }
        } 
        /// <summary>
        /// Builds _onChangeFilter from non-type elements in the room, area, generic model or mass
        /// categories. No event is subscribed here.
        /// </summary>
        public void RegisterForEvents(Document doc)
        {
            var rule1 = new ElementIsElementTypeFilter(false);

            var rule2 = new LogicalOrFilter(new ElementFilter[]
            {
                new ElementCategoryFilter(BuiltInCategory.OST_Rooms),
                new ElementCategoryFilter(BuiltInCategory.OST_Areas),
                new ElementCategoryFilter(BuiltInCategory.OST_GenericModel),
                new ElementCategoryFilter(BuiltInCategory.OST_Mass)
            });
            
            _onChangeFilter = new LogicalAndFilter(rule1, rule2);

        }

        
        /// <summary>
        /// Runs after a synchronisation with central and does nothing unless the sync succeeded. It
        /// reuses the cached controller, or builds one from the model's stored settings and the
        /// shared connection info. Then, depending on the settings, it opens the space sync form
        /// and/or refreshes, compares and uploads FFE actuals. Any exception is written to the
        /// journal with its inner exception and stack trace instead of being raised into Revit.
        /// </summary>
        public static void Application_DocumentSynchronizedWithCentral(object sender, Autodesk.Revit.DB.Events.DocumentSynchronizedWithCentralEventArgs e)
        {           
            if (e.Status == RevitAPIEventStatus.Succeeded)
            {
                try
                {
                    var doc = e.Document;

                    var uiDoc = new UIDocument(doc);
                    var controller = SpaceController.GetFromCache(uiDoc.Document);

                    if (controller == null)
                    {
                        var controller1 = new SpaceSettingsController();
                        var settings = controller1.ReadSettingsFromModel(uiDoc.Document);
                        var connectionInfo = Controller.GetConnectionInfo();
                        // Task.Run moves the async creation onto a thread-pool thread, and .Result
                        // blocks this handler until the program is loaded. A controller built here
                        // is not added to the cache.
                        controller = Task.Run(async () =>
                        {
                            return await SpaceController.CreateAsync(connectionInfo.Host, connectionInfo.UseSSL, connectionInfo.Auth, settings);
                        }).Result;
                    }

                    // Covers a cached controller whose settings were never set.
                    if (controller._settings == null)
                    {
                        var controller1 = new SpaceSettingsController();
                        controller._settings = controller1.ReadSettingsFromModel(doc);
                    }

                    if (controller._settings.SyncSpaceData)
                    {
                        new SpaceSyncForm(uiDoc, controller, true, true).Show();
                    }
                    
                    // These three calls must run in this order. UpdateActualsFromWeb rescans and
                    // copies the server ExternalIds onto the new actuals, and RescanFFEActuals
                    // reads those ids as ActualSpaceId when it builds the FFE records that are
                    // then uploaded.
                    if (controller._settings.SyncFfeData)
                    {
                        controller.UpdateActualsFromWeb(uiDoc, m => e.Document.Application.WriteJournalComment(m, false));
                        var actuals = controller.CompareWebToModelFFE(uiDoc, null, m => e.Document.Application.WriteJournalComment(m, false));

                        // And automatically sync the actuals
                        controller.SyncFFEActualsToWeb(actuals, m => e.Document.Application.WriteJournalComment(m, false));
                    }

                }
                catch (Exception ex)
                {
                    e.Document.Application.WriteJournalComment("Contoso Space Sync After Sync to Central", false);
                    e.Document.Application.WriteJournalComment(ex.GetType().Name + ": " + ex.Message, false);

                    if (ex.InnerException != null)
                    {
                        e.Document.Application.WriteJournalComment(" => Inner: " + ex.InnerException.GetType().Name + ": " + ex.InnerException.Message, false);
                    }

                    e.Document.Application.WriteJournalComment(ex.StackTrace, false);
                }
            }
        }

        /// <summary>
        /// Returns program levels that requirements use but that have no mapped Revit level. Each
        /// distinct LevelId is checked once: null ids are skipped, and ids missing from the program
        /// are only journaled. With no mapping list at all, every referenced level counts as
        /// unmapped, and a mapping without a LevelUniqueId counts as unmapped too.
        /// </summary>
        public IList<ClarityAPI.Space.Level> FindUnmappedLevels(UIDocument uiDoc, IList<ActualRequirement> reqs)
        {
            var ret = new List<ClarityAPI.Space.Level>();

            // First find every level that the rooms could be on
            foreach (var levId in reqs.Select(r => r.Requirement.LevelId).Distinct())
            {
                if (levId == null)
                {
                    continue; // Of no interest - although perhaps the requirement could be adjusted? 
                }

                var level = _program.Levels.FirstOrDefault(v => v.ExternalId == levId);

                if (level == null)
                {
                    uiDoc.Document.Application.WriteJournalComment("Potential Problem: Level " + levId + " is referenced but does not exist?", false);
                }
                else
                {
                    if (_settings.LevelMappings != null)
                    {
                        var map = _settings.LevelMappings.FirstOrDefault(m => m.ProgramLevelId == levId);
                        if (map == null || string.IsNullOrEmpty(map.LevelUniqueId))
                        {
                            // Mapping does not exist to a revit level name and unique Id                            
                            ret.Add(level);
                        }
                    }
                    else
                    {
                        ret.Add(level);
                    }
                }
            }           
            
            return ret;
        }

        /// <summary>
        /// Returns the first scenario flagged IsActive, or null when none is.
        /// </summary>
        public Scenario GetActiveScenario()
        {
            foreach (var scen in this.Program.Scenarios)
            {
                if (scen.IsActive)
                    return scen;
            }

            return null;
        }

        /// <summary>
        /// Resolves a program level id to a Revit level through the stored mappings, first by the
        /// mapped unique id and then by exact level name. It returns null when there are no
        /// mappings, when no mapping has this id, or when neither lookup finds a level; only the
        /// last case is journaled.
        /// </summary>
        public Level FindMatchingLevel(Document doc, string levelId)
        {
            if (_settings.LevelMappings == null)
            {
                return null;
            }

            var map = _settings.LevelMappings.FirstOrDefault(v => v.ProgramLevelId == levelId);

            if (map == null)
            {
                return null; // no levels setup for this            
            }

            // GetElement with a string argument looks the element up by its unique id.
            var lev = doc.GetElement(map.LevelUniqueId) as Level;

            if (lev != null)
                return lev;

            // Could not find it by unique Id because either it's a new level, or they rebuilt the level from the last level, so let's try it by name
            var withName = new FilteredElementCollector(doc).OfClass(typeof(Level)).ToElements().FirstOrDefault(v => v.Name == map.LevelName);

            if (withName != null)
            {
                return withName as Level;
            }

            doc.Application.WriteJournalComment("ClaritySpace: unable to find level " + levelId + "/" + map.LevelName, false);

            return null; // we have a mapping setup for it, but we were unable to find it?
        }

        /// <summary>
        /// Returns the level the view was generated from, or null for a view without one.
        /// </summary>
        public Level FindMatchingLevelByView(Document doc, View v)
        {
            if (v != null && v.GenLevel != null)
            {
                return v.GenLevel;
            }

            return null;
        }

        /// <summary>
        /// Picks the level whose ProjectElevation is nearest to pt.Z. With levels at 0 and 10 and Z
        /// = 6, the distances are 6 and 4, so the level at 10 wins. Ties go to the level the
        /// collector returned first, and a model with no levels makes First throw.
        /// </summary>
        public Level FindMatchingLevelByPoint(Document doc, XYZ pt)
        {
            // Arbitrary just return the level that is closes to the pt.z value
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            var levels = collector.OfClass(typeof(Level)).ToList().Cast<Level>().ToList();

            var level = levels.OrderBy(d => Math.Abs(d.ProjectElevation - pt.Z)).First();
            
            return level;   
        }

        /// <summary>
        /// Finds a non-template area plan whose generating level is the mapped Revit level. When
        /// the level maps but no such plan exists, it journals and returns null.
        /// </summary>
        public ViewPlan FindMatchingAreaPlan(Document doc, string levelId)
        {
            var lev = FindMatchingLevel(doc, levelId);

            if (lev == null)
                return null;

            var collectorFloorsPlans = new FilteredElementCollector(doc);
            var allViewPlans = collectorFloorsPlans
                .OfClass(typeof(ViewPlan))
                .Cast<ViewPlan>()                
                .Where(v => v.ViewType == ViewType.AreaPlan && v.IsTemplate == false)
                .ToList();

            var viewPlan = allViewPlans.FirstOrDefault(p => p.GenLevel.UniqueId == lev.UniqueId);

            if (viewPlan != null)
                return viewPlan;

            doc.Application.WriteJournalComment("ClaritySpace: unable to find Area plan for level " + lev.Name, false);

            return null;
        }

        /// <summary>
        /// Returns mapped Revit levels that have no area plan yet. Unlike FindUnmappedLevels,
        /// levels without a mapping are ignored here. A mapped level whose unique id no longer
        /// resolves is only journaled.
        /// </summary>
        public IList<Level> FindLevelsWithoutAreaPlans(UIDocument uiDoc, IList<ActualRequirement> reqs)
        {
            var ret = new List<Level>();

            // First find every level that the rooms could be on that are mapped
            var levelIds = new List<LevelMapping>();
            

            foreach (var levId in reqs.Select(r => r.Requirement.LevelId).Distinct())
            {
                if (levId == null)
                {
                    continue; // Of no interest - although perhaps the requirement could be adjusted? 
                }

                var level = _program.Levels.FirstOrDefault(v => v.ExternalId == levId);

                if (level == null)
                {
                    uiDoc.Document.Application.WriteJournalComment("Potential Problem: Level " + levId + " is referenced but does not exist?", false);
                }
                else
                {
                    if (_settings.LevelMappings != null)
                    {
                        var map = _settings.LevelMappings.FirstOrDefault(m => m.ProgramLevelId == levId);
                        if (map != null)
                        {
                            levelIds.Add(map);
                        }
                    }
                }
            }           
           
            var collectorFloorsPlans = new FilteredElementCollector(uiDoc.Document);
            // Views are collected as View rather than ViewPlan, and only area plans that are not
            // templates are kept.
            var allViewPlans = collectorFloorsPlans
                .OfClass(typeof(View))
                .Cast<View>()                
                .Where(v => v.ViewType == ViewType.AreaPlan && v.IsTemplate == false)
                .ToList();


            // Now walk this list and see if there is an area plan that matches this level which is what we want to return
            foreach (var mapLevel in levelIds)
            {
                var lev1 = uiDoc.Document.GetElement(mapLevel.LevelUniqueId) as Level;

                if (lev1 != null) // shouldn't be null
                {
                    var viewPlan = allViewPlans.FirstOrDefault(p => p.GenLevel.UniqueId == mapLevel.LevelUniqueId);

                    if (viewPlan == null)
                    {
                        ret.Add(lev1);
                    }
                }
                else
                {
                    uiDoc.Application.Application.WriteJournalComment("Clarity Space: Potential issue. Referenced Level " + mapLevel.LevelUniqueId + "/" + mapLevel.LevelName + " does not seem to exist?", false);
                }
            }           

            return ret;
        }

        /// <summary>
        /// Checks the settings, project and program like the other sync methods, but only writes
        /// into the model and makes no API call. After a fresh rescan, it reapplies the parameter
        /// mappings, with justCreated false, to every element matched to a requirement, inside its
        /// own transaction.
        /// </summary>
        public void UpdateModelToWeb(UIDocument uiDoc)
        {
            if (_settings == null)
                throw new ApplicationException("The settings have not been defined?");

            if (String.IsNullOrEmpty(_settings.ProjectExternalId))
                throw new ApplicationException("The project connection has not been set?");
            
            if (_program == null)
                throw new ApplicationException("The program is not yet known?");

            var modelHash = getModelRefId(uiDoc.Document);

            List<ActualRoom> actuals = new List<ActualRoom>();

            // First make sure we have an up to date model scan. 
            RescanActuals(uiDoc, null);

            uiDoc.Document.Application.WriteJournalComment("Updating Model for " + _program.TempProgramGuid, false);

            // Create a transaction to hold the changes allow cancelling
            Autodesk.Revit.DB.Transaction transaction = new Transaction(uiDoc.Document, "Creating rooms.");                       
            // The rescan above runs outside this transaction, where the document is not modifiable
            // and mappings that write into Revit are skipped. They are applied here with
            // okToModifyRevit true.
            transaction.Start();

            foreach (var req in _program.ActualRequirements)
            {
                // Update the parameters of every element matched to a requirement
                foreach (var actr in req.ActualRooms)
                {
                    // Elements deleted since the scan resolve to null and are skipped.
                    var actual = uiDoc.Document.GetElement(ElemIdUtils.FromLong(actr.ElementId));

                    if (actual != null)
                    {
                        updateParameters(true, req, actr, actual, false);

                        // Add this to our list of final actuals
                        actuals.Add(actr);
                    }
                }
            }
                    
            transaction.Commit();

            uiDoc.Document.Application.WriteJournalComment("Updated " + actuals.Count.ToString() + " elements", false);           
        }

        /// <summary>
        /// Rescans the model, then fetches all server actuals for this project. It keeps those
        /// whose ModelRefId equals this model's hash and copies each one's ExternalId onto the
        /// freshly scanned actual with the same UniqueId. The server call blocks the caller, and a
        /// non-success status throws. logFunc is called directly, so it must not be null.
        /// </summary>
        public void UpdateActualsFromWeb(UIDocument uiDoc, Action<string> logFunc)
        {
            if (_settings == null)
                throw new ApplicationException("The settings have not been defined?");

            if (String.IsNullOrEmpty(_settings.ProjectExternalId))
                throw new ApplicationException("The project connection has not been set?");

            if (_program == null)
                throw new ApplicationException("The program is not yet known?");

            var modelHash = getModelRefId(uiDoc.Document);

            // Make sure we have an up to date scan.
            RescanActuals(uiDoc, logFunc);

            logFunc("Retrieving existing data from " + _host);

            // First retrieve any existing actuals from the database
            var materializeTask = _api.GetAllActuals(_settings.ProjectExternalId);

            materializeTask.Wait();

            if (!materializeTask.Result.IsSuccessStatusCode)
                throw new ApplicationException("Communication issue with " + _host + ": " + materializeTask.Result.StatusCode.ToString());

            // Server records that belong to other models of the same project are ignored.
            var existingActuals = materializeTask.Result.Content
                .Where(r => r.ModelRefId == modelHash)
                .ToList();

            // Copy the external ids of the matching actuals from the Web
            foreach (var actr in Program.ActualRequirements.SelectMany(s => s.ActualRooms))
            {
                var matchingActual = existingActuals.FirstOrDefault(a => a.UniqueId == actr.UniqueId);

                if (matchingActual != null)
                {
                    actr.ExternalId = matchingActual.ExternalId;
                }
            }
        }
        /// <summary>
        /// Builds the list that SyncActualsToWeb consumes. Server actuals for this model are
        /// fetched first, then the model is rescanned. A scanned actual whose UniqueId is on the
        /// server becomes Exists and takes the server's ExternalId; otherwise it becomes Adding. A
        /// server actual with no scanned counterpart becomes Deleting. For example, server {A, B}
        /// and model {B, C} give B Exists, C Adding and A Deleting.
        /// </summary>
        public IList<ActualRoom> CompareWebToModel(UIDocument uiDoc, Action<string> logFunc)
        {
            if (_settings == null)
                throw new ApplicationException("The settings have not been defined?");

            if (String.IsNullOrEmpty(_settings.ProjectExternalId))
                throw new ApplicationException("The project connection has not been set?");
            
            if (_program == null)
                throw new ApplicationException("The program is not yet known?");

            var modelHash = getModelRefId(uiDoc.Document);

            var actuals = new List<ActualRoom>();
            logFunc("Retrieving existing data from " + _host);

            // First retrieve any existing actuals from the database
            var materializeTask = _api.GetAllActuals(_settings.ProjectExternalId);

            materializeTask.Wait();

            if (!materializeTask.Result.IsSuccessStatusCode)
                throw new ApplicationException("Communication issue with " + _host + ": " + materializeTask.Result.StatusCode.ToString());

            var existingActuals = materializeTask.Result.Content
                .Where(r => r.ModelRefId == modelHash)
                .ToList();

            // Both branches rescan; only the log text differs.
            if (_program.NumberOfRooms == 0)
            {
                logFunc("Scanning Model...");
                RescanActuals(uiDoc, logFunc);
            }
            else
            {
                // Make sure we have an up to date scan.
                logFunc("Rescanning Model...");
                RescanActuals(uiDoc, logFunc);
            }
            
            logFunc("Analyzing vs. Model");
            
            uiDoc.Document.Application.WriteJournalComment("Analyzing Space Program vs. Model for " + _program.TempProgramGuid, false);
            // Go through every actual on this model and look for the different possible conditions
            var elementsWithActuals = new HashSet<string>();

            if (existingActuals != null)
            {
                // First create dictionary so we can perform matches smoothly
                var existingActualDictionary = new Dictionary<string, ActualRoom>();

                foreach (var existingActual in existingActuals)
                {
                    // Duplicate UniqueIds on the server collapse to the last record returned.
                    existingActualDictionary[existingActual.UniqueId] = existingActual;
                }

                foreach (var req in _program.ActualRequirements)
                {
                    foreach (var actr in req.ActualRooms)
                    {
                        // It must exist in the model already - it was rescanned after all, so we only  need to check the two states
                        if (existingActualDictionary.ContainsKey(actr.UniqueId))
                        {
                            actr.Status = ActualRoom.ActualStatus.Exists;
                            actr.ExternalId = existingActualDictionary[actr.UniqueId].ExternalId;
                        }
                        else
                        {
                            actr.Status = ActualRoom.ActualStatus.Adding;
                        }

                        elementsWithActuals.Add(actr.UniqueId);
                        actuals.Add(actr);
                    }
                }
            }

            // Now the other condition .. where we have data on the Web that is not in the model
            foreach (var oldActual in existingActuals)
            {
                if (!elementsWithActuals.Contains(oldActual.UniqueId))
                {
                    // This exists in the Web but not in the model any more, so we will remove it.
                    oldActual.Status = ActualRoom.ActualStatus.Deleting;
                    actuals.Add(oldActual);
                }
            }

            logFunc("Matched " + actuals.Count.ToString() + " results");

            return actuals;
        }

        /// <summary>
        /// Works out what the model adds to the program without changing anything. New departments,
        /// functional areas, room types and levels are collected by name. Each element then becomes
        /// one of three things: a conflict; a match to a requirement, which gives an assignment
        /// plus an area update on one-to-one projects; or a program addition. ProcessProgramUpdate
        /// sends the result.
        /// </summary>
        internal ProgramUpdate CompareModelToWeb(List<ProgramElement> modelElements, UIDocument uiDoc, UpdateProgramFromRevitOptions options, Action<string> logFunc)
        {
            if (_settings == null)
                throw new ApplicationException("The settings have not been defined?");

            if (String.IsNullOrEmpty(_settings.ProjectExternalId))
                throw new ApplicationException("The project connection has not been set?");

            if (_program == null)
                throw new ApplicationException("The program is not yet known?");

            var programUpdate = new ProgramUpdate(options);          

            logFunc("Analyzing vs. Model");            
            uiDoc.Document.Application.WriteJournalComment("Analyzing Space Program vs. Model for " + _program.TempProgramGuid, false);

            programUpdate.Departments = GetNewDepartments(modelElements);

            programUpdate.FunctionalAreas = GetNewFunctionalAreas(modelElements);

            programUpdate.RoomTypes = GetNewRoomTypes(modelElements);

            programUpdate.Levels = GetNewLevels(modelElements);
                     
            var updatedRequirementIds = new HashSet<int>();

            // We have elements in the model
            foreach(var element in modelElements)
            {

                // See if this element has a requirement id already
                if (Program.ActualRequirements.Any(req => req.Requirement.ReqId == element.RequirementId))
                {
                    // An element whose stored RequirementId names an existing requirement it no
                    // longer matches is reported as a conflict, and it gets no assignment or
                    // addition.
                    var actualReq = Program.ActualRequirements.FirstOrDefault(req => req.Requirement.ReqId == element.RequirementId);

                    if (!element.MatchRequirement(actualReq, this.Program))                       
                    {
                        programUpdate.ProgramConflicts.Add(new ProgramConflict()
                        {
                            ElementId = element.ElementId,
                            RequirementId = actualReq.Requirement.ReqId
                        });

                        continue;
                    }
                }

                // If there is no Id, then we need to find if we match a requirement based on Functional Area, Department, Name, and Area
                var area = element.ActualArea;

                // Round area
                if (Program.ProjectSettings.Units == "Imperial")
                {
                    // The rounding applies only to the area sent in additions and updates. For
                    // 123.46, Imperial gives 123 and Metric gives 123.5; any other unit setting
                    // leaves the area unrounded.
                    area = Math.Round(area, 0);
                }
                else if (Program.ProjectSettings.Units == "Metric")
                {
                    area = Math.Round(area, 1);
                }

                // Matching uses the element itself, not the rounded area.
                var requirement = element.MatchRequirement(_program);

                // On one-to-one projects a requirement can be claimed only once per run. The first
                // element in list order keeps it, and later elements matching the same requirement
                // become additions.
                if (requirement != null && _program.ProjectSettings.IsRoomRequirementOneToOne)
                {
                    if (updatedRequirementIds.Contains(requirement.Requirement.ReqId))
                    {
                        // Unset the requirement id because this requirement has already been assigned.
                        // Someone could have accidentally copied multiple rooms and deleted the element id in the param without deleting Requirement Id.

                        requirement = null;

                        logFunc("Resetting requirement based on 1:1 setting on the project, the requirement is already assigned");
                    }
                    else
                    {
                        updatedRequirementIds.Add(requirement.Requirement.ReqId);
                    }
                }

                // Additions are grouped through InsertProgramAddition. The level name is the
                // element's program level when it has one, and its Revit level name otherwise.
                if (requirement == null)
                {
                    // That's the only reason we need to know about these right now, where to put the rooms.
                    // In the future we may want to know about matched Ids, for example, to let us know where rooms were deleted?
                    programUpdate.InsertProgramAddition(element.ElementId, new ProgramAddition()
                    {
                        FunctionalArea = element.FunctionalArea,
                        Area = area,
                        Department = element.Department,
                        RoomType = element.RoomType,
                        Level = string.IsNullOrEmpty(element.ProgramLevel) ? element.RevitLevel : element.ProgramLevel,
                        CustomParameters = element.CustomParameters
                    }, options);
                    
                    continue;
                }

                //Check for changes in properties 
                //It is DESIRED that we only update the area from revit to clarity. So if you want to move a room around (from conf room to work room) and oder to assign it to a particular department/functional area AND  a CAD object makes this ambiguous, just change area slightly to make the decision clear. We purposely do not update these from the other matchin property so you can reorganize existing rooms on the Clarity website.


                if (_program.ProjectSettings.IsRoomRequirementOneToOne)
                {
                    // An area update is sent only when the rounded area differs from the
                    // requirement's area by 0.01 or more; for example, 120 against 120.004 sends
                    // nothing.
                    if (Math.Abs((double)requirement.Requirement.Area - area) >= 0.01)
                    {
                        programUpdate.ProgramAreaUpdates.Add(new ProgramAreaUpdate()
                        {
                            LevelId = requirement.Requirement.LevelId,
                            FunctionalAreaId = requirement.Requirement.FunctionalAreaId,
                            ScenarioId = requirement.Requirement.ScenarioId,
                            UpdatedBy = (Environment.UserName),
                            DepartmentId = requirement.Requirement.DepartmentId,
                            NoRooms = requirement.Requirement.NoRooms,
                            Area = (decimal)area,
                            RoomTypeId = requirement.Requirement.RoomTypeId,
                            RequirementId = requirement.Requirement.ReqId,
                            ExternalId = requirement.Requirement.ExternalId,
                            ElementId = element.ElementId,
                        });
                    }
                }

                // Every matched element gets an assignment, whether or not its area changed.
                programUpdate.ProgramAssignments.Add(new ProgramAssignment()
                {
                    RequirementId = requirement.Requirement.ReqId,
                    ElementId = element.ElementId
                });


            }

            return programUpdate;
        }

        /// <summary>
        /// Returns new departments as a tree. Model departments are deduplicated by name, with the
        /// first occurrence winning, and empty names and names already in the program are dropped.
        /// Each remaining department is placed under its parent by FullDepartmentNumber, and
        /// parents missing from the model are created here, named after their number.
        /// </summary>
        private List<ProgramDepartment> GetNewDepartments(List<ProgramElement> modelElements)
        {
            var model_departments = modelElements.Select(el => new ProgramDepartment() { Name = el.Department, DepartmentNumber = el.DepartmentNumber, FullDepartmentNumber = el.FullDepartmentNumber }).ToList().GroupBy(department => department.Name).Select(group => group.First()).Where(d => !string.IsNullOrEmpty(d.Name)).ToList();

            var unmatchedDepartments = model_departments.Where(dep => !_program.Departments.Any(programDep => programDep.Name == dep.Name)).ToList();

            var topLevelDepartments = new List<ProgramDepartment>();

            // The list grows while it is walked, so the created parents are placed too. Example:
            // number "3" with full number "1.2.3" gets parent "2". If that parent is absent, a
            // department "2" with full number "1.2" is appended; it later gets parent "1" with
            // full number "1". "1" becomes top level because its full number equals its number.
            for (int i = 0; i < unmatchedDepartments.Count; i++)
            {
                var department = unmatchedDepartments[i];
                // A department is top level when it has no full number or when its full number
                // equals its own number.
                if (!string.IsNullOrEmpty(department.FullDepartmentNumber) && department.DepartmentNumber != department.FullDepartmentNumber)
                {
                    var numbers = department.FullDepartmentNumber.Split('.');
                    var directParentNumber = numbers[numbers.Length - 2];

                    // Parents are looked up by DepartmentNumber among the new departments only.
                    var parentDepartment = unmatchedDepartments.FirstOrDefault(d => d.DepartmentNumber == directParentNumber);

                    if (parentDepartment == null)
                    {
                        parentDepartment = new ProgramDepartment()
                        {
                            DepartmentNumber = directParentNumber,
                            Name = directParentNumber,
                            FullDepartmentNumber = string.Join(".", numbers.Take(numbers.Length - 1).ToArray())
                        };

                        unmatchedDepartments.Add(parentDepartment);
                    }

                    parentDepartment.SubDepartments.Add(department);

                }
                else
                {
                    topLevelDepartments.Add(department);
                }
            }

            return topLevelDepartments;
        }

        /// <summary>
        /// Gives one candidate per distinct non-empty room type name, with its area set to the
        /// average ActualArea of its elements; two "Office" elements of 100 and 120 give 110. Names
        /// already in the program are dropped.
        /// </summary>
        private List<ProgramRoomType> GetNewRoomTypes(List<ProgramElement> modelElements)
        {
            return modelElements.Where(el => !string.IsNullOrEmpty(el.RoomType)).GroupBy(el => el.RoomType).Select(group => new ProgramRoomType() { Name = group.First().RoomType, Area = group.Average(g => g.ActualArea) }).ToList().Where(roomType => !_program.RoomTypes.Any(programRoomType => programRoomType.Name == roomType.Name)).ToList();
        }

        /// <summary>
        /// No level proposals are made until every program level is mapped with a name and a unique
        /// id, as checked by AreAllProgramLevelsMapped.
        /// </summary>
        private List<ProgramLevel> GetNewLevels(List<ProgramElement> modelElements)
        {
            if (!AreAllProgramLevelsMapped())
            {
                return new List<ProgramLevel>();
            }

            // Elements are grouped by Revit level name, and the program level name, unique id and
            // average area come from each group. A group is dropped when a program level already
            // has the group's first ProgramLevel as its name.
            return modelElements
                .Where(el => !string.IsNullOrEmpty(el.RevitLevel))
                .GroupBy(el => el.RevitLevel)
                .Select(group => new ProgramLevel()
                {
                    ProgramLevelName = group.First().ProgramLevel,
                    Area = group.Average(g => g.ActualArea),
                    RevitLevel = group.First().RevitLevel,
                    RevitLevelUniqueId = group.First().LevelElement?.UniqueId
                })
                .ToList()
                .Where(level => !_program.Levels.Any(programLevel => programLevel.Name == level.ProgramLevelName))
                .ToList();
        }

        /// <summary>
        /// Returns the distinct non-empty functional area names that are not yet in the program,
        /// compared case-sensitively.
        /// </summary>
        private List<ProgramFunctionalArea> GetNewFunctionalAreas(List<ProgramElement> modelElements)
        {
            return modelElements.Select(el => el.FunctionalArea).Distinct().Where(name => !string.IsNullOrEmpty(name)).ToList().Where(functionalArea => !_program.FunctionalAreas.Any(programFunctionalArea => programFunctionalArea.Name == functionalArea)).Select(dep => new ProgramFunctionalArea() { Name = dep }).ToList();
        }

        /// <summary>
        /// Returns true when the program has no levels. Otherwise every program level needs a
        /// mapping by ExternalId, and every mapping, including one for a level no longer in the
        /// program, needs both a level name and a unique id.
        /// </summary>
        public bool AreAllProgramLevelsMapped()
        {
            if (_program.Levels.Count == 0)
            {
                return true;
            }

            if (_program.Levels.All(level => _settings.LevelMappings.Any(map => level.ExternalId == map.ProgramLevelId)))
            {
                return _settings.LevelMappings.All(map => !string.IsNullOrEmpty(map.LevelName) && !string.IsNullOrEmpty(map.LevelUniqueId));
            }

            return false;

        }

        /// <summary>
        /// The FFE counterpart of CompareWebToModel. Server FFE actuals for this model are keyed by
        /// FFERequirementId. Each freshly scanned FFE actual becomes Exists with the server's
        /// ExternalId, or Adding, and server entries with no scanned key become Deleting. Because
        /// the key is the FFE requirement id, two scanned records with the same id both point at
        /// one server record.
        /// </summary>
        internal IList<FFEActual> CompareWebToModelFFE(UIDocument uiDoc, RevitLinkInstance otherModel, Action<string> logFunc)
        {
            if (_settings == null)
                throw new ApplicationException("The settings have not been defined?");

            if (String.IsNullOrEmpty(_settings.ProjectExternalId))
                throw new ApplicationException("The project connection has not been set?");

            if (_program == null)
                throw new ApplicationException("The program is not yet known?");

            var modelHash = getModelRefId(uiDoc.Document);

            var actuals = new List<FFEActual>();
            logFunc("Retrieving existing FFE data from " + _host);

            // First retrieve any existing actuals from the database
            var materializeTask = _api.GetAllActualsFFE(_settings.ProjectExternalId);

            materializeTask.Wait();

            if (!materializeTask.Result.IsSuccessStatusCode)
                throw new ApplicationException("Communication issue with " + _host + ": " + materializeTask.Result.StatusCode.ToString());

            var existingActuals = materializeTask.Result.Content
                .Where(r => r.ModelRefId == modelHash)
                .ToList();

            // In this case we always rescan the model for the FFE placed in the matched rooms.
            logFunc("Analyzing FFE in Model");
            uiDoc.Document.Application.WriteJournalComment("Analyzing FFE in Model for " + _program.TempProgramGuid, false);
            // Go through every actual on this model and look for the different possible conditions
            var elementsWithActuals = new HashSet<string>();

            if (existingActuals != null)
            {
                // First create dictionary so we can perform matches smoothly
                var existingActualDictionary = new Dictionary<string, FFEActual>();

                foreach (var existingActual in existingActuals)
                {
                    existingActualDictionary[existingActual.FFERequirementId] = existingActual;
                }

                // The FFE rescan runs here, after the server data is loaded.
                foreach (var actr in RescanFFEActuals(uiDoc, otherModel))
                {
                    if (existingActualDictionary.ContainsKey(actr.FFERequirementId))
                    {
                        actr.Status = ActualRoom.ActualStatus.Exists;
                        actr.ExternalId = existingActualDictionary[actr.FFERequirementId].ExternalId;
                    }
                    else
                    {
                        actr.Status = ActualRoom.ActualStatus.Adding;
                    }

                    elementsWithActuals.Add(actr.FFERequirementId);
                    actuals.Add(actr);
                }
            }

            // Now the other condition .. where we have data on the Web that is not in the model
            foreach (var oldActual in existingActuals)
            {
                if (!elementsWithActuals.Contains(oldActual.FFERequirementId))
                {
                    // This exists in the Web but not in the model any more, so we will remove it.
                    oldActual.Status = ActualRoom.ActualStatus.Deleting;
                    actuals.Add(oldActual);
                }
            }

            logFunc("Matched " + actuals.Count.ToString() + " FFE results");

            return actuals;
        }

        /// <summary>
        /// Counts the FFE placed in each matched room. Only actuals of CAD type Room are
        /// considered. For each one, the requirement's room type gives the list of modeled FFE
        /// items expected, and each FFE group found in the room whose code is on that list becomes
        /// one FFEActual, with the element count as its quantity. Codes not expected for the room
        /// type are ignored.
        /// </summary>
        private List<FFEActual> RescanFFEActuals(UIDocument uiDoc, RevitLinkInstance otherModel)
        {

            var modelHash = getModelRefId(uiDoc.Document);

            List<FFEActual> actualsFFE = new List<FFEActual>();

            FurnitureController furnitureController = new FurnitureController(this, uiDoc);

            // Pull the matched rooms out of the program. As if the rescan happened.
            var actualRooms = Program.ActualRequirements
                .SelectMany(actualReq => actualReq.ActualRooms)
                .Where(room => room.CADType == ActualRoom.CADTypeEnum.Room); // Only interested in FFE on Rooms

            Dictionary<long, List<FFEElement>> results = furnitureController.CheckRoomsFFE(actualRooms.ToList(), false, otherModel);

            // Caches the server's modeled FFE items per room type id, so each distinct room type
            // costs one blocking API call.
            Dictionary<string, List<FFERoomTypeItem>> roomTypeFFECache = new Dictionary<string, List<FFERoomTypeItem>>();

            foreach (var actualRoom in actualRooms)
            {
                {
                    var req = Program.ActualRequirements.FirstOrDefault(ar => ar.Requirement.ExternalId == actualRoom.RequirementId);

                    if (req != null)
                    {
                        var reqType = Program.RoomTypes.FirstOrDefault(r => r.RoomTypeId == req.Requirement.RoomTypeId);

                        if (!string.IsNullOrEmpty(req.Requirement.RoomTypeId) && reqType != null)
                        {
                            var elem = uiDoc.Document.GetElement(ElemIdUtils.FromLong(actualRoom.ElementId));

                            if (!roomTypeFFECache.ContainsKey(req.Requirement.RoomTypeId))
                                roomTypeFFECache.Add(req.Requirement.RoomTypeId, GetFFEItemsForRoom(req.Requirement.RoomTypeId).Where(item => item.IsModeled).ToList());

                            // Now we merely iterate over expected actuals
                            var expected = roomTypeFFECache[req.Requirement.RoomTypeId];

                            if (results.ContainsKey(actualRoom.ElementId))
                            {
                                foreach (var r in results[actualRoom.ElementId])
                                {
                                    var expectedVal = expected.FirstOrDefault(ffe => ffe.FFECode == r.FFECode);

                                    if (expectedVal != null && !string.IsNullOrEmpty(expectedVal.FFECode))
                                    {
                                        // ActualSpaceId is the room actual's ExternalId.
                                        // matchAndUpdate does not set it, so it holds a value only
                                        // once server ids have been copied onto the current scan.
                                        actualsFFE.Add(new FFEActual()
                                        {
                                            FFECode = r.FFECode,
                                            RoomType = reqType.Name,
                                            MatchingRequirementId = req.Requirement.ReqId,
                                            Quantity = r.Elements.Count(),
                                            RoomName = elem.Name,
                                            ActualSpaceId = actualRoom.ExternalId,
                                            FFERequirementId = expectedVal.ExternalId,
                                            ModelRefId = modelHash
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return actualsFFE;
        }
        /// <summary>
        /// Registers or refreshes this model's record on the server, identified by the model hash.
        /// Each server call waits at most one minute. If the first wait runs out, nothing more is
        /// done, and a timed-out add or update raises no error.
        /// </summary>
        public void SyncCADModelToWeb(Document doc, Action<string> logFunc)
        {
           // If the model is not just saved or saved to another file name, we ran into an error.
            if (string.IsNullOrEmpty(doc.Title))
                throw new ApplicationException("Cannot send CADModel data if the model is not saved!");

            logFunc("Retrieving existing CAD models");

            // First retrieve any existing actuals from the database
            var materializeTask = _api.GetAllCADModels(_settings.ProjectExternalId);

            // Waits up to one minute for the list of models. An unfinished call leaves the method
            // with nothing sent.
            materializeTask.Wait(TimeSpan.FromMinutes(1));

            var modelHash = getModelRefId(doc);

            if (materializeTask.IsCompleted)
            {
                if (!materializeTask.Result.IsSuccessStatusCode)
                    throw new ApplicationException("Error retrieving CAD Models: " + materializeTask.Result.StatusCode.ToString());

                var existingCADModels = materializeTask.Result.Content;  

                // See whether it exists
                CADModel cadFile = null;
                
                if (existingCADModels != null)
                {
                    cadFile = existingCADModels.FirstOrDefault(m => m.Id == modelHash);
                }

                // If it does, then we will update it, otherwise we will add a new one
                if (cadFile != null)
                {
                    // An existing record gets only a new export time, in UTC, and the add-in
                    // assembly version; its name, path and units stay as stored.
                    cadFile.LastExport = DateTime.UtcNow;
                    cadFile.LastExportVersion = this.GetType().Assembly.GetName().Version.ToString();

                    logFunc("Updating existing CADModel");

                    var task = _api.UpdateCADModel(_settings.ProjectExternalId, cadFile);

                    task.Wait(TimeSpan.FromMinutes(1));

                    if (task.IsCompleted)
                    {
                        if (!task.Result.IsSuccessStatusCode)
                        {
                            throw new ApplicationException("Error Updating CADModel data? " + task.Result.StatusCode.ToString() + ": " + task.Result.Content);
                        }
                    }                    
                }
                else
                {
                    cadFile = new CADModel()
                    {
                        Id = modelHash,
                        Name = doc.Title,
                        LastExport = DateTime.UtcNow,
                        LastExportVersion = this.GetType().Assembly.GetName().Version.ToString(),
                    };

                    // Workshared models record the central model path. If that lookup throws, the
                    // path is left null and the error is logged, and the upload goes ahead.
                    if (doc.IsWorkshared)
                    {
                        try
                        {
                            var modelPath = doc.GetWorksharingCentralModelPath();

                            cadFile.Path = ModelPathUtils.ConvertModelPathToUserVisiblePath(modelPath);
                        }
                        catch(Exception ex)
                        {
                            cadFile.Path = null;
                            logFunc("Error retrieving model path? " + ex.GetType().Name + ": " + ex.Message);
                        }
                    }
                    else
                    {
                        cadFile.Path = doc.PathName;
                    }

                    cadFile.Units = doc.DisplayUnitSystem.ToString();


                    logFunc("Updating CADModel data.");

                    var task = _api.AddCADModel(_settings.ProjectExternalId, cadFile);

                    task.Wait(TimeSpan.FromMinutes(1));

                    if (task.IsCompleted)
                    {
                        if (!task.Result.IsSuccessStatusCode)
                        {
                            throw new ApplicationException("Unable to add CADModel? " + task.Result.StatusCode.ToString());
                        }
                    }

                    logFunc("Updated CAD Model Data.");
                }
            }
        }
        /// <summary>
        /// Uploads actuals by status: Adding posts, Exists updates, and Deleting deletes by
        /// ExternalId; any other status is skipped. All calls are started before any is waited on,
        /// and each group is waited on for up to five minutes. Successful add or update responses
        /// copy the server ExternalId back onto the matching program actuals by UniqueId. Any
        /// failure throws after the counts are logged.
        /// </summary>
        public void SyncActualsToWeb(IList<ActualRoom> rooms, Action<string> logFunc)
        {
            List<Task<ApiResponse<ActualRoom>>> taskList = new List<Task<ApiResponse<ActualRoom>>>();
            List<Task<ApiResponse<string>>> deletingTasks = new List<Task<ApiResponse<string>>>();

            // Store the calls in tasks
            foreach (var room in rooms)
            {
                switch (room.Status)
                {
                    case ActualRoom.ActualStatus.Adding:
                        {
                            Task<ApiResponse<ActualRoom>> task = _api.AddActual(_settings.ProjectExternalId, room);                            

                            taskList.Add(task);
                        };
                        break;

                    case ActualRoom.ActualStatus.Exists:
                        {
                            var task = _api.UpdateActual(_settings.ProjectExternalId, room);
                            
                            taskList.Add(task);

                        };
                        break;

                    case ActualRoom.ActualStatus.Deleting:
                        {
                            var task = _api.DeleteActual(_settings.ProjectExternalId, room.ExternalId);
                            deletingTasks.Add(task);
                        };
                        break;
                }
            }

            {
                // Now wait for all of them to finish, and then clean up
                Task[] tasks = taskList.ToArray();
                // WaitAll returns false after the timeout rather than throwing; reading Result
                // below then blocks until each call finishes.
                Task.WaitAll(tasks, TimeSpan.FromMinutes(5));

                // And wait for deleting calls
                tasks = deletingTasks.ToArray();
                Task.WaitAll(tasks, TimeSpan.FromMinutes(5));


                int errors = 0;
                int success = 0;

                // Go through every result and record the external ids of the saved actuals
                foreach (var uiOp in taskList)
                {
                    var result = uiOp.Result;

                    if (!result.IsSuccessStatusCode)
                    {
                        errors++;
                        logFunc("Error " + result.StatusCode.ToString() + " in " + result.RequestMessage.Method?.ToString() + ": " + result.RequestMessage.RequestUri?.ToString());
                    }
                    else
                    {
                        success++;
                        var saved = uiOp.Result.Content;
                        // Update the external id of the matching actuals
                        foreach (var interesting in Program.ActualRequirements.SelectMany(s=> s.ActualRooms))
                        {
                            // The match is by UniqueId, so every program actual with that id takes
                            // the server's ExternalId.
                            if (interesting.UniqueId == saved.UniqueId)
                            {
                                interesting.ExternalId = saved.ExternalId;
                            }
                        }
                    }
                }
                
                foreach (var uiOp in deletingTasks)
                {
                    var result = uiOp.Result;

                    if (!result.IsSuccessStatusCode)
                    {
                        errors++;
                        logFunc("Error " + result.StatusCode.ToString() + " in " + result.RequestMessage.Method?.ToString() + ": " + result.RequestMessage.RequestUri?.ToString());
                    }
                    else
                    {
                        success++;                        
                    }
                }

                logFunc("Sent Actuals to " + _host + " - Success: " + success.ToString() + " Failed: " + errors.ToString());

                // For example, 3 successes and 1 failure throw the message about some issues,
                // while 0 successes and 4 failures throw the message beginning "All 4".
                if (errors > 0)
                {
                    if (success == 0)
                    {
                        throw new ApplicationException("All " + errors.ToString() + " Actuals failed to update at server " + _host + ". Check the journal for more details.");
                    }

                    throw new ApplicationException("Encountered some issues with updating actuals: " + success.ToString() + " succeeded, " + errors.ToString() + " errors. Check the journal for more details.");
                }


            }

        }

        /// <summary>
        /// Runs only on one-to-one projects that have at least one Revit-to-server mapping other
        /// than ActualArea. For each room, updateCustomParameters copies mapped values into the
        /// requirement's custom parameters in memory. When it reports a change, an
        /// UpdateRoomRequirement call is started, and afterwards all calls are waited on for up to
        /// five minutes.
        /// </summary>
        public void SyncBackRoomRequirements(Document doc, IList<ActualRoom> rooms, Action<string> logFunc)
        {
            List<Task<ApiResponse<UpdateRoomRequirement>>> taskList = new List<Task<ApiResponse<UpdateRoomRequirement>>>();

            // Perform one requirement update per actualRoom
            if (Program.ProjectSettings.IsRoomRequirementOneToOne && this.IsSyncToWebRequiredCustomParameters())
            {
                foreach (var room in rooms)
                {
                    var req = Program.ActualRequirements.FirstOrDefault(req => req.Requirement.ExternalId == room.RequirementId);
                    var elem = doc.GetElement(ElemIdUtils.FromLong(room.ElementId));

                    // updateCustomParameters returns true whenever a matching mapping was read,
                    // not only when a value actually changed.
                    if (this.updateCustomParameters(req, room, elem))
                    {
                        var requirementToUpdate = new UpdateRoomRequirement()
                        {
                            ExternalId = req.Requirement.ExternalId,
                            UpdatedDate = DateTime.Now,
                            UpdatedBy = req.Requirement.CreatedBy,
                            NoRooms = req.Requirement.NoRooms,
                            Area = req.Requirement.Area,
                            RoomTypeId = req.Requirement.RoomTypeId,
                            ScenarioId = req.Requirement.ScenarioId,
                            LevelId = req.Requirement.LevelId,
                            FunctionalAreaId = req.Requirement.FunctionalAreaId,
                            DepartmentId = req.Requirement.DepartmentId,
                        };

                        var requirementTask = _api.UpdateRoomRequirement(this.ProjectId, requirementToUpdate);

                        taskList.Add(requirementTask);
                    }
                }

                {
                    var tasks = taskList.ToArray();
                    Task.WaitAll(tasks, TimeSpan.FromMinutes(5));
                }
            }
        }

        /// <summary>
        /// Returns true when any Revit-to-server mapping targets something other than ActualArea,
        /// compared ignoring case; a mapping to "actualarea" alone gives false.
        /// </summary>
        bool IsSyncToWebRequiredCustomParameters()
        {
            // If our settings has anything but "Area" to sync back to the Web, we need to do these updates
            if (_settings.ParameterMappings.Any(m => m.Direction == ParameterMapping.MappingDirectionEnum.RevitToClarity && m.ClarityParam.ToUpper() != "ACTUALAREA"))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Follows the same flow as SyncActualsToWeb, but for FFE actuals, and no server ids are
        /// copied back. The success and failure counts decide which message, if any, is thrown.
        /// </summary>
        internal void SyncFFEActualsToWeb(IList<FFEActual> ffeActualsToSync, Action<string> logFunc)
        {
            List<Task<ApiResponse<FFEActual>>> taskList = new List<Task<ApiResponse<FFEActual>>>();
            List<Task<ApiResponse<string>>> deletingTasks = new List<Task<ApiResponse<string>>>();

            // Store the calls in tasks
            foreach (var ffeActual in ffeActualsToSync)
            {
                switch (ffeActual.Status)
                {
                    case ActualRoom.ActualStatus.Adding:
                        {
                            Task<ApiResponse<FFEActual>> task = _api.AddActualFFE(_settings.ProjectExternalId, ffeActual);

                            taskList.Add(task);
                        };
                        break;

                    case ActualRoom.ActualStatus.Exists:
                        {
                            var task = _api.UpdateActualFFE(_settings.ProjectExternalId, ffeActual);

                            taskList.Add(task);

                        };
                        break;

                    case ActualRoom.ActualStatus.Deleting:
                        {
                            var task = _api.DeleteActualFFE(_settings.ProjectExternalId, ffeActual.ExternalId);
                            deletingTasks.Add(task);
                        };
                        break;
                }
            }

            {
                // Now wait for all of them to finish, and then clean up
                Task[] tasks = taskList.ToArray();
                Task.WaitAll(tasks, TimeSpan.FromMinutes(5));

                // And wait for deleting calls
                tasks = deletingTasks.ToArray();
                Task.WaitAll(tasks, TimeSpan.FromMinutes(5));


                int errors = 0;
                int success = 0;

                // Go through every result and count the successes and errors
                foreach (var uiOp in taskList)
                {
                    var result = uiOp.Result;

                    if (!result.IsSuccessStatusCode)
                    {
                        errors++;
                        logFunc("Error " + result.StatusCode.ToString() + " in " + result.RequestMessage.Method?.ToString() + ": " + result.RequestMessage.RequestUri?.ToString());
                    }
                    else
                    {
                        success++;                        
                    }
                }
                
                foreach (var uiOp in deletingTasks)
                {
                    var result = uiOp.Result;

                    if (!result.IsSuccessStatusCode)
                    {
                        errors++;

                        logFunc("Error " + result.StatusCode.ToString() + " in " + result.RequestMessage.Method?.ToString() + ": " + result.RequestMessage.RequestUri?.ToString());
                    }
                    else
                    {
                        success++;                        
                    }
                }

                logFunc("Sent FFE Actuals to " + _host + " - Success: " + success.ToString() + " Failed: " + errors.ToString());

                if (errors > 0)
                {
                    if (success == 0)
                    {
                        throw new ApplicationException("All " + errors.ToString() + " FFE Actuals failed to update at server " + _host + ". Check the journal for more details.");
                    }

                    throw new ApplicationException("Encountered some issues with updating FFE actuals: " + success.ToString() + " succeeded, " + errors.ToString() + " errors. Check the journal for more details.");
                }

                
            }

        }
        /// <summary>
        /// Maps the element category to its tag category and returns every tag type in it.
        /// Unsupported categories are journaled and give an empty list.
        /// </summary>
        public List<FamilySymbol> GetTagTypes(UIDocument uiDoc, BuiltInCategory cat)
        {
            BuiltInCategory tagCat = BuiltInCategory.INVALID;

            switch (cat)
            {
                case BuiltInCategory.OST_Mass:
                    tagCat = BuiltInCategory.OST_MassTags; break;
                case BuiltInCategory.OST_GenericModel:
                    tagCat = BuiltInCategory.OST_GenericModelTags; break;
                case BuiltInCategory.OST_Rooms:
                    tagCat = BuiltInCategory.OST_RoomTags; break;
                case BuiltInCategory.OST_Areas:
                    tagCat = BuiltInCategory.OST_AreaTags; break;
                default:
                    uiDoc.Document.Application.WriteJournalComment("NOTE: Could not figure out the tag category for " + cat.ToString(), false);
                    return new List<FamilySymbol>();
            }

            FilteredElementCollector collector = new FilteredElementCollector(uiDoc.Document);
            collector.OfClass(typeof(FamilySymbol));           
            collector.OfCategory(tagCat);
            return collector.ToElements().Cast<FamilySymbol>().ToList();
        }

        /// <summary>
        /// Returns the families of the given category with the configured default moved to the
        /// front. The default is the generic model name for OST_GenericModel and the mass name for
        /// any other category. Names are compared ignoring case, and the last matching family wins.
        /// </summary>
        public List<Family> GetFamilies(UIDocument uiDoc, BuiltInCategory cat)
        {
            FilteredElementCollector collector = new FilteredElementCollector(uiDoc.Document);

            var curFamilies = collector.OfClass(typeof(Family)).Cast<Family>().Where(f => f.FamilyCategoryId == ElemIdUtils.FromCategory(cat)).ToList();

            string desiredFamilyName = _settings.MassFamilyName; 

            if (cat == BuiltInCategory.OST_GenericModel)
            {
                desiredFamilyName = _settings.GenericFamilyName;
            }

            // Sort the list to set the default family.
            var desiredIndex = -1;
            if (desiredFamilyName != null)
            {

                for (int i = 0; i < curFamilies.Count; i++)
                {
                    if (curFamilies[i].Name.ToUpper() == desiredFamilyName.ToUpper())
                    {
                        desiredIndex = i;
                    }                   
                }
            }

            if (desiredIndex > -1)
            {
                var fam = curFamilies[desiredIndex];
                curFamilies.RemoveAt(desiredIndex);
                curFamilies.Insert(0, fam);
            }

            return curFamilies;
        }
        /// <summary>
        /// Get the family types for a particular family.
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public List<string> GetFamilyTypes(Family f)
        {
            // Returns the family's type names with the configured default type first. When a
            // ClarityToRevit mapping drives [Family Type], "(AutoSelect)" is put in front of
            // everything. Example: types [A, B, C] with default "b" give [b, A, C], and with that
            // mapping [(AutoSelect), b, A, C].
            var ids = f.GetFamilySymbolIds();

            List<FamilySymbol> symbols = new List<FamilySymbol>();

            foreach (var id in ids)
            {
                symbols.Add(f.Document.GetElement(id) as FamilySymbol);
            }

            var types = symbols.Select(t => t.Name).ToList();

            string desiredFamilyType = _settings.MassFamilyTypeName;

            if (f.FamilyCategoryId.IsBuiltInCategory( BuiltInCategory.OST_GenericModel))
            {
                desiredFamilyType = _settings.GenericFamilyTypeName;
            }
            // Sort the list to set the default family type.
            var desiredIndex = -1;

            if (desiredFamilyType != null)
            {

                for (int i = 0; i < types.Count; i++)
                {
                    if (types[i].ToUpper() == desiredFamilyType.ToUpper())
                    {
                        desiredIndex = i;
                    }                   
                }
            }

            if (desiredIndex > -1)
            {
                types.RemoveAt(desiredIndex);
                types.Insert(0, desiredFamilyType);
            }

            if (_settings.ParameterMappings.Any(m => m.RevitParam == "[Family Type]" && m.Direction == ParameterMapping.MappingDirectionEnum.ClarityToRevit))
            {
                types.Insert(0, "(AutoSelect)");
            }

            return types;
        }

        /// <summary>
        /// Get the current phase of a view.
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <returns>Null if phasing is not applicable, such as this view does not use it.</returns>
        public Phase GetCurrentViewPhase(UIDocument uiDoc)
        {
            // Reads the phase parameter of the active graphical view. When there is no active
            // graphical view, or the view has no phase parameter, the result is null.
            if (uiDoc == null)
                throw new ArgumentNullException("uiDoc");

            if (uiDoc.ActiveGraphicalView == null)
                return null;

            var phasePar = uiDoc.ActiveGraphicalView.get_Parameter(BuiltInParameter.VIEW_PHASE);

            if (phasePar == null)
                return null;
            
            var phaseId = phasePar.AsElementId();

            return uiDoc.Document.GetElement(phaseId) as Phase;

        }

        /// <summary>
        /// Find all family types of the families in the given category.
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="cat"></param>
        /// <returns></returns>
        public List<FamilySymbol> GetAllFamilyTypes(UIDocument uiDoc, BuiltInCategory cat)
        {
            List<FamilySymbol> syms = new List<FamilySymbol>();

            FilteredElementCollector collector = new FilteredElementCollector(uiDoc.Document);

            // Collects every family type of every family in the category, one family after
            // another.
            var families = collector.OfClass(typeof(Family)).Cast<Family>().Where(f => f.FamilyCategoryId == ElemIdUtils.FromCategory(cat)).ToList();

            foreach(var fam in families)
            {
                foreach (var typeId in fam.GetFamilySymbolIds())
                {
                    var fs = (uiDoc.Document.GetElement(typeId) as FamilySymbol);
                    syms.Add(fs);
                }
            }

            return syms;
        }



        /// <summary>
        /// Uses the actuals from the last scan as they are and does not rescan, unlike
        /// GetIncompleteRequirements.
        /// </summary>
        public IList<MissingRequirementVM> GetMissingRequirements()
        {
            List<MissingRequirementVM> ops = new List<MissingRequirementVM>();

            // Go through all requirements and find ones that have NumberOfRoomsActual vs. NoRooms
            var missing = this._program.GetUnmetRequirements();

            foreach (var m in missing)
            {
                ops.Add(new MissingRequirementVM(m, _program));
            }

            return ops;
        }

      
        /// <summary>
        /// Rescans first so that the unmet requirements reflect the current model.
        /// </summary>
        internal IList<IncompleteRequirementVM> GetIncompleteRequirements(UIDocument uiDoc, SpaceController spaceController)
        {
            List<IncompleteRequirementVM> ops = new List<IncompleteRequirementVM>();

            ExternalApp.Log("Rescanning Model...");
            RescanActuals(uiDoc, null);

            // Go through all requirements and find ones that have NumberOfRoomsActual vs. NoRooms
            var missing = this._program.GetUnmetRequirements();

            foreach (var m in missing)
            {
                ops.Add(new IncompleteRequirementVM(m, spaceController));
            }

            return ops;
        }

        /// <summary>
        /// Lists scanned elements that either lack the RequirementId parameter or hold a value that
        /// no requirement has. An unset integer parameter reads as 0, so such elements are reported
        /// as not matching unless some requirement has ReqId 0. A RequirementId parameter with the
        /// wrong storage type still throws.
        /// </summary>
        internal IList<UnmatchedRequirementVM> GetUnmatchedeRequirements(UIDocument uiDoc)
        {
            List<UnmatchedRequirementVM> ops = new List<UnmatchedRequirementVM>();

            ExternalApp.Log("Rescanning Model...");

            var elements = ScanAllElements(uiDoc, false, null);

            foreach (var element in elements)
            {
                var reqParam = GetRequirementIdParam(element, false);

                if (reqParam == null)
                {
                    ops.Add(new UnmatchedRequirementVM(element.Id.AsLong(), this.getCADType(element.Category).ToString(), "", "Missing Requirement Id"));
                    continue;
                }

                int reqValue = reqParam.AsInteger();

                var req = _program.ActualRequirements.FirstOrDefault(a => a.Requirement.ReqId == reqValue);

                if (req == null)
                {
                    ops.Add(new UnmatchedRequirementVM(element.Id.AsLong(), this.getCADType(element.Category).ToString(), reqValue.ToString(),  "Requirement Id Does not match to a Requirement"));
                }

                
            }


            return ops;
        }

        internal IList<AdjacencyRuleVM> GetAdjacencyRules()
        {
            List<AdjacencyRuleVM> ops = new List<AdjacencyRuleVM>();

            foreach (var rule in this._program.AdjacencyRules)
            {
                ops.Add(new AdjacencyRuleVM(rule, Program));
            }

            return ops;
        }

        /// <summary>
        /// Rescans the model, which both branches do, and returns one row per actual room under
        /// each requirement.
        /// </summary>
        public IList<ActualToPlannedRequirementVM> GetActualVsPlannedRequirements(UIDocument uiDoc, SpaceController c)
        {
            List<ActualToPlannedRequirementVM> ops = new List<ActualToPlannedRequirementVM>();

            if (_settings == null)
            {
                throw new ApplicationException("The settings have not been defined?");
            }

            if (String.IsNullOrEmpty(_settings.ProjectExternalId))
            {
                throw new ApplicationException("The project connection has not been set?");
            }

            if (_program == null)
            {
                throw new ApplicationException("The program is not yet known?");
            }

            var modelHash = getModelRefId(uiDoc.Document);


            if (_program.NumberOfRooms == 0)
            {
                ExternalApp.Log("Scanning Model...");
                RescanActuals(uiDoc, null);
            }
            else
            {         
                // Make sure we have an up to date scan.
                ExternalApp.Log("Rescanning Model...");
                RescanActuals(uiDoc, null);
            }

            ExternalApp.Log("Analyzing vs. Model");

            uiDoc.Document.Application.WriteJournalComment("Analyzing Space Program vs. Model for " + _program.TempProgramGuid, false);

            foreach (var req in _program.ActualRequirements)
            {
                foreach (var actr in req.ActualRooms)
                {
                    ops.Add(new ActualToPlannedRequirementVM(actr, req, c));
                }
            }

            return ops;
        }


        /// <summary>
        /// Writes one element's RequirementId in its own transaction. GetRequirementIdParam throws
        /// before the value is set if the parameter is missing or is not an integer.
        /// </summary>
        internal void UpdateElementRequirementId(UIDocument uiDoc, long elementId, int requirementId)
        {
            Transaction transaction = new Transaction(uiDoc.Document, "Updating Element Requirement Id");
            transaction.Start();

            var sourceElement = uiDoc.Document.GetElement(ElemIdUtils.FromLong(elementId));

            var parameter = SpaceController.GetRequirementIdParam(sourceElement);

            if (parameter == null)
                throw new ApplicationException("The required parameter RequirementId does not exist on " + sourceElement.Category.Name + "?");

            parameter.Set(requirementId);

            transaction.Commit();

        }

        /// <summary>
        /// Takes the first parameter named RequirementId. A missing parameter throws unless
        /// throwIfMissing is false, in which case null is returned. A parameter with any storage
        /// type other than integer throws either way.
        /// </summary>
        internal static Parameter GetRequirementIdParam(Element element, bool throwIfMissing = true)
        {
            var param = element.GetParameters(REQ_ID_PARAM).FirstOrDefault();

            if (param == null)
            {
                if (!throwIfMissing)
                    return null;

                throw new ApplicationException("The required parameter "+REQ_ID_PARAM+" does not exist on " + element.Category.Name + "?");
            }

            if (param.StorageType != StorageType.Integer)
                throw new ApplicationException("The requirement parameter "+REQ_ID_PARAM+" exists on "+element.Category.Name+", but is the wrong type. It must be an integer!");

            return param;
        }

        /// <summary>
        /// Metric projects divide by 10.764, so 107.64 becomes 10. Otherwise, or when there is no
        /// program, the value is returned unchanged.
        /// </summary>
        public double ConvertSquareUnits(double squareValueInFeets)
        {
            return Program != null && Program.ProjectSettings.Units == "Metric" ? squareValueInFeets / 10.764 : squareValueInFeets;
        }

        /// <summary>
        /// The order is rooms, areas, masses, then generic models. A category with no parameter
        /// mapping contributes nothing, and currentLevel limits the results to the active view's
        /// level.
        /// </summary>
        public List<Element> ScanAllElements(UIDocument uiDoc, bool currentLevel, Action<string> logFunc)
        {
            var ret = new List<Element>();

            var rooms = getRooms(uiDoc, currentLevel);
            ret.AddRange(rooms);

            var areas = getAreas(uiDoc, currentLevel);
            ret.AddRange(areas);

            var masses = getElements(uiDoc, BuiltInCategory.OST_Mass, currentLevel);
            ret.AddRange(masses);

            var generics = getElements(uiDoc, BuiltInCategory.OST_GenericModel, currentLevel);
            ret.AddRange(generics);

            if (logFunc != null)
            {            
                logFunc.Invoke($"Space Programming Model Contents: Rooms: {rooms.Count} Areas: {areas.Count} Masses: {masses.Count} Generics: {generics.Count}");
            }
            
            return ret;
        }

        /// <summary>
        /// The version text is the major number, plus the minor number when it is above zero: 4.0
        /// gives "4" and 4.2 gives "4.2". The suffix is appended after the fixed documentation
        /// address.
        /// </summary>
        public static string GetHelpUrl(string suffix)
        {
            Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            string ver = v.Major.ToString();
            if (v.Minor > 0)
                ver += "." + v.Minor.ToString();

            return @"https://docs.contoso.example/Documentation/Clarity/" + ver + "/index.htm#t=" + suffix;
        }

        /// <summary>
        /// Rebuilds all actuals from the model: it clears them, then evaluates every scanned
        /// element. An element without the RequirementId parameter throws out of EvaluateElement,
        /// which leaves the actuals only partly rebuilt.
        /// </summary>
        public void RescanActuals(UIDocument uiDoc, Action<string> logFunc = null)
        {            
            _program.ClearActuals();

            foreach (var element in ScanAllElements(uiDoc, false, logFunc))
            {
                EvaluateElement(element, false);
            }

            int cnt = _program.NumberOfRooms;

            if (logFunc != null)
                logFunc("# of Total Rooms in Model: " + cnt.ToString());
        }

        /// <summary>
        /// Links one element to the requirement whose ReqId equals the element's RequirementId
        /// value; a value matching no requirement is ignored. The parameter must exist, but its
        /// storage type is not checked here.
        /// </summary>
        public void EvaluateElement(Element e, bool justCreated)
        {
            var reqParam = e.GetParameters(REQ_ID_PARAM).FirstOrDefault();

            if (reqParam == null)
            {
                throw new ApplicationException("The requirement id parameter: " +REQ_ID_PARAM+" was not found on this "+e.Category.Name+" element (" + e.Id?.ToString() + ")?");
            }

            int reqValue = reqParam.AsInteger();

            var req = _program.ActualRequirements.FirstOrDefault(a => a.Requirement.ReqId == reqValue);

            if (req != null)
            {
                matchAndUpdate(req, e, justCreated);
            }
        }

        /// <summary>
        /// For each program level that has a mapping, copies the mapping's Revit level name into
        /// RevitLevel when it differs. Only the changed levels are sent to the server, with one
        /// blocking call each.
        /// </summary>
        public void UpdateLevelMapping(IList<LevelMapping> maps)
        {
            List<ClarityAPI.Space.Level> levelsToSave = new List<ClarityAPI.Space.Level>();

            // We could iterate over the requirements themselves, but this can be more performant considering the in-memory levels collection should be much smaller.
            foreach (var level in _program.Levels)
            {
                var map = maps.FirstOrDefault(m => m.ProgramLevelId == level.ExternalId);

                if (map != null)
                {
                    // We need to update this level or we would end up saving things that didn't change back to the server
                    if (map.LevelName != level.RevitLevel)
                    {
                        level.RevitLevel = map.LevelName;
                        levelsToSave.Add(level);
                    }
                }

            }

            // Save them
            if (levelsToSave.Count > 0)
            {
                foreach (var level in levelsToSave)
                {
                    var task = _api.UpdateLevel(_settings.ProjectExternalId, level);

                    task.Wait();
                    var test = task.Result.IsSuccessStatusCode;
                }
            }
        }

        public void ElementAddNotification(Element e)
        {

        }
        public void ElementDeleteNotification(ElementId id)
        {
        }
        public void ElementChangeNotification(Element e)
        {
        }

        /// <summary>
        /// Rebuilds the program in place. The existing ActualProgram object is cleared and
        /// refilled, so references to it held elsewhere see the new data. A fresh API client is
        /// created first from the current host and auth values.
        /// </summary>
        public async Task RefreshProgramFromAPI()
        {
            _api = ServiceFactory.CreateClaritySpaceAPI(_host, _useSSL, _auth);

            var director = new ProgramBuilder(_api, _settings.ProjectExternalId, msg => Trace.WriteLine(msg));

            _program.ClearData();

            await director.Build(this._program);
        }
        /// <summary>
        /// Lists the server field names a mapping can use. The fixed names are the ones
        /// getClarityValue recognises. Custom parameters follow, sorted by category and then name,
        /// as "RoomType.X" or "RoomRequirement.X" (both spellings of each category are accepted)
        /// and as "Unknown.X" for any other category. Example: "Finish" in "Room Types" gives
        /// "RoomType.Finish".
        /// </summary>
        public IList<string> GetClarityFields()
        {
            List<string> ret = new List<string>();
            ret.Add("TargetArea");
            ret.Add("TargetAreaSide");
            ret.Add("ActualArea");
            ret.Add("RoomType.Name");
            ret.Add("Department");
            ret.Add("DepartmentNumber");
            ret.Add("FullDepartmentNumber");
            ret.Add("FunctionalArea.Name");
            ret.Add("NumberOfRooms");

            if (_program != null)
            {
                foreach (var param in _program.CustomParameters.OrderBy(p => p.CategoryName).ThenBy(p => p.Name))
                {
                    string category = "Unknown";

                    switch (param.CategoryName)
                    {
                        case "RoomTypes":
                        case "Room Types":
                            category = "RoomType"; break;
                        case "RoomRequirements":
                        case "Room Requirements":
                            category = "RoomRequirement"; break;
                    }

                    ret.Add(category + "." + param.Name);
                }

            }

            return ret;
        }
       

        /// <summary>
        /// Creates the API client and loads the program. CreateAsync awaits this before returning,
        /// so a controller obtained from it never has a null _program or _api.
        /// </summary>
        async Task<SpaceController> initializeAsync()
        {
            _api = ServiceFactory.CreateClaritySpaceAPI(_host, _useSSL, _auth);

            var director = new ProgramBuilder(_api, _settings.ProjectExternalId, msg => Trace.WriteLine(msg));

            var prog = await director.Build();

            _program = prog;

            return this;
        }

        /// <summary>
        /// Create the actual for an element matched to a requirement and update its parameters.
        /// </summary>
        /// <param name="actualReq"></param>
        /// <param name="e"></param>
        private void matchAndUpdate(ActualRequirement actualReq, Element e, bool justCreated)
        {
            // The model hash prefixes UniqueId, which keeps records of different models apart. The
            // same "hash:id" form is the key application_DocumentChanged uses to find deleted
            // elements in the cache.
            var modelHash = this.getModelRefId(e.Document);

            // Example: model hash 1234 and element id 567 give UniqueId "1234:567".
            var actual = new ActualRoom()
            {
                CADType = getCADType(e.Category),
                CADIdentifier = e.UniqueId,
                MatchingRequirementId = actualReq.Requirement.ReqId,
                ElementId = e.Id.AsLong(),
                RequirementId = actualReq.Requirement.ExternalId,
                UniqueId =  $"{modelHash}:{e.Id.ToString()}",
                ModelRefId = modelHash

            };
            actual.Area = getArea(e);

            // Level holds the program level's ExternalId, or null when no program level matches
            // the Revit level by name.
            actual.Level = GetLevel(e);
            
            actualReq.AddRoom(actual);
            // Mappings that write into Revit run only when the document is modifiable at this
            // point; a scan made outside a transaction only reads values.
            updateParameters(e.Document.IsModifiable, actualReq, actual, e, justCreated);
        }

        /// <summary>
        /// Maps the element's built-in category to its CAD type; any other category throws.
        /// </summary>
        private ActualRoom.CADTypeEnum getCADType(Category cat)
        {
            long catId = cat.Id.AsLong();

            if (catId == (long)BuiltInCategory.OST_Areas)
                return ActualRoom.CADTypeEnum.Area;
            else if (catId == (long)BuiltInCategory.OST_Rooms)
                return ActualRoom.CADTypeEnum.Room;
            else if (catId == (long)BuiltInCategory.OST_GenericModel)
                return ActualRoom.CADTypeEnum.GenericModel;
            else if (catId == (long)BuiltInCategory.OST_Mass)
                return ActualRoom.CADTypeEnum.Mass;

            throw new ApplicationException("Unexpected element category: " + cat.Name);
        }

        private void onProjectSet()
        {

        }
      
        /// <summary>
        /// Rooms always use Room.Area. Other elements first try an ActualArea mapping, read from a
        /// parameter of the mapped storage type, and then fall back to category rules: masses use
        /// the floor area of their first mass level data, and areas use Area.Area. Generic models
        /// without a usable mapping, and masses without level data, throw.
        /// </summary>
        private double getArea(Element e)
        {
            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Rooms))
            {
                return (e as Room).Area;
            }

            // First try a mapping
            var map = this._settings.ParameterMappings.FirstOrDefault(m => m.ClarityParam.ToUpper() == "ACTUALAREA" && m.Direction == ParameterMapping.MappingDirectionEnum.RevitToClarity);

            if (map != null)
            {
                var param = e.GetParameters(map.RevitParam).FirstOrDefault(p => p.StorageType == map.StorageType);

                if (param != null)
                {
                    return param.AsDouble();
                }
            }
            
            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Mass))
            {
                // The first mass level data id
                var massLevelId = MassInstanceUtils.GetMassLevelDataIds(e.Document, e.Id).FirstOrDefault();// Of the ids that are associated with these mass data levels, we should probably just take the first one?

                // The first id is used, and ids of 0 or below count as none.
                if (massLevelId != null && massLevelId.AsLong() > 0)
                {
                    return (e.Document.GetElement(massLevelId) as Autodesk.Revit.DB.Analysis.MassLevelData).NLevelFafArea;
                }                
            }
            else if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_GenericModel))
            {                
            }
            else if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Areas))
            {
                return (e as Area).Area;
            }
            else if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Rooms))
            {
                return (e as Room).Area;
            }

            throw new ApplicationException("Unable to determine how to get the area associated with " + e.Category.Name + " " + e.Name + " (Id=" + e.Id?.ToString() + ") - please set up a parameter mapping to area?");
        }

        /// <summary>
        /// Finds the element's Revit level by category rules, then returns the ExternalId of the
        /// program level whose RevitLevel matches that level's name, ignoring case. It journals and
        /// returns null when no Revit level is found or when no program level matches.
        /// </summary>
        public string GetLevel(Element e)
        {
            Element lev = null;

            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Rooms))
            {
                var room = e as Room;
                lev = room.Level;
            }

            // The first mass level data id
            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Mass))
            {
                var massLevelId = MassInstanceUtils.GetMassLevelDataIds(e.Document, e.Id).FirstOrDefault();// Of the ids that are associated with these mass data levels, we should probably just take the first one?

                if (massLevelId != null && massLevelId.AsLong() > 0)
                {
                    var massData = e.Document.GetElement(massLevelId) as Autodesk.Revit.DB.Analysis.MassLevelData;

                    if (massData != null)
                    {
                        lev = e.Document.GetElement(massData.LevelId) as Level;
                    }
                }
            }

            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_GenericModel) && e is FamilyInstance)
            {
                // Generic model instances use their own level, or else GetLevel with the Z of
                // their location point.
                lev = e.Document.GetElement(e.LevelId);

                if (lev == null)
                {
                    var loc = e.Location as LocationPoint;

                    if (loc != null)
                    {
                        var pt = loc.Point;
                        lev = GetLevel(e.Document, e, loc.Point.Z);
                    }
                }
            }

            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Areas))
            {
                var area = e as Area;
                lev = area.Level;
            }

            if (lev != null)
            {
                if (_program.Levels != null)
                {
                    var level = _program.Levels.FirstOrDefault(d => d.RevitLevel != null && d.RevitLevel.ToUpperInvariant() == lev.Name.ToUpperInvariant());
                    if (level != null)
                    {
                        return level.ExternalId;
                    }
                    e.Document.Application.WriteJournalComment("Note: no program level found that matched level " + lev.Name, false);
                }
            }
            else
            {
                e.Document.Application.WriteJournalComment("Could not figure out a Revit level that went with " + e.Category.Name + " " + e.Name + " Id: " + e.Id.ToString(), false);
            }


            return null;
        }

        /// <summary>
        /// Follows the same category rules as GetLevel, but returns the Revit Level itself, or null
        /// when none is found. A category outside the four tracked ones returns null.
        /// </summary>
        public Level GetLevelElement(Element e)
        {
            Level lev = null;

            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Rooms))
            {
                var room = e as Room;
                lev = room.Level;
                return lev;
            }

            // The first mass level data id
            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Mass))
            {
                var massLevelId = MassInstanceUtils.GetMassLevelDataIds(e.Document, e.Id).FirstOrDefault();// Of the ids that are associated with these mass data levels, we should probably just take the first one?

                if (massLevelId != null && massLevelId.AsLong() > 0)
                {
                    var massData = e.Document.GetElement(massLevelId) as Autodesk.Revit.DB.Analysis.MassLevelData;

                    if (massData != null)
                    {
                        lev = e.Document.GetElement(massData.LevelId) as Level;
                        return lev;
                    }
                }   
            }  
            
            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_GenericModel)  && e is FamilyInstance)
            {
                lev = e.Document.GetElement(e.LevelId) as Level;

                if (lev == null)
                {
                    var loc = e.Location as LocationPoint;

                    if (loc != null)
                    {
                        var pt = loc.Point;
                        return GetLevel(e.Document, e, loc.Point.Z);
                    }
                }
            }

            if (e.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Areas))
            {
                var area = e as Area;
                lev = area.Level;
                return lev;
            }
           
            return lev;
        }

        public List<ParameterMapping> GetParameterMappings()
        {
            return _settings.ParameterMappings;
        }

            

        /// <summary>
        /// Applies every parameter mapping whose category matches the element. ClarityToRevit
        /// mappings write the program value into the element or its type, and they are skipped when
        /// okToModifyRevit is false. Mappings flagged OnlyOnCreate run only when justCreated is
        /// true. RevitToClarity mappings only update room.Area, and only when their target is
        /// ActualArea, reading a parameter of the mapped storage type.
        /// </summary>
        private void updateParameters(bool okToModifyRevit, ActualRequirement req, ActualRoom room, Element e, bool justCreated)
        {
            foreach (var p in this._settings.ParameterMappings)
            {
                if (e.Category.Id.AsLong() == p.CategoryId)
                {
                    if (p.OnlyOnCreate && !justCreated)
                        continue;

                    if (!okToModifyRevit && p.Direction == ParameterMapping.MappingDirectionEnum.ClarityToRevit)
                        continue;

                    if (p.ClarityParam == null)
                    {
                        ExternalApp.Log("NOTE: a Parameter Mapping has a null Clarity parameter: "+p?.ToString());
                        continue;
                    }

                    if (p.RevitParam == null)
                    {
                        ExternalApp.Log("NOTE: a parameter mapping has a null Revit parameter: " + p?.ToString());
                        continue;
                    }

                    // One-way only - better not let people modify this, lol
                    if (p.Direction == ParameterMapping.MappingDirectionEnum.ClarityToRevit)
                    {
                        // The pseudo parameter [Family Type] switches the element to a type named
                        // after the value instead of writing a parameter.
                        if (p.RevitParam.ToUpper() == "[FAMILY TYPE]")
                        {
                            this.changeFamilyType(e, p, req);
                        }
                        else
                        {
                            var param = e.GetParameters(p.RevitParam).FirstOrDefault();

                            // An instance without the parameter falls back to its type, so the
                            // written value then applies to every instance of that type.
                            if (param == null) // if this is a family instance, it may be on the type?
                            {
                                var typeId = e.GetTypeId();

                                if (typeId != ElementId.InvalidElementId)
                                {
                                    param = e.Document.GetElement(typeId).GetParameters(p.RevitParam).FirstOrDefault();

                                }
                            }

                            if (param == null)
                            {
                                ExternalApp.Log("Revit Parameter " + p.RevitParam + " is not found on element: " + e.Name);
                            }
                            else
                            {
                                // getClarityValue returns null for unknown names and failed
                                // lookups; a null value is logged and nothing is written.
                                var val = this.getClarityValue(req, p.ClarityParam);
                                var good = true;

                                if (val != null)
                                {
                                    if (param.IsReadOnly)
                                    {
                                        ExternalApp.Log("NOTE: Revit Parameter " + p.RevitParam + " on " + e.Name + ": " + e.Id?.ToString() + " is READ ONLY.");
                                    }
                                    else
                                    {
                                        switch (param.StorageType)
                                        {
                                            case StorageType.Double:
                                                double dub = Convert.ToDouble(val);
                                                dub = ConvertToInternalUnitsIfMetric(param, dub);
                                                good = param.Set(dub);
                                                break;
                                            case StorageType.Integer:
                                                // Yes or true map to 1 and no or false map to 0, in
                                                // any letter case; other values must already parse
                                                // as integers. Example: "True" becomes 1.
                                                string valStr = val.ToString().ToUpper();

                                                // Just support these two for now
                                                if (valStr == "YES" || valStr == "TRUE")
                                                    val = "1";

                                                if (valStr == "NO" || valStr == "FALSE")
                                                    val = "0";

                                                int i = Convert.ToInt32(val);
                                                good = param.Set(i);
                                                break;
                                            case StorageType.ElementId:

                                                // Element id parameters are set by name. Materials
                                                // are looked up, or created, by name; any other
                                                // element id parameter must be a key schedule
                                                // parameter with a key of that name.
                                                if (param.Definition.GetDataType() == SpecTypeId.Reference.Material)
                                                {
                                                    changeMaterial(req, e, p.ClarityParam, param, val.ToString());
                                                }
                                                else
                                                {
                                                    if (setAKeySchedule(req, e, p.ClarityParam, param, val.ToString()))
                                                    {
                                                        good = true;
                                                    }
                                                    else
                                                    {
                                                        ExternalApp.Log("Revit Parameter " + p.RevitParam + " is of type " + param.Definition.GetDataType().ToString() + " and we cannot handle it?");
                                                    }
                                                }
                                                break;
                                            case StorageType.String:
                                                good = param.Set(val.ToString());
                                                break;
                                            default:
                                                break;
                                        }

                                        // good starts true, so the material branch and unhandled
                                        // storage types never reach this message; a failed key
                                        // schedule lookup logs its own lines.
                                        if (!good)
                                        {
                                            ExternalApp.Log("Unable to successfully update parameter " + param.Definition.Name + " to " + val + " on element " + e.Id?.ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    ExternalApp.Log("Unable to set parameter for " + param.Definition.Name + " value is null?");
                                }
                            }
                        }
                    }
                    else // RevitToClarity 
                    {
                        // Only a parameter with the mapped storage type is read, so a same-named
                        // parameter of another type counts as missing and is journaled.
                        var param = e.GetParameters(p.RevitParam).FirstOrDefault(par => par.StorageType == p.StorageType);
                        if (param != null)
                        {
                            // ActualArea is a special case - it is only parameter we will currently support
                            if (p.ClarityParam.ToUpper() == "ACTUALAREA")
                            {
                                room.Area = param.AsDouble();
                            }

                        }
                        else
                        {
                            e.Document.Application.WriteJournalComment("SpaceProgramming: Unable to update element " + e.Category.Name + ": " + e.Name + " because parameter " + p.RevitParam + " did not exist.", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only on one-to-one projects. For each Revit-to-server mapping named
        /// RoomRequirement.X whose parameter is present on the element, it copies the value into
        /// the requirement's custom parameter X, creating the entry when absent. Doubles go through
        /// ExtractNumber on the display string. It returns true as soon as any such value was read.
        /// </summary>
        private bool updateCustomParameters(ActualRequirement req, ActualRoom room, Element e)
        {

            bool didChange = false;

            // Perform one requirement update per actualRoom
            if (Program.ProjectSettings.IsRoomRequirementOneToOne)
            {
                foreach (var p in this._settings.ParameterMappings)
                {
                    if (p.Direction == ParameterMapping.MappingDirectionEnum.RevitToClarity)
                    {
                        var param = e.GetParameters(p.RevitParam).FirstOrDefault();

                        // Our convention is a special way to say RoomRequirement.
                        if (param != null && p.ClarityParam.ToUpper().Contains("ROOMREQUIREMENT."))
                        {
                            // Takes the text after the first dot, so "RoomRequirement.Finish"
                            // gives "Finish".
                            var dotPos = p.ClarityParam.IndexOf('.');
                            var paramName = p.ClarityParam.Substring(dotPos + 1);

                            if (req.Requirement.CustomParameters == null)
                            {
                                req.Requirement.CustomParameters = new List<CustomParameterValue>();
                            }

                            // Only custom parameters in the "RoomRequirements" category qualify,
                            // and the name is matched ignoring case.
                            CustomParameter customParam = Program.CustomParameters.Where(c => c.CategoryName == "RoomRequirements" && c.Name.ToUpper() == paramName.ToUpper()).FirstOrDefault();
                            if (customParam == null)
                            {
                                ExternalApp.Log("Custom Parameter was null in Sync Back Room Requirements: " + paramName);
                                continue;
                            }

                            // Existing values are matched by exact, case-sensitive name.
                            var customParamValue = req.Requirement.CustomParameters.FirstOrDefault(m => m.Name == customParam.Name);

                            var createNew = false;
                            if (customParamValue == null)
                            {
                                customParamValue = new CustomParameterValue()
                                {                                   
                                    Name = customParam.Name,
                                    DataType = customParam.DataType,
                                    ExternalId = customParam.ExternalId,
                                };

                                createNew = true;
                            }
                            
                            switch (param.StorageType)
                            {
                                case StorageType.Double:
                                    customParamValue.Value = ExtractNumber(param.AsValueString());
                                    didChange = true;
                                    break;
                                case StorageType.String:
                                    customParamValue.Value = param.AsString();
                                    didChange = true;
                                    break;
                                case StorageType.Integer:
                                    customParamValue.Value = param.AsInteger().ToString();
                                    didChange = true;
                                    break;
                                case StorageType.ElementId:
                                    customParamValue.Value = param.AsValueString();
                                    didChange = true;
                                    break;
                            }

                            // A new entry is kept only when a value was read; existing entries are
                            // updated in place, even to null.
                            if (customParamValue.Value != null)
                            {
                                if (createNew)
                                {
                                    req.Requirement.CustomParameters.Add(customParamValue);                                    
                                }
                            }

                        }
                    }
                }
            }

            return didChange;
        }

        /// <summary>
        /// Keeps digits plus the current culture's decimal separator and negative sign. With '.' as
        /// the separator, "-3.25 ft" becomes "-3.25" and "1,234.5 m" becomes "1234.5".
        /// </summary>
        private static string ExtractNumber(string input)
        {
            return new string(input.Where(c => Char.IsDigit(c) || c.ToString() == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator || c.ToString() == CultureInfo.CurrentCulture.NumberFormat.NegativeSign).ToArray());
        }


        /// <summary>
        /// Imperial projects pass values through unchanged. Any other unit setting multiplies
        /// lengths by 3.281 and areas by 10.764 before writing, so 2.0 becomes 6.562 for a length
        /// parameter. Other data types are left unchanged.
        /// </summary>
        private double ConvertToInternalUnitsIfMetric(Parameter revitParam, double valDouble)
        {
            if (Program.ProjectSettings.Units == "Imperial")
            {
                return valDouble;
            }

            if (revitParam.Definition.GetDataType() == SpecTypeId.Length)
            {
               return valDouble * 3.281;
            }

            if (revitParam.Definition.GetDataType() == SpecTypeId.Area)
            {
                return valDouble * 10.764;
            }

            return valDouble;
        }

        /// <summary>
        /// Update key schedule parameter. It sets the element Id of the schedule key whose name matches the value to the parameter.
        /// </summary>
        /// <param name="req"></param>
        /// <param name="elem"></param>
        /// <param name="clarityParam"></param>
        /// <param name="parm"></param>
        /// <param name="v"></param>
        private bool setAKeySchedule(ActualRequirement req, Element elem, string clarityParam, Parameter parm, string v)
        {
            //See if this parameter would be associated with a key schedule. If so, then we need to update the lookup the key
            // See: http://www.revitapi.com/category/elements/schedule/key-schedule/

            var collector = new FilteredElementCollector(elem.Document);
            collector.OfClass(typeof(ViewSchedule));

            // The key schedule chosen is the one for the element's category whose key parameter
            // name equals this parameter's name, ignoring case.
            var sched = collector.ToElements().Cast<ViewSchedule>().FirstOrDefault(s => s.Definition.IsKeySchedule && s.Definition.CategoryId == elem.Category.Id && s.KeyScheduleParameterName.ToUpper() == parm.Definition.Name.ToUpper());

            if (sched != null)
            {
                // Ok, this is the right schedule, all we have to do is find the key in here that matches.
                FilteredElementCollector collector2 = new FilteredElementCollector(elem.Document, sched.Id);
                // Non-type elements collected in the schedule view are checked in turn, and the
                // first whose name matches the value, ignoring case, is assigned.
                collector2.WhereElementIsNotElementType();

                foreach (Element e in collector2.ToElements())
                {
                    if (e.Name.ToUpper() == v.ToUpper())
                    {
                        return parm.Set(e.Id);
                    }
                }

                ExternalApp.Log("Found a matching key schedule: " + sched.Name + " but did not find a matching key called " + v);
                return false;
            }

            ExternalApp.Log("This is not a key schedule parameter.");
            return false;
        }

        /// <summary>
        /// See: http://www.revitapi.com/category/elements/material/
        /// </summary>
        /// <param name="req"></param>
        /// <param name="e"></param>
        /// <param name="clarityParam"></param>
        /// <param name="revitParam"></param>
        /// <param name="name1"></param>
        private void changeMaterial(ActualRequirement req, Element e, string clarityParam, Parameter revitParam, string name1)
        {
            // Set when the source material is only the first material in the document; only in
            // that case is the solid fill pattern applied below.
            bool setDefault = false;

            // An existing material with that name, ignoring case, is assigned as it is. Otherwise
            // a new material is made by duplicating a source material.
            var match = lookupElementByName(e.Document, typeof(Material), name1);

            if (match != null)
            {
                if (!revitParam.Set(match.Id))
                {
                    ExternalApp.Log("Unable to set material parameter " + revitParam.Definition.Name + " to " + match.Name);
                }
            }
            else
            {
                // Create the paint
                ExternalApp.Log("Need to create a new material " + name1);
                                
                var matId = revitParam.AsElementId();

                // The source material is taken in this order: the parameter's current material,
                // then the category's material, then the first material in the document.
                if (matId == ElementId.InvalidElementId)
                {
                    // Try the category default
                    if (e.Category.Material != null)
                    {
                        matId = e.Category.Material.Id;
                    }
                    else
                    {
                        var collector = new FilteredElementCollector(e.Document);
                        matId = collector.OfClass(typeof(Material)).FirstElementId();
                        setDefault = true;
                    }
                }
                var source = e.Document.GetElement(matId) as Autodesk.Revit.DB.Material;

                // Duplicate can use name1 because the lookup above found no material with that
                // name.
                var newMat = source.Duplicate(name1);

                // Auto update material foreground and background pattern color if this is a department
                if (clarityParam.ToUpper() == "DEPARTMENT")
                {
                    var dept = req.Program.Departments.FirstOrDefault(d => d.Name.ToUpper() == name1.ToUpper());

                    if (dept != null && !string.IsNullOrEmpty(dept.Color))
                    {
                        // The department colour string is parsed by WPF's ColorConverter, for
                        // example "#FF0000"; a string it cannot parse throws.
                        System.Windows.Media.Color color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(dept.Color);

                        var colorObj = new Autodesk.Revit.DB.Color(color.R, color.G, color.B);

                        // Both the cut and the surface foreground pattern colours take the
                        // department colour.
                        newMat.CutForegroundPatternColor = colorObj;
                        newMat.SurfaceForegroundPatternColor = colorObj;

                        // Also make sure we set the solid fill here now
                        if (setDefault)
                        {
                            var solidFill = lookupElementByName(e.Document, typeof(FillPatternElement), "<Solid fill>");

                            if (solidFill != null)
                            {
                                newMat.CutForegroundPatternId = solidFill.Id;
                                newMat.SurfaceForegroundPatternId = solidFill.Id;
                            }
                        }

                        // Also need to set the shaded color
                        if (newMat.AppearanceAssetId != ElementId.InvalidElementId)
                        {
                            // Materials that have an appearance asset also get the shaded colour
                            // and use the render appearance for shading.
                            newMat.Color = colorObj;
                            newMat.UseRenderAppearanceForShading = true;

                            // Find the appearance aset
                            var appear = e.Document.GetElement(newMat.AppearanceAssetId) as AppearanceAssetElement;

                            if (appear != null)
                            {
                                // Find an appearance asset named this name.
                                var appear2 = lookupElementByName(e.Document, typeof(AppearanceAssetElement), name1);

                                // An appearance asset already named after the material is reused.
                                // Otherwise the current asset is duplicated under that name and
                                // tinted.
                                if (appear2 == null)
                                {
                                    var newAsset = appear.Duplicate(name1);
                                    newMat.AppearanceAssetId = newAsset.Id;

                                    var a = newAsset.GetRenderingAsset();
                                    // Changes to the asset go through an edit scope and take
                                    // effect when Commit is called.
                                    using (Autodesk.Revit.DB.Visual.AppearanceAssetEditScope scope = new Autodesk.Revit.DB.Visual.AppearanceAssetEditScope(newAsset.Document))
                                    {
                                        Autodesk.Revit.DB.Visual.Asset asset = scope.Start(newAsset.Id);

                                        // Find the tint properties and set it which may not be defined in the type?
                                        var prop = asset.FindByName("common_Tint_color") as Autodesk.Revit.DB.Visual.AssetPropertyDoubleArray4d;

                                        // The existing ones for plastic colors don't have this?
                                        if (prop != null)
                                        {
                                            prop.SetValueAsColor(colorObj);
                                        }

                                        // Find the diffuse properties and set it
                                        prop = asset.FindByName("generic_diffuse") as Autodesk.Revit.DB.Visual.AssetPropertyDoubleArray4d;

                                        if (prop != null)
                                        {
                                            prop.SetValueAsColor(colorObj);
                                        }

                                        scope.Commit(true);
                                    }

                                }
                                else
                                {
                                    // we should set the existing one to the material
                                    newMat.AppearanceAssetId = appear2.Id;
                                }
                            }
                        }
                    }
                }

                if (!revitParam.Set(newMat.Id))
                {
                    ExternalApp.Log("Unable to set material parameter " + revitParam.Definition.Name + " to " + newMat.Name);
                }

            }

        }

        /// <summary>
        /// Looks for a valid type of the element named like the program value, ignoring case, and
        /// switches to it. When there is none, it duplicates the element's current type under that
        /// name and switches to the copy. A null value is journaled and nothing changes.
        /// </summary>
        private void changeFamilyType(Element e, ParameterMapping p, ActualRequirement req)
        {
            var name1 = getClarityValue(req, p.ClarityParam);

            if (name1 == null)
            {
                e.Document.Application.WriteJournalComment("Cannot update SpaceProgramming Element: " + e.Category.Name+": "+e.Name+": because Clarity Parameter is null: " + p.ClarityParam,false);
                return;
            }
            
            // See if any type of this instance has that name
            foreach (var typeId in e.GetValidTypes())
            {
                var typ = e.Document.GetElement(typeId);

                if (typ != null && typ.Name.ToUpper() == name1.ToString().ToUpper())
                {
                    e.ChangeTypeId(typeId);
                    return;
                }
            }

            // Fail case we just change the name of the default? This can create a lot of types.
            var curTypeId = e.GetTypeId();

            if (curTypeId == ElementId.InvalidElementId)
                return;
            
            var curType = e.Document.GetElement(curTypeId) as ElementType;
               
            var newTyp = curType.Duplicate(name1.ToString());
            e.ChangeTypeId(newTyp.Id);
            return;
        }

        /// <summary>
        /// Returns the first element of the given class whose name matches, ignoring case, or null.
        /// </summary>
        private Element lookupElementByName(Document document, Type type, string v)
        {
            var collector = new FilteredElementCollector(document);
            collector.OfClass(type);

            foreach (var elem in collector.ToElements())
            {
                if (elem.Name.ToUpper() == v.ToUpper())
                {
                    return elem;
                }
            }

            return null;
        }
        /// <summary>
        /// Resolves a mapping's server field for a requirement. Fixed names are matched ignoring
        /// case. "RoomType.X" and "RoomRequirement.X" read custom parameter X from the
        /// requirement's room type or from the requirement itself. Failed lookups return null.
        /// </summary>
        private object getClarityValue(ActualRequirement req, string paramName)
        {
            switch (paramName.ToUpper())
            {
                case "TARGETAREA":
                    return req.Requirement.Area;                    
                case "TARGETAREASIDE":
                    // Returns the side of a square with the target area, so 144 gives 12.
                    return Math.Sqrt((double)req.Requirement.Area);                    
                case "DEPARTMENT":
                    {
                        var dep = req.Program.Departments.FirstOrDefault(d => d.ExternalId == req.Requirement.DepartmentId);
                        
                        if (dep == null)
                            return null;
                        
                        return dep.Name;
                    }                    
                case "NUMBEROFROOMS":
                    // NumberOfRooms comes from the ActualRequirement, not from the requirement's
                    // NoRooms.
                    return req.NumberOfRooms;                    
                case "ROOMTYPE.NAME":
                case "ROOMTYPE":
                    {
                        var rt = req.Program.RoomTypes.FirstOrDefault(rt1 => rt1.RoomTypeId == req.Requirement.RoomTypeId);
                       
                        if (rt == null)
                            return null;

                        return rt.Name;
                    }
                case "DEPARTMENTNUMBER":
                    {
                        var dep = req.Program.Departments.FirstOrDefault(d => d.ExternalId == req.Requirement.DepartmentId);
                        
                        if (dep == null)
                            return null;

                        return dep.DepartmentNumber;
                    }
                case "FULLDEPARTMENTNUMBER":
                    {
                        var dep = req.Program.Departments.FirstOrDefault(d => d.ExternalId == req.Requirement.DepartmentId);

                        if (dep == null)
                            return null;                        

                        return dep.FullDepartmentNumber;
                    }
                case "FUNCTIONALAREA.NAME":
                    {
                        var fa = req.Program.FunctionalAreas.FirstOrDefault(f => f.ExternalId == req.Requirement.FunctionalAreaId);

                        if (fa == null)
                            return null;

                        return fa.Name;
                    }
                default:
                    if (paramName.ToUpper().StartsWith("ROOMTYPE."))
                    {
                        // Special naming scheme: RoomType.Property
                        var dotPos = paramName.IndexOf('.');
                        // Everything after the first dot is the custom parameter name.
                        var paramName2 = paramName.Substring(dotPos + 1);

                        var rt = req.Program.RoomTypes.FirstOrDefault(rt1 => rt1.RoomTypeId == req.Requirement.RoomTypeId);

                        if (rt != null)
                        {
                            if (rt.CustomParameters != null)
                            {
                                // The actual parameter is the "Value"
                                foreach (var p2 in rt.CustomParameters)
                                {
                                    if (p2.Name.ToUpper() == paramName2.ToUpper())
                                    {
                                        return p2.Value;
                                    }
                                }
                            }
                            
                            ExternalApp.Log("NOTE: unable to find RoomType parameter: " + paramName);
                        }
                        else
                        {
                            ExternalApp.Log("NOTE: unable to find matching room type to "+req?.Requirement?.RoomTypeId+ " to populate parameter");
                        }
                    }

                    if (paramName.ToUpper().StartsWith("ROOMREQUIREMENT."))
                    {
                        // Special naming scheme: RoomRequirement.Property
                        var dotPos = paramName.IndexOf('.');
                        var paramName2 = paramName.Substring(dotPos + 1);

                        if (req.Requirement.CustomParameters != null)
                        {
                            // The actual parameter is the "Value"
                            foreach (var p2 in req.Requirement.CustomParameters)
                            {
                                if (p2.Name.ToUpper() == paramName2.ToUpper())
                                {
                                    return p2.Value;
                                }
                            }
                        }
                        ExternalApp.Log("NOTE: unable to find RoomRequirement parameter: " + paramName + " on requirement: " + req.Requirement.ReqId);
                    }

                    break;
            }

            return null;
        }
        /// <summary>
        /// Identifies the model in server records. A non-workshared model hashes its title. A
        /// workshared model hashes the central file name after the last slash or backslash, so
        /// every local copy of the same central model gives the same value. Example: a central path
        /// of "X:\Projects\Tower.rvt" hashes "Tower.rvt".
        /// </summary>
        private int getModelRefId(Document doc)
        {
            if (!doc.IsWorkshared)
            {
                return doc.Title.GetLegacyHashCode();
            }
            else
            {
                var unique = ModelPathUtils.ConvertModelPathToUserVisiblePath(doc.GetWorksharingCentralModelPath());
                var pos = unique.LastIndexOfAny(new char[] { '\\', '/' });
                return unique.Substring(pos + 1).GetLegacyHashCode();
            }
        }

        /// <summary>
        /// Per-controller part of the change handler. Added and modified non-type elements in the
        /// four tracked categories are evaluated again against the requirements. Deleted ids are
        /// looked up in the program cache by "hash:id" and removed from their requirements and from
        /// the cache. Exceptions are logged and swallowed, so none escape into the Revit event.
        /// </summary>
        private void application_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            try
            {
                // Nothing is tracked until a program is loaded.
                if (_program == null)
                    return;

                var doc = e.GetDocument();
                var modelHash = getModelRefId(doc);

                var modelHashHex = modelHash.ToString();

                // Evaluate changes which impact our project only
                var changedElements = new List<Element>();

                var added = e.GetAddedElementIds();

                foreach (var addId in added)
                {
                    var elem = doc.GetElement(addId);

                    // Elements without a category are ignored.
                    if (elem.Category != null)
                    {
                        if (elem.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Mass) ||
                            elem.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_GenericModel) ||
                            elem.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Rooms) ||
                            elem.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Areas))
                        {
                            if (!(elem is ElementType))
                            {
                                changedElements.Add(elem);
                            }
                        }
                    }
                }
                var modified = e.GetModifiedElementIds();

                foreach (var modId in modified)
                {
                    var elem = doc.GetElement(modId);

                    if (elem.Category != null)
                    {
                        if (elem.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Mass) ||
                            elem.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_GenericModel) ||
                            elem.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Rooms) ||
                            elem.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_Areas))
                        {
                            if (!(elem is ElementType))
                            {
                                changedElements.Add(elem);
                            }
                        }
                    }
                }

                // Deleted elements can no longer be fetched, so they are matched only by the key
                // built from the model hash and the id.
                var deleted = e.GetDeletedElementIds();

                // Now that we have all the added, and modified elements.. go through them 1:1 and evaluate
                foreach (var chg in changedElements)
                { 
                    // Modified elements are evaluated the same way as new ones, with justCreated
                    // false, so OnlyOnCreate mappings do not run.
                    EvaluateElement(chg, false);
                }

                foreach (var deletedId in deleted)
                {
                    // Uses the same format as the UniqueId built in matchAndUpdate.
                    var key = String.Format("{0}:{1}", modelHashHex, deletedId);

                    if (_program.Cache.ContainsKey(key))
                    {
                        _program.RemoveFromRequirements(_program.Cache[key]);
                        _program.RemoveFromCache(_program.Cache[key]);
                    }
                }

                ExternalApp.Log($"ClaritySpaceProgram: Reviewed: Add:{added.Count}, Modified:{modified.Count}, Deleted:{deleted.Count}");
                               
            }
            catch (Exception ex)
            {
                ExternalApp.Log("NOTE: Unexpected Exception during Element Modified Review: " + ex.GetType().Name + ": " + ex.Message);
                ExternalApp.Log(ex.StackTrace);
            }
        }

        /// <summary>
        /// Rooms are returned only when the room category is mapped and the active graphical view
        /// has a phase parameter. Otherwise the list is empty, even when phase filtering is off.
        /// </summary>
        private IList<Element> getRooms(UIDocument uiDoc, bool currentLevel)
        {
            if (!IsCategorySetup(BuiltInCategory.OST_Rooms))
            {
                return new List<Element>();
            }

            var collector = new FilteredElementCollector(uiDoc.Document);
            collector = collector.OfCategory(BuiltInCategory.OST_Rooms);

            var rooms = collector.ToList();

            if (uiDoc.ActiveGraphicalView == null)
            {
                return new List<Element>();
            }

            var viewPhaseParam = uiDoc.ActiveGraphicalView.get_Parameter(BuiltInParameter.VIEW_PHASE);

            if (viewPhaseParam == null)
            {
                return new List<Element>();
            }
            
            var viewPhase = viewPhaseParam.AsElementId();

            var toReturn = new List<Element>();

            // With currentLevel set, rooms on a level other than the active view's generating
            // level are skipped.
            foreach (var r in rooms)
            {
                // Only elements on the level of the active view
                if (currentLevel && uiDoc.ActiveGraphicalView != null && uiDoc.ActiveGraphicalView.GenLevel != null && uiDoc.ActiveGraphicalView.GenLevel.Id != r.LevelId)
                {
                    continue;
                }
               
                // The phase filter compares the room's phase with the view's phase by element id.
                if (this.CurrentPhaseOnly)
                {
                    var thisPhase = r.get_Parameter(BuiltInParameter.ROOM_PHASE);

                    if (viewPhase != thisPhase.AsElementId())
                    {
                        continue;
                    }
                }

                if (this.ActiveDesignOptionsOnly)
                {
                    if (r.DesignOption != null && !r.DesignOption.IsPrimary)
                    {
                        continue;
                    }
                }

                toReturn.Add(r);
            }

            return toReturn;
        }
        /// <summary>
        /// Works like getRooms, but without a phase filter and without needing an active view.
        /// </summary>
        private IList<Element> getAreas(UIDocument uiDoc, bool currentLevel)
        {
            if (!IsCategorySetup(BuiltInCategory.OST_Areas))
            {
                return new List<Element>();
            }

            var collector = new FilteredElementCollector(uiDoc.Document);
            collector = collector.OfCategory(BuiltInCategory.OST_Areas);

            var rooms = collector.ToList();

            var toReturn = new List<Element>();

            foreach (var r in rooms)
            {
                if (currentLevel && uiDoc.ActiveGraphicalView != null && uiDoc.ActiveGraphicalView.GenLevel != null && uiDoc.ActiveGraphicalView.GenLevel.Id != r.LevelId)
                {
                    continue;
                }
                
                if (this.ActiveDesignOptionsOnly)
                {
                    if (r.DesignOption != null && !r.DesignOption.IsPrimary)
                    {
                        continue;
                    }
                }

                toReturn.Add(r);
            }

            return toReturn;
        }

        /// <summary>
        /// Simple boolean test to see if we have any information that would be guaranteed unique and we could learn the area for this category.
        /// Helps us not warn about categories that we are not monitoring.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public bool IsCategorySetup(BuiltInCategory category)
        {
            // A category is scanned only if some parameter mapping names it; with no settings, no
            // category is.
            if (this._settings == null)
            {
                return false;
            }

            return this._settings.ParameterMappings.Any(p => p.CategoryId == (int)category);
        }
        /// <summary>
        /// Collects the instances of the category. The phase filter uses each element's status in
        /// the active view's phase: it drops Demolished, Temporary and Past, and keeps every other
        /// status.
        /// </summary>
        private IList<Element> getElements(UIDocument uiDoc, BuiltInCategory cat, bool currentLevel)
        {
            if (!IsCategorySetup(cat))
            {
                return new List<Element>();
            }

            var collector = new FilteredElementCollector(uiDoc.Document);
            collector = collector.OfCategory(cat);
            var elements = collector.WhereElementIsNotElementType().ToList();

            // The view phase is read even when phase filtering is off, so this path needs an
            // active graphical view that has a phase parameter.
            var viewPhase = uiDoc.ActiveGraphicalView.get_Parameter(BuiltInParameter.VIEW_PHASE).AsElementId();

            var toReturn = new List<Element>();

            foreach (var e in elements)
            {
                if (currentLevel && uiDoc.ActiveGraphicalView != null && uiDoc.ActiveGraphicalView.GenLevel != null && uiDoc.ActiveGraphicalView.GenLevel.Id != e.LevelId)
                {
                    continue;
                }

                if (this.CurrentPhaseOnly)
                {
                    var status = e.GetPhaseStatus(viewPhase);

                    if (status == ElementOnPhaseStatus.Demolished ||
                        status == ElementOnPhaseStatus.Temporary ||
                        status == ElementOnPhaseStatus.Past)
                    {
                        // Not of interest
                        continue;
                    }
                }

                if (this.ActiveDesignOptionsOnly)
                {
                    if (e.DesignOption != null && !e.DesignOption.IsPrimary)
                    {
                        continue;
                    }
                }

                toReturn.Add(e);
            }


            return toReturn;
        }

        /// <summary>
        /// Copies values from source to target for every writable target parameter whose name
        /// matches a source parameter, ignoring case, with the same storage type. A transaction is
        /// opened only when the document is not already modifiable. Any exception is caught and
        /// discarded.
        /// </summary>
        private void copyParameters(Element source, Element target)
        {
            try
            {
                Autodesk.Revit.DB.Transaction transaction = null;

                if (!source.Document.IsModifiable)
                {
                    transaction = new Transaction(source.Document, "Copy Params");
                    transaction.Start();
                }

                // Cache all the source parameters for speed so we don't iterate over target ones.
                var sourceParams = source.GetOrderedParameters();

                foreach (var p in target.GetOrderedParameters())
                {
                    // Source parameters are searched in order for each target parameter, and the
                    // first with the same name is used.
                    var match = sourceParams.FirstOrDefault(m => m.Definition.Name.ToUpper() == p.Definition.Name.ToUpper());

                    if (match != null && !p.IsReadOnly && p.StorageType == match.StorageType)
                    {
                        switch (p.StorageType)
                        {
                            case StorageType.Double:
                                p.Set(match.AsDouble());
                                break;
                            case StorageType.ElementId:
                                p.Set(match.AsElementId());
                                break;
                            case StorageType.Integer:
                                p.Set(match.AsInteger());
                                break;
                            case StorageType.String:
                                p.Set(match.AsString());
                                break;
                        }
                    }
                }

                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
            catch
            {

            }
        }


    }


}
