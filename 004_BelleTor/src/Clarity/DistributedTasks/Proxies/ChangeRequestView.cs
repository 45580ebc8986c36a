/*
 * Wraps a ChangeRequestRecord for review, passing most record fields through and adding settable
 * state such as element and room ids, lookup results, status and a conflict flag. The constructor
 * parses numeric ids out of the record's colon-separated strings, and other code fills the lookup
 * flags. CheckConflicts then marks requests that touch the same element and parameter, while
 * IsValid and ToString branch on the change type.
 */
using Clarity.DistributedTasks.ChangeRequestService;
using System;
using System.Collections.Generic;

namespace Clarity.DistributedTasks.Proxies;

internal class ChangeRequestView
{
    private ChangeRequestRecord _request;

    public int Element { get; set; }

    public int Room { get; set; }

    public bool HasRoom { get; set; }

    public bool ElementIsValid { get; set; }

    public string RoomName { get; set; }

    public string RoomNumber { get; set; }

    public string ElementName { get; set; }

    public string Issue { get; set; }

    public bool ParameterFound { get; set; }

    public bool TypeFound { get; set; }

    public int TargetTypeId { get; set; }

    public bool IsTypeElement { get; set; }

    public int NumberOfInstances { get; set; }

    /// <summary>
    /// The comparison ignores case; a null ChangeType throws here, as it does in the constructor,
    /// IsValid and ToString.
    /// </summary>
    public bool IsManual => _request.ChangeType.ToUpper() == "GENERAL";
      
    public string Category => _request.Category;
    public string GroupId => _request.GroupId;
    public string Email => _request.Email;
    public string FirstName => _request.Firstname;
    public string LastName => _request.Lastname;
    public string UniqueId => _request.UniqueId;
    public string RoomUniqueId => _request.RoomUniqueId;
    public string ParameterName => _request.ParameterName;
    public string ChangeType => _request.ChangeType;
    public string FromValue => _request.FromValue;
    public string ToValue => _request.ToValue;
    public DateTime DateRequested => _request.DateRequested;
    public string Id => _request.Id;
    public string Comment => _request.Comment;
    public string Status { get; set; }
    public string UpdateIssue { get; set; }
    public bool HasConflict { get; set; }

    internal ChangeRequestView(ChangeRequestRecord request)
    {
        _request = request;
        HasConflict = false;
        this.Status = _request.Status;
        // -1 marks an id that could not be parsed; HasRoom and ElementIsValid below are derived
        // from these values.
        this.Room = -1;
        this.Element = -1;
        int result = 0;
        // Takes the text after the first colon, so "abc:1234" gives Element 1234 and "abc:12:x"
        // gives 12. A non-numeric part leaves -1, because the assignment happens only when
        // TryParse succeeds.
        if (!string.IsNullOrEmpty(_request.UniqueId) && _request.UniqueId.Contains(":") && int.TryParse(_request.UniqueId.Split(':')[1], out result))
        {
            Element = result;
        }
        if (!string.IsNullOrEmpty(_request.RoomUniqueId) && _request.RoomUniqueId.Contains(":") && int.TryParse(_request.RoomUniqueId.Split(':')[1], out result))
        {
            Room = result;
        }
        // Only type changes carry a target type id, parsed from ToValue in the same way; otherwise
        // TargetTypeId stays 0.
        if (_request.ChangeType.ToUpper() == "TYPECHANGE" && !string.IsNullOrEmpty(_request.ToValue) && _request.ToValue.Contains(":") && int.TryParse(_request.ToValue.Split(':')[1], out result))
        {
            TargetTypeId = result;
        }
        // A room needs a positive id, while an element id of 0 still counts as valid.
        this.HasRoom = Room > 0;
        this.ElementIsValid = Element >= 0;
        this.ParameterFound = false;
    }

    /// <summary>
    /// Clears every flag first, then keys each request by element id and parameter name. A later
    /// request with a key already seen flags both itself and the first holder, so three matching
    /// requests all end up flagged. Keys are case-sensitive, and requests whose element was never
    /// parsed all share the element part -1.
    /// </summary>
    internal static void CheckConflicts(IList<ChangeRequestView> changes)
    {
        if (changes == null)
            return;
        if (changes.Count == 0)
            return;

        foreach (var change in changes)
            change.HasConflict = false;

        Dictionary<string, ChangeRequestView> dict = new Dictionary<string, ChangeRequestView>();
        foreach (var change in changes)
        {
            string uniqueId = change.Element.ToString() + "-" + change.ParameterName;
            if (dict.ContainsKey(uniqueId))
            {
                dict[uniqueId].HasConflict = true;
                change.HasConflict = true;
            }
            else
                dict.Add(uniqueId, change);
        }
    }

    /// <summary>
    /// Parameter and type changes need a parsed element plus the matching lookup flag set by other
    /// code; general changes always pass, and any other type throws.
    /// </summary>
    internal bool IsValid()
    {
        switch (ChangeType.ToUpper())
        {
            case "PARAMETER":
                if (!ElementIsValid)
                    return false;
                return ParameterFound;

            case "TYPECHANGE":
                if (!ElementIsValid)
                    return false;
                return TypeFound;

            case "GENERAL":
                return true;

            default:
                throw new SystemException("Unexpected ChangeType while checking validity: " + ChangeType);
        }
    }

    /// <summary>
    /// Builds a one-line description for each change type; an unknown type throws with the same
    /// message as IsValid.
    /// </summary>
    public override string ToString()
    {
        switch (ChangeType.ToUpper())
        {
            case "PARAMETER":
                return $"{Category} {ElementName} ({Element}) Change Parameter {ParameterName} from {FromValue} to {ToValue}";
            case "TYPECHANGE":
                return $"{Category} {ElementName} ({Element}) Change Type to {TargetTypeId}";
            case "GENERAL":
                return "General Change: " + Comment;
            default:
                throw new SystemException("Unexpected ChangeType while checking validity: " + ChangeType);
        }
    }
}
