/*
 * Assembles an ActualProgram for one project from the space API. Nine requests are started
 * together, awaited as a group, and then checked one by one; the first failed response throws
 * before any data is added to the program. The contents are then copied into the program's
 * collections, each room requirement is wrapped in an ActualRequirement tied to the program, and
 * the requirements are cut down to those that apply to the active scenario.
 */
using System.Linq;
using System.Threading.Tasks;
using ClarityAPI.Services;
using ClarityClient.Objects.Space;
using ClarityAPI.Space;
using System;
using Refit;

namespace ClarityClient.Controllers;

public class ProgramBuilder
{
    private IClaritySpaceAPI _api;
    private string _projectId;
    private Action<string> _logFunc;

    public ProgramBuilder(IClaritySpaceAPI api, string projectId, Action<string> logFunc)
    {
        _api = api;
        _projectId = projectId;
        _logFunc = logFunc;
    }

    /// <summary>
    /// Convenience overload that fills a new program using the overload below.
    /// </summary>
    internal async Task<ActualProgram> Build()
    {
        var program = new ActualProgram();
        await Build(program);
        return program;
    }

    /// <summary>
    /// None of the calls is awaited on its own, so all nine requests run at once; each "Retrieving"
    /// message is logged when its request starts, not when it finishes.
    /// </summary>
    internal async Task Build(ActualProgram program)
    {
        _logFunc.Invoke("Retrieving Departments...");
        var departments = _api.GetAllDepartments(_projectId);
        _logFunc.Invoke("Retrieving RoomTypes...");
        var roomTypes = _api.GetAllRoomTypes(_projectId);
        _logFunc.Invoke("Retrieving FunctionalAreas...");
        var functionals = _api.GetAllFunctionalAreas(_projectId);
        _logFunc.Invoke("Retrieving CustomParameters...");
        var parms = _api.GetCustomParameters(_projectId);
        _logFunc.Invoke("Retrieving Levels...");
        var levels = _api.GetLevels(_projectId);
        _logFunc.Invoke("Retrieving Reqs...");
        var reqs = _api.GetRoomRequirements(_projectId, false);
        _logFunc.Invoke("Retrieving AdjacencyRules...");
        var rules = _api.GetAllAdjacencyRules(_projectId);
        _logFunc.Invoke("Retrieving Scenarios...");
        var scenarios = _api.GetAllScenarios(_projectId);
        _logFunc.Invoke("Retrieving Project Settings...");
        var setting = _api.GetProjectSettings(_projectId);

        // If any request throws instead of returning a response, awaiting WhenAll rethrows that
        // exception and none of the responses below is checked.
        await Task.WhenAll(departments, roomTypes, functionals, parms, levels, reqs, rules, scenarios, setting);

        _logFunc.Invoke("All Retrieved.");
        
        // These checks run in order and each one can throw, so the copying below only happens when
        // all nine responses succeeded.
        checkResponse(departments.Result);
        checkResponse(roomTypes.Result);
        checkResponse(functionals.Result);
        checkResponse(parms.Result);
        checkResponse(levels.Result);
        checkResponse(reqs.Result);
        checkResponse(rules.Result);
        checkResponse(scenarios.Result);
        checkResponse(setting.Result);

        foreach (var d in departments.Result.Content)
        {
            program.Departments.Add(d);
        }

        foreach (var d in roomTypes.Result.Content)
        {
            program.RoomTypes.Add(d);
        }

        foreach (var d in functionals.Result.Content)
        {
            program.FunctionalAreas.Add(d);
        }

        foreach (var d in parms.Result.Content)
        {
            program.CustomParameters.Add(d);
        }

        foreach (var d in levels.Result.Content)
        {
            program.Levels.Add(d);
        }

        foreach (var d in reqs.Result.Content)
        {
            // Requirements are wrapped together with the program they belong to, after the
            // departments, room types, functional areas, parameters and levels have been added.
            program.ActualRequirements.Add(new ActualRequirement(program, d));
        }

        foreach (var d in rules.Result.Content)
        {
            program.AdjacencyRules.Add(d);
        }
        
        foreach (var d in scenarios.Result.Content)
        {
            program.Scenarios.Add(d);
        }
        // Project settings replace any value the program already held rather than merging with it.
        program.ProjectSettings = setting.Result.Content;

        // The filter must come last, because it needs both the scenarios and the requirements
        // loaded.
        filterByActiveScenario(program);
    }

    /// <summary>
    /// For an unsuccessful response that carries an error, this logs its message, its inner
    /// exception and any API content, then throws with that error as the inner exception. Without
    /// an error it logs the request URI, status and reason, then throws.
    /// </summary>
    private void checkResponse<T>(ApiResponse<T> response)
    {
        if (!response.IsSuccessStatusCode)
        {
            if (response.Error != null)
            {
                _logFunc.Invoke("API/Connectivity? Error with " + typeof(T).Name + " Exception: " + response.Error.Message);
                if (response.Error.InnerException != null)
                {
                    _logFunc.Invoke(" ==> Inner: " + response.Error.InnerException.GetType().Name + ": " + response.Error.InnerException.Message);
                }
                if ((response.Error as ApiException)?.Content != null)
                {
                    _logFunc.Invoke(" ==> Content: " + ((ApiException)response.Error).Content);
                }
                throw new ApplicationException("API Error retrieving: " + typeof(T).Name + " Error: " +
                                               response.Error?.GetType() + ": " + response.Error.Message, response.Error);
            }
            
            _logFunc.Invoke("API Error retrieving " + response.RequestMessage?.RequestUri + ": " +
                            response.StatusCode + ": " + response.ReasonPhrase);
            throw new ApplicationException("API Error retrieving: " + response.RequestMessage?.RequestUri + " Error: " +
                                           response.ReasonPhrase);
        }
    }

    /// <summary>
    /// Keeps the requirements that have no scenario id, plus those whose scenario id equals the
    /// ExternalId of the first active scenario. With no active scenario, only the scenario-less
    /// requirements remain. The list is replaced with a new filtered list.
    /// </summary>
    private void filterByActiveScenario(ActualProgram program)
    {
        var activeScenario = program.Scenarios.FirstOrDefault(scenario => scenario.IsActive);
        program.ActualRequirements = program.ActualRequirements.Where(req =>
            
                string.IsNullOrEmpty(req.Requirement.ScenarioId) ||
                (activeScenario != null && activeScenario.ExternalId == req.Requirement.ScenarioId)).ToList();
    }
}
