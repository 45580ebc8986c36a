using System;
using System.Collections.Generic;
using CentralServerWebServices.Models.REST.SpacePlanning;

namespace ClarityAPI.Space
{
    /// <summary>A department of the program (the server's DepartmentModel).</summary>
    public class Department : DepartmentModel
    {
        public string FullDepartmentNumber { get; set; }
    }

    /// <summary>The body that adds a department (the server's CreateDepartmentModel).</summary>
    public class DepartmentRequest : CreateDepartmentModel
    {
    }

    /// <summary>A room type of the program. Unlike the server's RoomTypeModel, its custom parameters carry their names.</summary>
    public class RoomType
    {
        public string RoomTypeId { get; set; }
        public string Name { get; set; }
        public decimal Area { get; set; }
        public string Code { get; set; }
        public List<CustomParameterValue> CustomParameters { get; set; }
    }

    /// <summary>A functional area of the program (the server's FunctionalAreaModel).</summary>
    public class FunctionalArea : FunctionalAreaModel
    {
    }

    /// <summary>A level of the program and the Revit level it stands for (the server's LevelModel).</summary>
    public class Level : LevelModel
    {
    }

    /// <summary>A custom parameter of the program (the server's ParameterModel).</summary>
    public class CustomParameter : ParameterModel
    {
    }

    /// <summary>The value of a custom parameter on a requirement.</summary>
    public class CustomParameterValue
    {
        public string ExternalId { get; set; }
        public string Name { get; set; }
        public string DataType { get; set; }
        public string Value { get; set; }
    }

    public class Scenario
    {
        public string ExternalId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class ProjectSettings
    {
        /// <summary>"Imperial" or "Metric".</summary>
        public string Units { get; set; }
        public bool IsRoomRequirementOneToOne { get; set; }
    }

    /// <summary>A requirement of the program: NoRooms rooms of a room type, of Area each.</summary>
    public class RoomRequirement
    {
        public int ReqId { get; set; }
        public string ExternalId { get; set; }
        public string DepartmentId { get; set; }
        public string RoomTypeId { get; set; }
        public string FunctionalAreaId { get; set; }
        public string LevelId { get; set; }
        public string ScenarioId { get; set; }
        public int NoRooms { get; set; }
        public decimal Area { get; set; }
        public List<CustomParameterValue> CustomParameters { get; set; }
        public string CreatedBy { get; set; }
    }

    /// <summary>The body that adds a requirement.</summary>
    public class ProgramRequirement
    {
        public string DepartmentId { get; set; }
        public string RoomTypeId { get; set; }
        public string FunctionalAreaId { get; set; }
        public string LevelId { get; set; }
        public int NoRooms { get; set; }
        public decimal Area { get; set; }
        public List<CustomParameterValue> CustomParameters { get; set; }
    }

    /// <summary>The body that changes a requirement.</summary>
    public class UpdateRoomRequirement
    {
        public string ExternalId { get; set; }
        public string DepartmentId { get; set; }
        public string RoomTypeId { get; set; }
        public string FunctionalAreaId { get; set; }
        public string LevelId { get; set; }
        public string ScenarioId { get; set; }
        public int NoRooms { get; set; }
        public decimal Area { get; set; }
        public List<CustomParameterValue> CustomParameters { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }
    }

    public enum AdjacencyType
    {
        Adjacency,
        Distance,
        Horizontal,
        Interior,
        Exterior
    }

    public enum RequirementType
    {
        OneOrMore,
        WithInRange,
        TooFarApart
    }

    /// <summary>A rule between two room types: adjacent, or within / beyond a distance.</summary>
    public class AdjacencyRule
    {
        public string ExternalId { get; set; }
        public string RoomType1 { get; set; }
        public string RoomType2 { get; set; }
        public AdjacencyType AdjacencyType { get; set; }
        public RequirementType RequirementType { get; set; }
        public double Distance { get; set; }
    }
}
