namespace ClaritySOAP.TaskService {
    using System.Xml.Serialization;

    // Declared under the TaskService proxy's namespace, as the client names them; see
    // ClarityAdminService/AdminServiceTypes.cs for why they are not the server models' classes.

    [XmlType(Namespace="http://www.Clarity.com/TaskService")]
    public class ClarityServiceHeader {
        public string UserName { get; set; }
        public string Token { get; set; }
        public string MachineName { get; set; }
    }

    [XmlType(Namespace="http://www.Clarity.com/TaskService")]
    public class WebTaskSchedule {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool FileScoped { get; set; }
    }
}
