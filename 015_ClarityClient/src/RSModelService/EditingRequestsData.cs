using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace ClarityClient.RSModelService
{
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public partial class EditingRequestsData : object, INotifyPropertyChanged
    {
        private ElementPermissionId[] elementIdsToExcludeFromGrantField;

        private PermissionRequestId[] requestIdsToDenyField;

        private PermissionRequestId[] requestIdsToGrantField;

        private PermissionRequestId[] requestIdsToRetractField;

        [XmlArray(IsNullable = true, Order = 0)]
        public ElementPermissionId[] ElementIdsToExcludeFromGrant
        {
            get
            {
                return this.elementIdsToExcludeFromGrantField;
            }
            set
            {
                this.elementIdsToExcludeFromGrantField = value;
                this.RaisePropertyChanged("ElementIdsToExcludeFromGrant");
            }
        }

        [XmlArray(IsNullable = true, Order = 1)]
        public PermissionRequestId[] RequestIdsToDeny
        {
            get
            {
                return this.requestIdsToDenyField;
            }
            set
            {
                this.requestIdsToDenyField = value;
                this.RaisePropertyChanged("RequestIdsToDeny");
            }
        }

        [XmlArray(IsNullable = true, Order = 2)]
        public PermissionRequestId[] RequestIdsToGrant
        {
            get
            {
                return this.requestIdsToGrantField;
            }
            set
            {
                this.requestIdsToGrantField = value;
                this.RaisePropertyChanged("RequestIdsToGrant");
            }
        }

        [XmlArray(IsNullable = true, Order = 3)]
        public PermissionRequestId[] RequestIdsToRetract
        {
            get
            {
                return this.requestIdsToRetractField;
            }
            set
            {
                this.requestIdsToRetractField = value;
                this.RaisePropertyChanged("RequestIdsToRetract");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
