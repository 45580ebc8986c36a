namespace ClarityClient.RSModelService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.ModelAccess")]
    public class ModelDataAccessToken : object, System.ComponentModel.INotifyPropertyChanged {
        
        private GUIDValue accessGuidField;
        
        private EpisodeGuid creationDateField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public GUIDValue AccessGuid {
            get {
                return this.accessGuidField;
            }
            set {
                this.accessGuidField = value;
                this.RaisePropertyChanged("AccessGuid");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public EpisodeGuid CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
                this.RaisePropertyChanged("CreationDate");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
