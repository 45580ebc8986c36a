namespace ClarityClient.RSModelService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public class ServerStatistics : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long averageModelSizeField;
        
        private bool averageModelSizeFieldSpecified;
        
        private long averageReadSizeField;
        
        private bool averageReadSizeFieldSpecified;
        
        private long averageSWCSizeField;
        
        private bool averageSWCSizeFieldSpecified;
        
        private double averageSWCTimeField;
        
        private bool averageSWCTimeFieldSpecified;
        
        private long maximumModelSizeField;
        
        private bool maximumModelSizeFieldSpecified;
        
        private long maximumReadSizeField;
        
        private bool maximumReadSizeFieldSpecified;
        
        private long maximumSWCSizeField;
        
        private bool maximumSWCSizeFieldSpecified;
        
        private double maximumSWCTimeField;
        
        private bool maximumSWCTimeFieldSpecified;
        
        private long minimumModelSizeField;
        
        private bool minimumModelSizeFieldSpecified;
        
        private long minimumReadSizeField;
        
        private bool minimumReadSizeFieldSpecified;
        
        private long minimumSWCSizeField;
        
        private bool minimumSWCSizeFieldSpecified;
        
        private double minimumSWCTimeField;
        
        private bool minimumSWCTimeFieldSpecified;
        
        private long modelCountField;
        
        private bool modelCountFieldSpecified;
        
        private int numberOfUsersField;
        
        private bool numberOfUsersFieldSpecified;
        
        private int readCountField;
        
        private bool readCountFieldSpecified;
        
        private int sWCCountField;
        
        private bool sWCCountFieldSpecified;
        
        private string sessionEndTimeField;
        
        private string sessionStartTimeField;
        
        private long totalModelSizeField;
        
        private bool totalModelSizeFieldSpecified;
        
        private long totalReadSizeField;
        
        private bool totalReadSizeFieldSpecified;
        
        private long totalSWCSizeField;
        
        private bool totalSWCSizeFieldSpecified;
        
        private double totalSWCTimeField;
        
        private bool totalSWCTimeFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long AverageModelSize {
            get {
                return this.averageModelSizeField;
            }
            set {
                this.averageModelSizeField = value;
                this.RaisePropertyChanged("AverageModelSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AverageModelSizeSpecified {
            get {
                return this.averageModelSizeFieldSpecified;
            }
            set {
                this.averageModelSizeFieldSpecified = value;
                this.RaisePropertyChanged("AverageModelSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long AverageReadSize {
            get {
                return this.averageReadSizeField;
            }
            set {
                this.averageReadSizeField = value;
                this.RaisePropertyChanged("AverageReadSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AverageReadSizeSpecified {
            get {
                return this.averageReadSizeFieldSpecified;
            }
            set {
                this.averageReadSizeFieldSpecified = value;
                this.RaisePropertyChanged("AverageReadSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long AverageSWCSize {
            get {
                return this.averageSWCSizeField;
            }
            set {
                this.averageSWCSizeField = value;
                this.RaisePropertyChanged("AverageSWCSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AverageSWCSizeSpecified {
            get {
                return this.averageSWCSizeFieldSpecified;
            }
            set {
                this.averageSWCSizeFieldSpecified = value;
                this.RaisePropertyChanged("AverageSWCSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double AverageSWCTime {
            get {
                return this.averageSWCTimeField;
            }
            set {
                this.averageSWCTimeField = value;
                this.RaisePropertyChanged("AverageSWCTime");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AverageSWCTimeSpecified {
            get {
                return this.averageSWCTimeFieldSpecified;
            }
            set {
                this.averageSWCTimeFieldSpecified = value;
                this.RaisePropertyChanged("AverageSWCTimeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public long MaximumModelSize {
            get {
                return this.maximumModelSizeField;
            }
            set {
                this.maximumModelSizeField = value;
                this.RaisePropertyChanged("MaximumModelSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaximumModelSizeSpecified {
            get {
                return this.maximumModelSizeFieldSpecified;
            }
            set {
                this.maximumModelSizeFieldSpecified = value;
                this.RaisePropertyChanged("MaximumModelSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public long MaximumReadSize {
            get {
                return this.maximumReadSizeField;
            }
            set {
                this.maximumReadSizeField = value;
                this.RaisePropertyChanged("MaximumReadSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaximumReadSizeSpecified {
            get {
                return this.maximumReadSizeFieldSpecified;
            }
            set {
                this.maximumReadSizeFieldSpecified = value;
                this.RaisePropertyChanged("MaximumReadSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public long MaximumSWCSize {
            get {
                return this.maximumSWCSizeField;
            }
            set {
                this.maximumSWCSizeField = value;
                this.RaisePropertyChanged("MaximumSWCSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaximumSWCSizeSpecified {
            get {
                return this.maximumSWCSizeFieldSpecified;
            }
            set {
                this.maximumSWCSizeFieldSpecified = value;
                this.RaisePropertyChanged("MaximumSWCSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public double MaximumSWCTime {
            get {
                return this.maximumSWCTimeField;
            }
            set {
                this.maximumSWCTimeField = value;
                this.RaisePropertyChanged("MaximumSWCTime");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaximumSWCTimeSpecified {
            get {
                return this.maximumSWCTimeFieldSpecified;
            }
            set {
                this.maximumSWCTimeFieldSpecified = value;
                this.RaisePropertyChanged("MaximumSWCTimeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public long MinimumModelSize {
            get {
                return this.minimumModelSizeField;
            }
            set {
                this.minimumModelSizeField = value;
                this.RaisePropertyChanged("MinimumModelSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinimumModelSizeSpecified {
            get {
                return this.minimumModelSizeFieldSpecified;
            }
            set {
                this.minimumModelSizeFieldSpecified = value;
                this.RaisePropertyChanged("MinimumModelSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public long MinimumReadSize {
            get {
                return this.minimumReadSizeField;
            }
            set {
                this.minimumReadSizeField = value;
                this.RaisePropertyChanged("MinimumReadSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinimumReadSizeSpecified {
            get {
                return this.minimumReadSizeFieldSpecified;
            }
            set {
                this.minimumReadSizeFieldSpecified = value;
                this.RaisePropertyChanged("MinimumReadSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public long MinimumSWCSize {
            get {
                return this.minimumSWCSizeField;
            }
            set {
                this.minimumSWCSizeField = value;
                this.RaisePropertyChanged("MinimumSWCSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinimumSWCSizeSpecified {
            get {
                return this.minimumSWCSizeFieldSpecified;
            }
            set {
                this.minimumSWCSizeFieldSpecified = value;
                this.RaisePropertyChanged("MinimumSWCSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public double MinimumSWCTime {
            get {
                return this.minimumSWCTimeField;
            }
            set {
                this.minimumSWCTimeField = value;
                this.RaisePropertyChanged("MinimumSWCTime");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinimumSWCTimeSpecified {
            get {
                return this.minimumSWCTimeFieldSpecified;
            }
            set {
                this.minimumSWCTimeFieldSpecified = value;
                this.RaisePropertyChanged("MinimumSWCTimeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public long ModelCount {
            get {
                return this.modelCountField;
            }
            set {
                this.modelCountField = value;
                this.RaisePropertyChanged("ModelCount");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ModelCountSpecified {
            get {
                return this.modelCountFieldSpecified;
            }
            set {
                this.modelCountFieldSpecified = value;
                this.RaisePropertyChanged("ModelCountSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public int NumberOfUsers {
            get {
                return this.numberOfUsersField;
            }
            set {
                this.numberOfUsersField = value;
                this.RaisePropertyChanged("NumberOfUsers");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberOfUsersSpecified {
            get {
                return this.numberOfUsersFieldSpecified;
            }
            set {
                this.numberOfUsersFieldSpecified = value;
                this.RaisePropertyChanged("NumberOfUsersSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int ReadCount {
            get {
                return this.readCountField;
            }
            set {
                this.readCountField = value;
                this.RaisePropertyChanged("ReadCount");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReadCountSpecified {
            get {
                return this.readCountFieldSpecified;
            }
            set {
                this.readCountFieldSpecified = value;
                this.RaisePropertyChanged("ReadCountSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public int SWCCount {
            get {
                return this.sWCCountField;
            }
            set {
                this.sWCCountField = value;
                this.RaisePropertyChanged("SWCCount");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SWCCountSpecified {
            get {
                return this.sWCCountFieldSpecified;
            }
            set {
                this.sWCCountFieldSpecified = value;
                this.RaisePropertyChanged("SWCCountSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=16)]
        public string SessionEndTime {
            get {
                return this.sessionEndTimeField;
            }
            set {
                this.sessionEndTimeField = value;
                this.RaisePropertyChanged("SessionEndTime");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
        public string SessionStartTime {
            get {
                return this.sessionStartTimeField;
            }
            set {
                this.sessionStartTimeField = value;
                this.RaisePropertyChanged("SessionStartTime");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public long TotalModelSize {
            get {
                return this.totalModelSizeField;
            }
            set {
                this.totalModelSizeField = value;
                this.RaisePropertyChanged("TotalModelSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalModelSizeSpecified {
            get {
                return this.totalModelSizeFieldSpecified;
            }
            set {
                this.totalModelSizeFieldSpecified = value;
                this.RaisePropertyChanged("TotalModelSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public long TotalReadSize {
            get {
                return this.totalReadSizeField;
            }
            set {
                this.totalReadSizeField = value;
                this.RaisePropertyChanged("TotalReadSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalReadSizeSpecified {
            get {
                return this.totalReadSizeFieldSpecified;
            }
            set {
                this.totalReadSizeFieldSpecified = value;
                this.RaisePropertyChanged("TotalReadSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public long TotalSWCSize {
            get {
                return this.totalSWCSizeField;
            }
            set {
                this.totalSWCSizeField = value;
                this.RaisePropertyChanged("TotalSWCSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalSWCSizeSpecified {
            get {
                return this.totalSWCSizeFieldSpecified;
            }
            set {
                this.totalSWCSizeFieldSpecified = value;
                this.RaisePropertyChanged("TotalSWCSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public double TotalSWCTime {
            get {
                return this.totalSWCTimeField;
            }
            set {
                this.totalSWCTimeField = value;
                this.RaisePropertyChanged("TotalSWCTime");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalSWCTimeSpecified {
            get {
                return this.totalSWCTimeFieldSpecified;
            }
            set {
                this.totalSWCTimeFieldSpecified = value;
                this.RaisePropertyChanged("TotalSWCTimeSpecified");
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
