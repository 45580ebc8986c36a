/*
 * A system alert with its category and type given as both ids and names, its context and message,
 * details of its creation and clearing, and Active and Hide flags. DateCleared is nullable, so an
 * alert can have no clear time.
 */
using System;

namespace CentralServerWebServices.Models.REST
{
    public class SystemAlertModel
    {
        public int Id { get; set; }

        public int SystemAlertCategoryId { get; set; }

        public string SystemAlertCategoryName { get; set; }

        public string Context { get; set; }

        public int SystemAlertTypeId { get; set; }

        public string SystemAlertTypeName { get; set; }

        public string Message { get; set; }

        public bool Active { get; set; }

        public DateTime DateCreated { get; set; }

        public string CreatedBy { get; set; }

        public DateTime? DateCleared { get; set; }

        public string ClearedBy { get; set; }

        public bool Hide { get; set; }
    }
}
