/*
 * Checks the space-planning logic with no Revit session or network behind it. It covers how rooms
 * join and leave requirements, how ProgramBuilder assembles a program from the space API, how
 * parameter mappings choose categories and storage types, how settings survive a JSON round trip,
 * which rule checker a pair of CAD types gets, and how ProgramUpdate groups elements into
 * requirements. ProgramBuilder is fed by a private IClaritySpaceAPI implementation that answers
 * from fixed lists. The other tests build their objects directly and call the methods under test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ClarityAPI.Space;
using ClarityClient.Controllers;
using ClarityClient.Helpers;
using ClarityClient.Objects.Space;
using Refit;
using Xunit;

namespace Clarity.Tests.ClientSpace
{
    /// <summary>The rules the space jobs rest on: requirement matching, program loading, mappings, rule checks and program updates.</summary>
    public class SpaceRuleTests
    {
        /// <summary>
        /// Builds a requirement bound to the program and registers it in the program's requirement
        /// list. Its external id is "req-" followed by the requirement id.
        /// </summary>
        private static ActualRequirement requirement(ActualProgram program, int reqId, int noRooms)
        {
            var req = new ActualRequirement(program, new RoomRequirement { ReqId = reqId, ExternalId = "req-" + reqId, NoRooms = noRooms });
            program.ActualRequirements.Add(req);
            return req;
        }

        [Fact]
        public void Requirements_AnElementMatchedAgainMovesToItsNewRequirement()
        {
            var program = new ActualProgram();
            var exam = requirement(program, 1, 2);
            var office = requirement(program, 2, 1);

            // Rooms are identified by UniqueId, so adding the same UniqueId to another requirement
            // moves the room rather than copying it.
            exam.AddRoom(new ActualRoom { UniqueId = "7:601" });
            exam.AddRoom(new ActualRoom { UniqueId = "7:602" });
            // The element's requirement id changed: it is matched again, to the office.
            office.AddRoom(new ActualRoom { UniqueId = "7:602" });

            // Each requirement ends up with one room, and the program counts two: 601 stays with
            // the exam requirement and 602 sits with the office.
            Assert.Equal(1, exam.NumberOfRooms);
            Assert.Equal(1, office.NumberOfRooms);
            Assert.Equal(2, program.NumberOfRooms);
            // The exam requirement needs 2 rooms but has 1, so it is unmet. The office needs 1 and
            // has 1, so it is met.
            Assert.Same(exam, Assert.Single(program.GetUnmetRequirements()));

            // Removal takes two calls: first from the requirement, then from the program's cache.
            // After both, the exam requirement has no rooms left and the cache no longer holds the
            // id.
            program.RemoveFromRequirements(program.Cache["7:601"]);
            program.RemoveFromCache(program.Cache["7:601"]);
            Assert.Equal(0, exam.NumberOfRooms);
            Assert.False(program.Cache.ContainsKey("7:601"));

            // ClearActuals empties the rooms and the cache but keeps the requirements, so both are
            // unmet again.
            program.ClearActuals();
            Assert.Equal(0, program.NumberOfRooms);
            Assert.Empty(program.Cache);
            Assert.Equal(2, program.GetUnmetRequirements().Count);
        }

        /// <summary>The space API as the server answers it: fixed lists, or a failure for one of them.</summary>
        private class FakeSpaceAPI : IClaritySpaceAPI
        {
            /// <summary>
            /// Tests fill these lists before building; they are handed back as they are.
            /// </summary>
            public List<Scenario> Scenarios = new List<Scenario>();
            public List<RoomRequirement> Requirements = new List<RoomRequirement>();
            /// <summary>
            /// Setting a status other than OK makes GetLevels answer with that status and no
            /// content.
            /// </summary>
            public HttpStatusCode LevelsStatus = HttpStatusCode.OK;

            /// <summary>
            /// Wraps content in a Refit ApiResponse carrying a request message. For any status
            /// other than OK, the content is replaced with the type's default.
            /// </summary>
            private static Task<ApiResponse<T>> ok<T>(T content, HttpStatusCode status = HttpStatusCode.OK)
            {
                var message = new HttpResponseMessage(status) { RequestMessage = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1/REST/SpacePlanning") };
                return Task.FromResult(new ApiResponse<T>(message, status == HttpStatusCode.OK ? content : default(T), new RefitSettings()));
            }

            public Task<ApiResponse<List<Department>>> GetAllDepartments(string projectId) => ok(new List<Department>());
            public Task<ApiResponse<List<RoomType>>> GetAllRoomTypes(string projectId) => ok(new List<RoomType>());
            public Task<ApiResponse<List<FunctionalArea>>> GetAllFunctionalAreas(string projectId) => ok(new List<FunctionalArea>());
            public Task<ApiResponse<List<CustomParameter>>> GetCustomParameters(string projectId) => ok(new List<CustomParameter>());
            public Task<ApiResponse<List<Level>>> GetLevels(string projectId) => ok(new List<Level>(), LevelsStatus);
            public Task<ApiResponse<List<RoomRequirement>>> GetRoomRequirements(string projectId, bool includeInactive) => ok(Requirements);
            public Task<ApiResponse<List<AdjacencyRule>>> GetAllAdjacencyRules(string projectId) => ok(new List<AdjacencyRule>());
            public Task<ApiResponse<List<Scenario>>> GetAllScenarios(string projectId) => ok(Scenarios);
            public Task<ApiResponse<ProjectSettings>> GetProjectSettings(string projectId) => ok(new ProjectSettings { Units = "Metric" });
            /// <summary>
            /// The members from here on throw, so any use of them during a build fails the test.
            /// </summary>
            public Task<ApiResponse<List<ActualRoom>>> GetAllActuals(string projectId) => throw new NotSupportedException();
            public Task<ApiResponse<ActualRoom>> AddActual(string projectId, ActualRoom actual) => throw new NotSupportedException();
            public Task<ApiResponse<ActualRoom>> UpdateActual(string projectId, ActualRoom actual) => throw new NotSupportedException();
            public Task<ApiResponse<string>> DeleteActual(string projectId, string externalId) => throw new NotSupportedException();
            public Task<ApiResponse<List<FFEActual>>> GetAllActualsFFE(string projectId) => throw new NotSupportedException();
            public Task<ApiResponse<FFEActual>> AddActualFFE(string projectId, FFEActual actual) => throw new NotSupportedException();
            public Task<ApiResponse<FFEActual>> UpdateActualFFE(string projectId, FFEActual actual) => throw new NotSupportedException();
            public Task<ApiResponse<string>> DeleteActualFFE(string projectId, string externalId) => throw new NotSupportedException();
            public Task<ApiResponse<List<CADModel>>> GetAllCADModels(string projectId) => throw new NotSupportedException();
            public Task<ApiResponse<CADModel>> AddCADModel(string projectId, CADModel model) => throw new NotSupportedException();
            public Task<ApiResponse<CADModel>> UpdateCADModel(string projectId, CADModel model) => throw new NotSupportedException();
            public Task<ApiResponse<Department>> AddDepartment(string projectId, DepartmentRequest department) => throw new NotSupportedException();
            public Task<ApiResponse<FunctionalArea>> AddFunctionalArea(string projectId, FunctionalArea functionalArea) => throw new NotSupportedException();
            public Task<ApiResponse<Level>> AddLevel(string projectId, Level level) => throw new NotSupportedException();
            public Task<ApiResponse<Level>> UpdateLevel(string projectId, Level level) => throw new NotSupportedException();
            public Task<ApiResponse<RoomRequirement>> AddRoomRequirement(string projectId, ProgramRequirement requirement) => throw new NotSupportedException();
            public Task<ApiResponse<UpdateRoomRequirement>> UpdateRoomRequirement(string projectId, UpdateRoomRequirement requirement) => throw new NotSupportedException();
            public Task<ApiResponse<RoomType>> AddRoomType(string projectId, RoomType roomType) => throw new NotSupportedException();
            public Task<ApiResponse<List<FFERoomTypeItem>>> GetRoomFFEItems(string projectId, string roomTypeId) => throw new NotSupportedException();
        }

        [Fact]
        public void ProgramLoad_KeepsTheActiveScenariosRequirementsAndFailsOnAnUnansweredList()
        {
            var api = new FakeSpaceAPI();
            api.Scenarios.Add(new Scenario { ExternalId = "s-old", Name = "Old", IsActive = false });
            api.Scenarios.Add(new Scenario { ExternalId = "s-new", Name = "New", IsActive = true });
            api.Requirements.Add(new RoomRequirement { ReqId = 1 });
            api.Requirements.Add(new RoomRequirement { ReqId = 2, ScenarioId = "s-old" });
            api.Requirements.Add(new RoomRequirement { ReqId = 3, ScenarioId = "s-new" });

            // The logging callback ignores its messages.
            var program = new ProgramBuilder(api, "p", m => { }).Build().Result;

            // Requirement 1 has no scenario and is kept. Requirement 2 belongs to the inactive
            // scenario and is dropped. Requirement 3 belongs to the active one and is kept. The
            // server's order is preserved.
            Assert.Equal(new[] { 1, 3 }, program.ActualRequirements.Select(r => r.Requirement.ReqId));
            Assert.All(program.ActualRequirements, r => Assert.Same(program, r.Program));
            Assert.Equal("Metric", program.ProjectSettings.Units);

            // With levels answered by an error status, Build's task faults. Reading Result wraps
            // the ApplicationException in an AggregateException.
            api.LevelsStatus = HttpStatusCode.InternalServerError;
            var ex = Assert.Throws<AggregateException>(() => new ProgramBuilder(api, "p", m => { }).Build().Result);
            Assert.IsType<ApplicationException>(ex.InnerException);
        }

        [Fact]
        public void Mappings_SetupCategoriesAndStorageFollowTheProgramField()
        {
            // Category names map to Revit's BuiltInCategory values as longs. A name without a
            // mapping, such as Walls, throws ArgumentException.
            Assert.Equal((long)Autodesk.Revit.DB.BuiltInCategory.OST_GenericModel, ParameterMapping.GetCategoryId("Generic Model"));
            Assert.Equal(ParameterMapping.Category_Generic, ParameterMapping.GetCategoryId("Generic Model"));
            Assert.Equal((long)Autodesk.Revit.DB.BuiltInCategory.OST_Rooms, ParameterMapping.GetCategoryId("Rooms"));
            Assert.Throws<ArgumentException>(() => ParameterMapping.GetCategoryId("Walls"));

            // The storage type follows the program field: the area becomes Double, the room count
            // Integer, and the room type's name String.
            Assert.Equal(Autodesk.Revit.DB.StorageType.Double, new ParameterMapping { ClarityParam = "ActualArea" }.StorageType);
            Assert.Equal(Autodesk.Revit.DB.StorageType.Integer, new ParameterMapping { ClarityParam = "NumberOfRooms" }.StorageType);
            Assert.Equal(Autodesk.Revit.DB.StorageType.String, new ParameterMapping { ClarityParam = "RoomType.Name" }.StorageType);
        }

        [Fact]
        public void Settings_KeepTheirMappingsThroughTheModelStore()
        {
            // An empty JSON object gives settings whose mapping lists exist and can be added to.
            var settings = SpaceSettings.FromJson("{}");
            // The blank line between the folders tests that empty entries are dropped; the
            // bracketed token is kept as written.
            settings.FFEFamilyFolders = "C:\\Families\\[VERSION]" + Environment.NewLine + Environment.NewLine + "D:\\FFE";
            settings.ParameterMappings.Add(new ParameterMapping { CategoryName = "Mass", CategoryId = ParameterMapping.Category_Mass, ClarityParam = "TargetArea", RevitParam = "Area", OnlyOnCreate = true });
            settings.ParameterMappings.Add(new ParameterMapping { CategoryName = "Rooms", CategoryId = ParameterMapping.Category_Rooms, ClarityParam = "ActualArea", RevitParam = "Area", Direction = ParameterMapping.MappingDirectionEnum.RevitToClarity });
            settings.ParameterMappings.Add(new ParameterMapping { CategoryName = "Rooms", CategoryId = ParameterMapping.Category_Rooms, ClarityParam = "Department", RevitParam = "Department" });
            settings.LevelMappings.Add(new LevelMapping { ProgramLevelId = "lev-1", ProgramLevelName = "Ground", Ordinal = 1, LevelName = "Level 1", LevelUniqueId = "u-1" });

            var read = SpaceSettings.FromJson(settings.Serialize());

            Assert.Equal(new[] { "C:\\Families\\[VERSION]", "D:\\FFE" }, read.FFEFamilyFoldersList);
            // Rooms is the most common mapping, holding two of the three.
            Assert.Equal("Rooms", read.GetMostCommonMapping());
            // Mappings keep their order through the round trip, so index 1 is still the area
            // mapping.
            var area = read.ParameterMappings[1];
            Assert.Equal(ParameterMapping.MappingDirectionEnum.RevitToClarity, area.Direction);
            Assert.Equal(ParameterMapping.Category_Rooms, area.CategoryId);
            Assert.True(read.ParameterMappings[0].OnlyOnCreate);
            var level = Assert.Single(read.LevelMappings);
            Assert.Equal(("lev-1", "Level 1", "u-1", 1), (level.ProgramLevelId, level.LevelName, level.LevelUniqueId, level.Ordinal));
        }

        [Fact]
        public void RuleCheck_DistanceRequirementsCompareWithTheRuleDistance()
        {
            // A vertical-circulation and room pair gets a distance checker, while a room and area
            // pair gets a path checker.
            var checker = RuleChecker.GetRuleCheckerFoCADTypes(ActualRoom.CADTypeEnum.VerticalCirculation, ActualRoom.CADTypeEnum.Room, null, null);

            Assert.IsType<DistanceRuleChecker>(checker);
            // With 20 as the second argument, a third argument of 20 passes WithInRange but 20.5
            // fails, so the bound is inclusive. TooFarApart holds only above it: 20 fails and 35
            // passes. OneOrMore passes regardless of distance.
            Assert.True(checker.CompareDistance(RequirementType.WithInRange, 20, 20));
            Assert.False(checker.CompareDistance(RequirementType.WithInRange, 20, 20.5));
            Assert.False(checker.CompareDistance(RequirementType.TooFarApart, 20, 20));
            Assert.True(checker.CompareDistance(RequirementType.TooFarApart, 20, 35));
            Assert.True(checker.CompareDistance(RequirementType.OneOrMore, 20, 500));
            Assert.IsType<PathRuleChecker>(RuleChecker.GetRuleCheckerFoCADTypes(ActualRoom.CADTypeEnum.Room, ActualRoom.CADTypeEnum.Area, null, null));
        }

        [Fact]
        public void ProgramUpdate_ElementsOfOneKindShareARequirementPerLevelWhenAsked()
        {
            var options = new UpdateProgramFromRevitOptions { RequirementPerLevel = true, AreaOption = AreaOption.Average };
            var update = new ProgramUpdate(options);
            // Makes exam additions in one department and room type that differ only in level and
            // area.
            ProgramAddition exam(string level, double area) => new ProgramAddition { Department = "Clinic", RoomType = "Exam", Level = level, Area = area };

            update.InsertProgramAddition(1, exam("Level 1", 100), options);
            // "level 1" joins "Level 1", so levels are compared without regard to case.
            update.InsertProgramAddition(2, exam("level 1", 120), options);
            update.InsertProgramAddition(3, exam("Level 2", 90), options);
            // A different room type on the same level starts its own requirement.
            update.InsertProgramAddition(4, new ProgramAddition { Department = "Clinic", RoomType = "Office", Level = "Level 1", Area = 80 }, options);

            // The three requirements are: exam on Level 1 with elements 1 and 2, exam on Level 2,
            // and office on Level 1.
            Assert.Equal(3, update.ProgramAdditions.Count);
            var first = update.ProgramAdditions[0];
            Assert.Equal(2, first.NumberOfRooms);
            Assert.Equal(new long[] { 1, 2 }, first.ElementIds);
            // AreaOption.Average gives (100 + 120) / 2 = 110.
            Assert.Equal(110, first.Area);
            // IncludeLevel is set because the additions were split by level.
            Assert.True(update.IncludeLevel);

            var perElement = new UpdateProgramFromRevitOptions { CreateRequirementPerElement = true };
            var separate = new ProgramUpdate(perElement);
            separate.InsertProgramAddition(1, exam("Level 1", 100), perElement);
            separate.InsertProgramAddition(2, exam("Level 1", 100), perElement);
            // With a requirement per element, even identical additions stay separate, giving two.
            Assert.Equal(2, separate.ProgramAdditions.Count);
        }
    }
}
