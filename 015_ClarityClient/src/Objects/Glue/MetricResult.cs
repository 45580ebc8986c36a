using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace ClarityClient.Objects.Glue
{
    /// <summary>One model metric or performance-adviser rule result, with the elements behind it.</summary>
    public class MetricResult
    {
        public enum MetricTypeEnum
        {
            ModelMetric,
            PerformanceAdvisor
        }

        public MetricTypeEnum MetricType { get; }
        public string Name { get; }
        public int Value { get; set; }
        public IList<ResultElement> Elements { get; } = new List<ResultElement>();

        public MetricResult(MetricTypeEnum type, string name)
        {
            MetricType = type;
            Name = name;
        }

        public MetricResult(MetricTypeEnum type, string name, int value) : this(type, name)
        {
            Value = value;
        }

        public MetricResult(MetricTypeEnum type, string name, int value, IList<Element> elements) : this(type, name, value)
        {
            if (elements == null) return;
            foreach (var e in elements)
            {
                Elements.Add(new ResultElement(e));
            }
        }
    }

    /// <summary>An element named in a metric result: its id and a "Category: Name" description.</summary>
    public class ResultElement
    {
        public ElementId Id { get; }
        public string Description { get; }
        public string ElementGroup { get; set; }

        public ResultElement(Element e)
        {
            Id = e.Id;
            Description = (e.Category != null ? e.Category.Name : e.GetType().Name) + ": " + e.Name;
        }
    }
}

namespace Clarity.Core.ServiceContract
{
    /// <summary>A Revit warning with the severity that the Clarity server rates it at (its health service's WebRevitWarning).</summary>
    public class RevitWarning : CentralServerWebServices.Models.SOAP.WebRevitWarning
    {
        public RevitWarning()
        {
        }

        public RevitWarning(string guid, string name, string description, string type, string revitSeverity)
        {
            Guid = guid;
            Name = name;
            Description = description;
            Type = type;
            RevitSeverity = revitSeverity;
        }
    }
}
