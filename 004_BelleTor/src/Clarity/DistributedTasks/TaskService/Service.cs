namespace Clarity.DistributedTasks.TaskService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Schema;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tasks.example/TaskService")]
    public class TaskDefinition : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string typeField;
        
        private string versionField;
        
        private string configurationField;
        
        private string platformParametersField;
        
        private string scopesField;
        
        private string configHeaderField;
        
        private string helpURLField;
        
        private bool supportsPostActionField;
        
        private string hasUserSpecificResourcesField;
        
        private string platformsField;
        
        private string categoryField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("Type");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
                this.RaisePropertyChanged("Version");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Configuration {
            get {
                return this.configurationField;
            }
            set {
                this.configurationField = value;
                this.RaisePropertyChanged("Configuration");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string PlatformParameters {
            get {
                return this.platformParametersField;
            }
            set {
                this.platformParametersField = value;
                this.RaisePropertyChanged("PlatformParameters");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Scopes {
            get {
                return this.scopesField;
            }
            set {
                this.scopesField = value;
                this.RaisePropertyChanged("Scopes");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string ConfigHeader {
            get {
                return this.configHeaderField;
            }
            set {
                this.configHeaderField = value;
                this.RaisePropertyChanged("ConfigHeader");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string HelpURL {
            get {
                return this.helpURLField;
            }
            set {
                this.helpURLField = value;
                this.RaisePropertyChanged("HelpURL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool SupportsPostAction {
            get {
                return this.supportsPostActionField;
            }
            set {
                this.supportsPostActionField = value;
                this.RaisePropertyChanged("SupportsPostAction");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string HasUserSpecificResources {
            get {
                return this.hasUserSpecificResourcesField;
            }
            set {
                this.hasUserSpecificResourcesField = value;
                this.RaisePropertyChanged("HasUserSpecificResources");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string Platforms {
            get {
                return this.platformsField;
            }
            set {
                this.platformsField = value;
                this.RaisePropertyChanged("Platforms");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string Category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
                this.RaisePropertyChanged("Category");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tasks.example/TaskService")]
    public class PaperSizeData : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string nameField;
        
        private double widthField;
        
        private double heightField;
        
        private string unitField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
                this.RaisePropertyChanged("Width");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
                this.RaisePropertyChanged("Height");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
                this.RaisePropertyChanged("Unit");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tasks.example/TaskService")]
    public class TaskParameterData : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string nameField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
                this.RaisePropertyChanged("Value");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tasks.example/TaskService")]
    public class TaskParameterSet : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string typeNameField;
        
        private TaskParameterData[] parametersField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string TypeName {
            get {
                return this.typeNameField;
            }
            set {
                this.typeNameField = value;
                this.RaisePropertyChanged("TypeName");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        public TaskParameterData[] Parameters {
            get {
                return this.parametersField;
            }
            set {
                this.parametersField = value;
                this.RaisePropertyChanged("Parameters");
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
