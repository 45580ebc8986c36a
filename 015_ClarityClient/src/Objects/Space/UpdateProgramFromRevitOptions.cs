/*
 * Carries the choices ProgramUpdate uses when grouping elements into additions: one requirement
 * per element, grouping per level, and how merged areas combine.
 */
using ClarityClient.ViewModels;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace ClarityClient.Objects.Space
{
    public class UpdateProgramFromRevitOptions
    {
        public bool CreateRequirementPerElement { get; set; }
        public AreaOption AreaOption { get; set; }
        public bool RequirementPerLevel { get; set; }
    }
}
