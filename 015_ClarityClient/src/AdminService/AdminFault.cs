/*
 * Holds the details of a fault reported by the remote admin service, as a data-contract type that
 * the data-contract serializer fills from the wire and that notifies listeners when a property
 * changes. Each public setter compares the incoming value with its backing field and, only on a
 * change, stores it and raises PropertyChanged through RaisePropertyChanged. ExtensionData keeps
 * members the contract does not declare, so they survive a read-then-write round trip.
 */
namespace ClarityClient.AdminService {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="AdminFault", Namespace="http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterp" +
        "rise.Admin.Service")]
    public class AdminFault : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Marked NonSerialized so [Serializable] runtime serialization skips it; the data-contract
        /// serializer reaches this data through the ExtensionData property instead.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField lets a [Serializable] stream that lacks this field still deserialize,
        /// leaving the field null.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] DetailsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExceptionField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private ClarityClient.AdminService.Fault FaultField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ServerNameField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Details {
            get {
                return this.DetailsField;
            }
            set {
                // This compares references, not contents, so assigning a new array with the same
                // strings still raises the event, while changing the stored array in place raises
                // none.
                if ((object.ReferenceEquals(this.DetailsField, value) != true)) {
                    this.DetailsField = value;
                    this.RaisePropertyChanged("Details");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Exception {
            get {
                return this.ExceptionField;
            }
            set {
                // Two distinct string instances with equal text count as a change here and raise
                // the event.
                if ((object.ReferenceEquals(this.ExceptionField, value) != true)) {
                    this.ExceptionField = value;
                    this.RaisePropertyChanged("Exception");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ClarityClient.AdminService.Fault Fault {
            get {
                return this.FaultField;
            }
            set {
                // Unlike the other setters, this uses Equals, so assigning a value equal to the
                // stored one raises no event.
                if ((this.FaultField.Equals(value) != true)) {
                    this.FaultField = value;
                    this.RaisePropertyChanged("Fault");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ServerName {
            get {
                return this.ServerNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ServerNameField, value) != true)) {
                    this.ServerNameField = value;
                    this.RaisePropertyChanged("ServerName");
                }
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null invocation.
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
