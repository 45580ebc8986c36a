namespace ClarityClient.RSModelService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public class ModelDataResourceMetadata : object, System.ComponentModel.INotifyPropertyChanged {
        
        private ulong resourceSizeField;
        
        private bool resourceSizeFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ResourceSize {
            get {
                return this.resourceSizeField;
            }
            set {
                this.resourceSizeField = value;
                this.RaisePropertyChanged("ResourceSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResourceSizeSpecified {
            get {
                return this.resourceSizeFieldSpecified;
            }
            set {
                this.resourceSizeFieldSpecified = value;
                this.RaisePropertyChanged("ResourceSizeSpecified");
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
