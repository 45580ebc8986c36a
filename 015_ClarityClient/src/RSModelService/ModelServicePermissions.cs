namespace ClarityClient.RSModelService
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllNonElementPermissionsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class ReadAllNonElementPermissionsResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UserTable userTable;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
        public PermissionRecord[] worksetPerms;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public RequestsPack requestsPack;

        public ReadAllNonElementPermissionsResponse()
        {
        }

        public ReadAllNonElementPermissionsResponse(UserTable userTable, PermissionRecord[] worksetPerms, RequestsPack requestsPack)
        {
            this.userTable = userTable;
            this.worksetPerms = worksetPerms;
            this.requestsPack = requestsPack;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllNonElementPermissionsData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class ReadAllNonElementPermissionsDataRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;

        public ReadAllNonElementPermissionsDataRequest()
        {
        }

        public ReadAllNonElementPermissionsDataRequest(ServiceModelSessionToken sessionToken)
        {
            this.sessionToken = sessionToken;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllNonElementPermissionsDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class ReadAllNonElementPermissionsDataResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] userTableData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] worksetPermsData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] requestsData;

        public ReadAllNonElementPermissionsDataResponse()
        {
        }

        public ReadAllNonElementPermissionsDataResponse(byte[] userTableData, byte[] worksetPermsData, byte[] requestsData)
        {
            this.userTableData = userTableData;
            this.worksetPermsData = worksetPermsData;
            this.requestsData = requestsData;
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public partial class PermissionsUpdatesExt : PermissionsUpdates
    {
        private PermissionRecord[] deletedPermissionRecordsField;

        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Order=0)]
        public PermissionRecord[] DeletedPermissionRecords
        {
            get
            {
                return this.deletedPermissionRecordsField;
            }
            set
            {
                this.deletedPermissionRecordsField = value;
                this.RaisePropertyChanged("DeletedPermissionRecords");
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PermissionsUpdatesExt))]
    public partial class PermissionsUpdates : object, System.ComponentModel.INotifyPropertyChanged
    {

        private bool hasRemovedAllField;

        private bool hasRemovedAllFieldSpecified;

        private UserName[] newUsersField;

        private ElementPermissionId[] nonexistentElementIdsField;

        private WorksetPermissionId[] nonexistentWorksetIdsField;

        private RequestsPack requestsPackField;

        private PermissionRecord[] updatedElementPermissionRecordsField;

        private PermissionRecord[] updatedWorksetPermissionRecordsField;

        private UserTable userTableField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool HasRemovedAll
        {
            get
            {
                return this.hasRemovedAllField;
            }
            set
            {
                this.hasRemovedAllField = value;
                this.RaisePropertyChanged("HasRemovedAll");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasRemovedAllSpecified
        {
            get
            {
                return this.hasRemovedAllFieldSpecified;
            }
            set
            {
                this.hasRemovedAllFieldSpecified = value;
                this.RaisePropertyChanged("HasRemovedAllSpecified");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Order=1)]
        public UserName[] NewUsers
        {
            get
            {
                return this.newUsersField;
            }
            set
            {
                this.newUsersField = value;
                this.RaisePropertyChanged("NewUsers");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Order=2)]
        public ElementPermissionId[] NonexistentElementIds
        {
            get
            {
                return this.nonexistentElementIdsField;
            }
            set
            {
                this.nonexistentElementIdsField = value;
                this.RaisePropertyChanged("NonexistentElementIds");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Order=3)]
        public WorksetPermissionId[] NonexistentWorksetIds
        {
            get
            {
                return this.nonexistentWorksetIdsField;
            }
            set
            {
                this.nonexistentWorksetIdsField = value;
                this.RaisePropertyChanged("NonexistentWorksetIds");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public RequestsPack RequestsPack
        {
            get
            {
                return this.requestsPackField;
            }
            set
            {
                this.requestsPackField = value;
                this.RaisePropertyChanged("RequestsPack");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Order=5)]
        public PermissionRecord[] UpdatedElementPermissionRecords
        {
            get
            {
                return this.updatedElementPermissionRecordsField;
            }
            set
            {
                this.updatedElementPermissionRecordsField = value;
                this.RaisePropertyChanged("UpdatedElementPermissionRecords");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Order=6)]
        public PermissionRecord[] UpdatedWorksetPermissionRecords
        {
            get
            {
                return this.updatedWorksetPermissionRecordsField;
            }
            set
            {
                this.updatedWorksetPermissionRecordsField = value;
                this.RaisePropertyChanged("UpdatedWorksetPermissionRecords");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
        public UserTable UserTable
        {
            get
            {
                return this.userTableField;
            }
            set
            {
                this.userTableField = value;
                this.RaisePropertyChanged("UserTable");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllPermissionsUpdates", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class ReadAllPermissionsUpdatesRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PermissionsTransactionId localTransId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ModelVersion localModelVersion;

        public ReadAllPermissionsUpdatesRequest()
        {
        }

        public ReadAllPermissionsUpdatesRequest(ServiceModelSessionToken sessionToken, PermissionsTransactionId localTransId, ModelVersion localModelVersion)
        {
            this.sessionToken = sessionToken;
            this.localTransId = localTransId;
            this.localModelVersion = localModelVersion;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllPermissionsUpdatesResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class ReadAllPermissionsUpdatesResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PermissionsUpdatesExt permissionUpdates;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PermissionsTransactionId latestTransId;

        public ReadAllPermissionsUpdatesResponse()
        {
        }

        public ReadAllPermissionsUpdatesResponse(PermissionsUpdatesExt permissionUpdates, PermissionsTransactionId latestTransId)
        {
            this.permissionUpdates = permissionUpdates;
            this.latestTransId = latestTransId;
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Common.ClientSe" +
        "rver.DataContract.Model")]
    public partial class CompressedPermissionsUpdatesExt : CompressedPermissionsUpdates
    {

        private byte[] mDeletedElementPermissionRecordsDataField;

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=0)]
        public byte[] mDeletedElementPermissionRecordsData
        {
            get
            {
                return this.mDeletedElementPermissionRecordsDataField;
            }
            set
            {
                this.mDeletedElementPermissionRecordsDataField = value;
                this.RaisePropertyChanged("mDeletedElementPermissionRecordsData");
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Common.ClientSe" +
        "rver.DataContract.Model")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CompressedPermissionsUpdatesExt))]
    public partial class CompressedPermissionsUpdates : object, System.ComponentModel.INotifyPropertyChanged
    {

        private bool mHasRemovedAllField;

        private bool mHasRemovedAllFieldSpecified;

        private byte[] mNewUsersDataField;

        private byte[] mNonexistentElementIdsDataField;

        private byte[] mNonexistentWorksetIdsDataField;

        private byte[] mRequestsPackDataField;

        private byte[] mUpdatedElementPermissionRecordsDataField;

        private byte[] mUpdatedWorksetPermissionRecordsDataField;

        private byte[] mUserTableDataField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool mHasRemovedAll
        {
            get
            {
                return this.mHasRemovedAllField;
            }
            set
            {
                this.mHasRemovedAllField = value;
                this.RaisePropertyChanged("mHasRemovedAll");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool mHasRemovedAllSpecified
        {
            get
            {
                return this.mHasRemovedAllFieldSpecified;
            }
            set
            {
                this.mHasRemovedAllFieldSpecified = value;
                this.RaisePropertyChanged("mHasRemovedAllSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=1)]
        public byte[] mNewUsersData
        {
            get
            {
                return this.mNewUsersDataField;
            }
            set
            {
                this.mNewUsersDataField = value;
                this.RaisePropertyChanged("mNewUsersData");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=2)]
        public byte[] mNonexistentElementIdsData
        {
            get
            {
                return this.mNonexistentElementIdsDataField;
            }
            set
            {
                this.mNonexistentElementIdsDataField = value;
                this.RaisePropertyChanged("mNonexistentElementIdsData");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=3)]
        public byte[] mNonexistentWorksetIdsData
        {
            get
            {
                return this.mNonexistentWorksetIdsDataField;
            }
            set
            {
                this.mNonexistentWorksetIdsDataField = value;
                this.RaisePropertyChanged("mNonexistentWorksetIdsData");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=4)]
        public byte[] mRequestsPackData
        {
            get
            {
                return this.mRequestsPackDataField;
            }
            set
            {
                this.mRequestsPackDataField = value;
                this.RaisePropertyChanged("mRequestsPackData");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=5)]
        public byte[] mUpdatedElementPermissionRecordsData
        {
            get
            {
                return this.mUpdatedElementPermissionRecordsDataField;
            }
            set
            {
                this.mUpdatedElementPermissionRecordsDataField = value;
                this.RaisePropertyChanged("mUpdatedElementPermissionRecordsData");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=6)]
        public byte[] mUpdatedWorksetPermissionRecordsData
        {
            get
            {
                return this.mUpdatedWorksetPermissionRecordsDataField;
            }
            set
            {
                this.mUpdatedWorksetPermissionRecordsDataField = value;
                this.RaisePropertyChanged("mUpdatedWorksetPermissionRecordsData");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=7)]
        public byte[] mUserTableData
        {
            get
            {
                return this.mUserTableDataField;
            }
            set
            {
                this.mUserTableDataField = value;
                this.RaisePropertyChanged("mUserTableData");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllPermissionsUpdatesData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class ReadAllPermissionsUpdatesDataRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PermissionsTransactionId localTransId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ModelVersion localModelVersion;

        public ReadAllPermissionsUpdatesDataRequest()
        {
        }

        public ReadAllPermissionsUpdatesDataRequest(ServiceModelSessionToken sessionToken, PermissionsTransactionId localTransId, ModelVersion localModelVersion)
        {
            this.sessionToken = sessionToken;
            this.localTransId = localTransId;
            this.localModelVersion = localModelVersion;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllPermissionsUpdatesDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class ReadAllPermissionsUpdatesDataResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CompressedPermissionsUpdatesExt compressedPermsUpdates;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PermissionsTransactionId latestTransId;

        public ReadAllPermissionsUpdatesDataResponse()
        {
        }

        public ReadAllPermissionsUpdatesDataResponse(CompressedPermissionsUpdatesExt compressedPermsUpdates, PermissionsTransactionId latestTransId)
        {
            this.compressedPermsUpdates = compressedPermsUpdates;
            this.latestTransId = latestTransId;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteAllElementPermissionsFromTempFile", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class WriteAllElementPermissionsFromTempFileRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string strFileName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public bool isCompressedFile;

        public WriteAllElementPermissionsFromTempFileRequest()
        {
        }

        public WriteAllElementPermissionsFromTempFileRequest(ServiceModelSessionToken sessionToken, string strFileName, bool isCompressedFile)
        {
            this.sessionToken = sessionToken;
            this.strFileName = strFileName;
            this.isCompressedFile = isCompressedFile;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteAllElementPermissionsFromTempFileResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class WriteAllElementPermissionsFromTempFileResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PermissionsTransactionId newTransId;

        public WriteAllElementPermissionsFromTempFileResponse()
        {
        }

        public WriteAllElementPermissionsFromTempFileResponse(PermissionsTransactionId newTransId)
        {
            this.newTransId = newTransId;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteElementPermissionsUpdates", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class WriteElementPermissionsUpdatesRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
        public PermissionRecord[] addedPerms;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
        public PermissionRecord[] updatedPerms;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
        public PermissionRecord[] erasedPerms;

        public WriteElementPermissionsUpdatesRequest()
        {
        }

        public WriteElementPermissionsUpdatesRequest(ServiceModelSessionToken sessionToken, PermissionRecord[] addedPerms, PermissionRecord[] updatedPerms, PermissionRecord[] erasedPerms)
        {
            this.sessionToken = sessionToken;
            this.addedPerms = addedPerms;
            this.updatedPerms = updatedPerms;
            this.erasedPerms = erasedPerms;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteElementPermissionsUpdatesResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class WriteElementPermissionsUpdatesResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PermissionsTransactionId newTransId;

        public WriteElementPermissionsUpdatesResponse()
        {
        }

        public WriteElementPermissionsUpdatesResponse(PermissionsTransactionId newTransId)
        {
            this.newTransId = newTransId;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteElementPermissionsUpdatesData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class WriteElementPermissionsUpdatesDataRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] addedPermsData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] updatedPermsData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] erasedPermsData;

        public WriteElementPermissionsUpdatesDataRequest()
        {
        }

        public WriteElementPermissionsUpdatesDataRequest(ServiceModelSessionToken sessionToken, byte[] addedPermsData, byte[] updatedPermsData, byte[] erasedPermsData)
        {
            this.sessionToken = sessionToken;
            this.addedPermsData = addedPermsData;
            this.updatedPermsData = updatedPermsData;
            this.erasedPermsData = erasedPermsData;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteElementPermissionsUpdatesDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class WriteElementPermissionsUpdatesDataResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PermissionsTransactionId newTransId;

        public WriteElementPermissionsUpdatesDataResponse()
        {
        }

        public WriteElementPermissionsUpdatesDataResponse(PermissionsTransactionId newTransId)
        {
            this.newTransId = newTransId;
        }
    }
}
