namespace ClarityClient.CERService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ErrorData", Namespace="http://www.sytatra.net/webservices/20090601")]
    internal class ErrorData : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApplicationNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApplicationVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AssemblyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AssemblyDebugInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExceptionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExceptionMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExceptionTargetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExceptionStackTraceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExceptionInnerInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EnvironmentOSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EnvironmentInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CADInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdditionalInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomerNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomerEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomerCommentsField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ApplicationName {
            get {
                return this.ApplicationNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ApplicationNameField, value) != true)) {
                    this.ApplicationNameField = value;
                    this.RaisePropertyChanged("ApplicationName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ApplicationVersion {
            get {
                return this.ApplicationVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.ApplicationVersionField, value) != true)) {
                    this.ApplicationVersionField = value;
                    this.RaisePropertyChanged("ApplicationVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string AssemblyName {
            get {
                return this.AssemblyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.AssemblyNameField, value) != true)) {
                    this.AssemblyNameField = value;
                    this.RaisePropertyChanged("AssemblyName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        internal string AssemblyDebugInfo {
            get {
                return this.AssemblyDebugInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.AssemblyDebugInfoField, value) != true)) {
                    this.AssemblyDebugInfoField = value;
                    this.RaisePropertyChanged("AssemblyDebugInfo");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        internal string ExceptionType {
            get {
                return this.ExceptionTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.ExceptionTypeField, value) != true)) {
                    this.ExceptionTypeField = value;
                    this.RaisePropertyChanged("ExceptionType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        internal string ExceptionMessage {
            get {
                return this.ExceptionMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.ExceptionMessageField, value) != true)) {
                    this.ExceptionMessageField = value;
                    this.RaisePropertyChanged("ExceptionMessage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        internal string ExceptionTarget {
            get {
                return this.ExceptionTargetField;
            }
            set {
                if ((object.ReferenceEquals(this.ExceptionTargetField, value) != true)) {
                    this.ExceptionTargetField = value;
                    this.RaisePropertyChanged("ExceptionTarget");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        internal string ExceptionStackTrace {
            get {
                return this.ExceptionStackTraceField;
            }
            set {
                if ((object.ReferenceEquals(this.ExceptionStackTraceField, value) != true)) {
                    this.ExceptionStackTraceField = value;
                    this.RaisePropertyChanged("ExceptionStackTrace");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        internal string ExceptionInnerInfo {
            get {
                return this.ExceptionInnerInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.ExceptionInnerInfoField, value) != true)) {
                    this.ExceptionInnerInfoField = value;
                    this.RaisePropertyChanged("ExceptionInnerInfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        internal string EnvironmentOS {
            get {
                return this.EnvironmentOSField;
            }
            set {
                if ((object.ReferenceEquals(this.EnvironmentOSField, value) != true)) {
                    this.EnvironmentOSField = value;
                    this.RaisePropertyChanged("EnvironmentOS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        internal string EnvironmentInfo {
            get {
                return this.EnvironmentInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.EnvironmentInfoField, value) != true)) {
                    this.EnvironmentInfoField = value;
                    this.RaisePropertyChanged("EnvironmentInfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        internal string CADInfo {
            get {
                return this.CADInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.CADInfoField, value) != true)) {
                    this.CADInfoField = value;
                    this.RaisePropertyChanged("CADInfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        internal string AdditionalInfo {
            get {
                return this.AdditionalInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.AdditionalInfoField, value) != true)) {
                    this.AdditionalInfoField = value;
                    this.RaisePropertyChanged("AdditionalInfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        internal string CustomerName {
            get {
                return this.CustomerNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomerNameField, value) != true)) {
                    this.CustomerNameField = value;
                    this.RaisePropertyChanged("CustomerName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=14)]
        internal string CustomerEmail {
            get {
                return this.CustomerEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomerEmailField, value) != true)) {
                    this.CustomerEmailField = value;
                    this.RaisePropertyChanged("CustomerEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        internal string CustomerComments {
            get {
                return this.CustomerCommentsField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomerCommentsField, value) != true)) {
                    this.CustomerCommentsField = value;
                    this.RaisePropertyChanged("CustomerComments");
                }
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.sytatra.net/webservices/20090601")]
    internal class SendFeedbackRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string AppName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string AppVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string SenderEmail;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string SenderInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public FeedbackTypeEnum FeedbackType;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string Message;
        
        public SendFeedbackRequestBody() {
        }
        
        public SendFeedbackRequestBody(string AppName, string AppVersion, string SenderEmail, string SenderInfo, FeedbackTypeEnum FeedbackType, string Message) {
            this.AppName = AppName;
            this.AppVersion = AppVersion;
            this.SenderEmail = SenderEmail;
            this.SenderInfo = SenderInfo;
            this.FeedbackType = FeedbackType;
            this.Message = Message;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.sytatra.net/webservices/20090601")]
    internal class SendDiagnosticsRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string AppName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string AppVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string SenderEmail;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string DeliverTo;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ExistingCase;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ProblemDescription;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public ArrayOfString OtherKeywords;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public ArrayOfString OtherValues;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string DiagnosticInfo;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public byte[] UploadedFile;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string UploadFileName;
        
        public SendDiagnosticsRequestBody() {
        }
        
        public SendDiagnosticsRequestBody(string AppName, string AppVersion, string SenderEmail, string DeliverTo, string ExistingCase, string ProblemDescription, ArrayOfString OtherKeywords, ArrayOfString OtherValues, string DiagnosticInfo, byte[] UploadedFile, string UploadFileName) {
            this.AppName = AppName;
            this.AppVersion = AppVersion;
            this.SenderEmail = SenderEmail;
            this.DeliverTo = DeliverTo;
            this.ExistingCase = ExistingCase;
            this.ProblemDescription = ProblemDescription;
            this.OtherKeywords = OtherKeywords;
            this.OtherValues = OtherValues;
            this.DiagnosticInfo = DiagnosticInfo;
            this.UploadedFile = UploadedFile;
            this.UploadFileName = UploadFileName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class CustomerErrorReportingSoapClient : System.ServiceModel.ClientBase<ClarityClient.CERService.CustomerErrorReportingSoap>, CustomerErrorReportingSoap {
        public CustomerErrorReportingSoapClient() {
        }

        public CustomerErrorReportingSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReportErrorResponse CustomerErrorReportingSoap.ReportError(ReportErrorRequest request) {
            return base.Channel.ReportError(request);
        }
        
        public string ReportError(ErrorData Data) {
            ReportErrorRequest inValue = new ReportErrorRequest();
            inValue.Body = new ReportErrorRequestBody();
            inValue.Body.Data = Data;
            return ((CustomerErrorReportingSoap)(this)).ReportError(inValue).Body.ReportErrorResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendFeedbackResponse CustomerErrorReportingSoap.SendFeedback(SendFeedbackRequest request) {
            return base.Channel.SendFeedback(request);
        }
        
        public string SendFeedback(string AppName, string AppVersion, string SenderEmail, string SenderInfo, FeedbackTypeEnum FeedbackType, string Message) {
            SendFeedbackRequest inValue = new SendFeedbackRequest();
            inValue.Body = new SendFeedbackRequestBody();
            inValue.Body.AppName = AppName;
            inValue.Body.AppVersion = AppVersion;
            inValue.Body.SenderEmail = SenderEmail;
            inValue.Body.SenderInfo = SenderInfo;
            inValue.Body.FeedbackType = FeedbackType;
            inValue.Body.Message = Message;
            return ((CustomerErrorReportingSoap)(this)).SendFeedback(inValue).Body.SendFeedbackResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendDiagnosticsResponse CustomerErrorReportingSoap.SendDiagnostics(SendDiagnosticsRequest request) {
            return base.Channel.SendDiagnostics(request);
        }
        
        public string SendDiagnostics(string AppName, string AppVersion, string SenderEmail, string DeliverTo, string ExistingCase, string ProblemDescription, ArrayOfString OtherKeywords, ArrayOfString OtherValues, string DiagnosticInfo, byte[] UploadedFile, string UploadFileName) {
            SendDiagnosticsRequest inValue = new SendDiagnosticsRequest();
            inValue.Body = new SendDiagnosticsRequestBody();
            inValue.Body.AppName = AppName;
            inValue.Body.AppVersion = AppVersion;
            inValue.Body.SenderEmail = SenderEmail;
            inValue.Body.DeliverTo = DeliverTo;
            inValue.Body.ExistingCase = ExistingCase;
            inValue.Body.ProblemDescription = ProblemDescription;
            inValue.Body.OtherKeywords = OtherKeywords;
            inValue.Body.OtherValues = OtherValues;
            inValue.Body.DiagnosticInfo = DiagnosticInfo;
            inValue.Body.UploadedFile = UploadedFile;
            inValue.Body.UploadFileName = UploadFileName;
            return ((CustomerErrorReportingSoap)(this)).SendDiagnostics(inValue).Body.SendDiagnosticsResult;
        }
    }
}
