using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ClarityClient.AdminService
{
	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "GUIDValue", Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
	public struct GUIDValue : IExtensibleDataObject, INotifyPropertyChanged
	{
		[NonSerialized]
		private ExtensionDataObject extensionDataField;

		[OptionalField]
		private Guid GuidField;

		public ExtensionDataObject ExtensionData
		{
			get { return extensionDataField; }
			set { extensionDataField = value; }
		}

		[DataMember]
		public Guid Guid
		{
			get { return GuidField; }
			set
			{
				if (!GuidField.Equals(value))
				{
					GuidField = value;
					RaisePropertyChanged("Guid");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "RelativePathData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	[KnownType(typeof(FolderContents))]
	[KnownType(typeof(DirectoryData))]
	[KnownType(typeof(ModelTordaLora))]
	[KnownType(typeof(NewFolderData))]
	[KnownType(typeof(DeleteData))]
	[KnownType(typeof(RenameData))]
	[KnownType(typeof(LockData))]
	[KnownType(typeof(UnlockData))]
	[KnownType(typeof(CancelLockData))]
	[KnownType(typeof(LockedDescendentsData))]
	[KnownType(typeof(UnlockDescendentsData))]
	[KnownType(typeof(ModelHistoryData))]
	[KnownType(typeof(ImageData))]
	public class RelativePathData : AdminData
	{
		[OptionalField]
		private string PathField;

		[DataMember]
		public string Path
		{
			get { return PathField; }
			set
			{
				if (!object.ReferenceEquals(PathField, value))
				{
					PathField = value;
					RaisePropertyChanged("Path");
				}
			}
		}

		public RelativePathData()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "FolderContents", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class FolderContents : RelativePathData
	{
		[OptionalField]
		private long DriveFreeSpaceField;

		[OptionalField]
		private long DriveSpaceField;

		[OptionalField]
		private FileData[] FilesField;

		[OptionalField]
		private FolderData[] FoldersField;

		[OptionalField]
		private LockContext LockContextField;

		[OptionalField]
		private LockState LockStateField;

		[OptionalField]
		private ModelLockData[] ModelLocksInProgressField;

		[OptionalField]
		private ModelData[] ModelsField;

		[DataMember]
		public long DriveFreeSpace
		{
			get { return DriveFreeSpaceField; }
			set
			{
				if (!DriveFreeSpaceField.Equals(value))
				{
					DriveFreeSpaceField = value;
					RaisePropertyChanged("DriveFreeSpace");
				}
			}
		}

		[DataMember]
		public long DriveSpace
		{
			get { return DriveSpaceField; }
			set
			{
				if (!DriveSpaceField.Equals(value))
				{
					DriveSpaceField = value;
					RaisePropertyChanged("DriveSpace");
				}
			}
		}

		[DataMember]
		public FileData[] Files
		{
			get { return FilesField; }
			set
			{
				if (!object.ReferenceEquals(FilesField, value))
				{
					FilesField = value;
					RaisePropertyChanged("Files");
				}
			}
		}

		[DataMember]
		public FolderData[] Folders
		{
			get { return FoldersField; }
			set
			{
				if (!object.ReferenceEquals(FoldersField, value))
				{
					FoldersField = value;
					RaisePropertyChanged("Folders");
				}
			}
		}

		[DataMember]
		public LockContext LockContext
		{
			get { return LockContextField; }
			set
			{
				if (!object.ReferenceEquals(LockContextField, value))
				{
					LockContextField = value;
					RaisePropertyChanged("LockContext");
				}
			}
		}

		[DataMember]
		public LockState LockState
		{
			get { return LockStateField; }
			set
			{
				if (!LockStateField.Equals(value))
				{
					LockStateField = value;
					RaisePropertyChanged("LockState");
				}
			}
		}

		[DataMember]
		public ModelLockData[] ModelLocksInProgress
		{
			get { return ModelLocksInProgressField; }
			set
			{
				if (!object.ReferenceEquals(ModelLocksInProgressField, value))
				{
					ModelLocksInProgressField = value;
					RaisePropertyChanged("ModelLocksInProgress");
				}
			}
		}

		[DataMember]
		public ModelData[] Models
		{
			get { return ModelsField; }
			set
			{
				if (!object.ReferenceEquals(ModelsField, value))
				{
					ModelsField = value;
					RaisePropertyChanged("Models");
				}
			}
		}

		public FolderContents()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "ModelTordaLora", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class ModelTordaLora : RelativePathData
	{
		[OptionalField]
		private DateTime? DateCreatedField;

		[OptionalField]
		private DateTime? DateModifiedField;

		[OptionalField]
		private string LastModifiedByField;

		[OptionalField]
		private Guid ModelGUIDField;

		[OptionalField]
		private long ModelSizeField;

		[OptionalField]
		private long SupportSizeField;

		[DataMember]
		public DateTime? DateCreated
		{
			get { return DateCreatedField; }
			set
			{
				if (!DateCreatedField.Equals(value))
				{
					DateCreatedField = value;
					RaisePropertyChanged("DateCreated");
				}
			}
		}

		[DataMember]
		public DateTime? DateModified
		{
			get { return DateModifiedField; }
			set
			{
				if (!DateModifiedField.Equals(value))
				{
					DateModifiedField = value;
					RaisePropertyChanged("DateModified");
				}
			}
		}

		[DataMember]
		public string LastModifiedBy
		{
			get { return LastModifiedByField; }
			set
			{
				if (!object.ReferenceEquals(LastModifiedByField, value))
				{
					LastModifiedByField = value;
					RaisePropertyChanged("LastModifiedBy");
				}
			}
		}

		[DataMember]
		public Guid ModelGUID
		{
			get { return ModelGUIDField; }
			set
			{
				if (!ModelGUIDField.Equals(value))
				{
					ModelGUIDField = value;
					RaisePropertyChanged("ModelGUID");
				}
			}
		}

		[DataMember]
		public long ModelSize
		{
			get { return ModelSizeField; }
			set
			{
				if (!ModelSizeField.Equals(value))
				{
					ModelSizeField = value;
					RaisePropertyChanged("ModelSize");
				}
			}
		}

		[DataMember]
		public long SupportSize
		{
			get { return SupportSizeField; }
			set
			{
				if (!SupportSizeField.Equals(value))
				{
					SupportSizeField = value;
					RaisePropertyChanged("SupportSize");
				}
			}
		}

		public ModelTordaLora()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "NewFolderData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class NewFolderData : RelativePathData
	{
		[OptionalField]
		private string NewFolderNameField;

		[DataMember]
		public string NewFolderName
		{
			get { return NewFolderNameField; }
			set
			{
				if (!object.ReferenceEquals(NewFolderNameField, value))
				{
					NewFolderNameField = value;
					RaisePropertyChanged("NewFolderName");
				}
			}
		}

		public NewFolderData()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "RenameData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class RenameData : RelativePathData
	{
		[OptionalField]
		private string NewNameField;

		[OptionalField]
		private string OldNameField;

		[DataMember]
		public string NewName
		{
			get { return NewNameField; }
			set
			{
				if (!object.ReferenceEquals(NewNameField, value))
				{
					NewNameField = value;
					RaisePropertyChanged("NewName");
				}
			}
		}

		[DataMember]
		public string OldName
		{
			get { return OldNameField; }
			set
			{
				if (!object.ReferenceEquals(OldNameField, value))
				{
					OldNameField = value;
					RaisePropertyChanged("OldName");
				}
			}
		}

		public RenameData()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "LockedDescendentsData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class LockedDescendentsData : RelativePathData
	{
		[OptionalField]
		private bool DescendentHasLockContextField;

		[OptionalField]
		private string[] ItemsField;

		[DataMember]
		public bool DescendentHasLockContext
		{
			get { return DescendentHasLockContextField; }
			set
			{
				if (!DescendentHasLockContextField.Equals(value))
				{
					DescendentHasLockContextField = value;
					RaisePropertyChanged("DescendentHasLockContext");
				}
			}
		}

		[DataMember]
		public string[] Items
		{
			get { return ItemsField; }
			set
			{
				if (!object.ReferenceEquals(ItemsField, value))
				{
					ItemsField = value;
					RaisePropertyChanged("Items");
				}
			}
		}

		public LockedDescendentsData()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "UnlockDescendentsData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class UnlockDescendentsData : RelativePathData
	{
		[OptionalField]
		private string[] FailedItemsField;

		[DataMember]
		public string[] FailedItems
		{
			get { return FailedItemsField; }
			set
			{
				if (!object.ReferenceEquals(FailedItemsField, value))
				{
					FailedItemsField = value;
					RaisePropertyChanged("FailedItems");
				}
			}
		}

		public UnlockDescendentsData()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "ModelHistoryData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class ModelHistoryData : RelativePathData
	{
		[OptionalField]
		private ModelHistoryItem[] ItemsField;

		[DataMember]
		public ModelHistoryItem[] Items
		{
			get { return ItemsField; }
			set
			{
				if (!object.ReferenceEquals(ItemsField, value))
				{
					ItemsField = value;
					RaisePropertyChanged("Items");
				}
			}
		}

		public ModelHistoryData()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "ImageData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class ImageData : RelativePathData
	{
		[OptionalField]
		private byte[] BytesField;

		[DataMember]
		public byte[] Bytes
		{
			get { return BytesField; }
			set
			{
				if (!object.ReferenceEquals(BytesField, value))
				{
					BytesField = value;
					RaisePropertyChanged("Bytes");
				}
			}
		}

		public ImageData()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "PasteData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class PasteData : AdminData
	{
		[OptionalField]
		private string DestinationPathField;

		[OptionalField]
		private PasteAction PasteActionField;

		[OptionalField]
		private bool ReplaceExistingField;

		[OptionalField]
		private string SourcePathField;

		[DataMember]
		public string DestinationPath
		{
			get { return DestinationPathField; }
			set
			{
				if (!object.ReferenceEquals(DestinationPathField, value))
				{
					DestinationPathField = value;
					RaisePropertyChanged("DestinationPath");
				}
			}
		}

		[DataMember]
		public PasteAction PasteAction
		{
			get { return PasteActionField; }
			set
			{
				if (!PasteActionField.Equals(value))
				{
					PasteActionField = value;
					RaisePropertyChanged("PasteAction");
				}
			}
		}

		[DataMember]
		public bool ReplaceExisting
		{
			get { return ReplaceExistingField; }
			set
			{
				if (!ReplaceExistingField.Equals(value))
				{
					ReplaceExistingField = value;
					RaisePropertyChanged("ReplaceExisting");
				}
			}
		}

		[DataMember]
		public string SourcePath
		{
			get { return SourcePathField; }
			set
			{
				if (!object.ReferenceEquals(SourcePathField, value))
				{
					SourcePathField = value;
					RaisePropertyChanged("SourcePath");
				}
			}
		}

		public PasteData()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "PasteOnDestinationData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class PasteOnDestinationData : AdminData
	{
		[OptionalField]
		private string DestinationPathField;

		[OptionalField]
		private PasteAction PasteActionField;

		[OptionalField]
		private PasteEvent PasteEventField;

		[OptionalField]
		private string SourcePathField;

		[OptionalField]
		private string SourceServerField;

		[DataMember]
		public string DestinationPath
		{
			get { return DestinationPathField; }
			set
			{
				if (!object.ReferenceEquals(DestinationPathField, value))
				{
					DestinationPathField = value;
					RaisePropertyChanged("DestinationPath");
				}
			}
		}

		[DataMember]
		public PasteAction PasteAction
		{
			get { return PasteActionField; }
			set
			{
				if (!PasteActionField.Equals(value))
				{
					PasteActionField = value;
					RaisePropertyChanged("PasteAction");
				}
			}
		}

		[DataMember]
		public PasteEvent PasteEvent
		{
			get { return PasteEventField; }
			set
			{
				if (!PasteEventField.Equals(value))
				{
					PasteEventField = value;
					RaisePropertyChanged("PasteEvent");
				}
			}
		}

		[DataMember]
		public string SourcePath
		{
			get { return SourcePathField; }
			set
			{
				if (!object.ReferenceEquals(SourcePathField, value))
				{
					SourcePathField = value;
					RaisePropertyChanged("SourcePath");
				}
			}
		}

		[DataMember]
		public string SourceServer
		{
			get { return SourceServerField; }
			set
			{
				if (!object.ReferenceEquals(SourceServerField, value))
				{
					SourceServerField = value;
					RaisePropertyChanged("SourceServer");
				}
			}
		}

		public PasteOnDestinationData()
		{
		}
	}

	[Serializable]
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "PasteOnSourceData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
	public class PasteOnSourceData : AdminData
	{
		[OptionalField]
		private string DestinationPathField;

		[OptionalField]
		private string DestinationServerField;

		[OptionalField]
		private PasteAction PasteActionField;

		[OptionalField]
		private PasteEvent PasteEventField;

		[OptionalField]
		private string SourcePathField;

		[DataMember]
		public string DestinationPath
		{
			get { return DestinationPathField; }
			set
			{
				if (!object.ReferenceEquals(DestinationPathField, value))
				{
					DestinationPathField = value;
					RaisePropertyChanged("DestinationPath");
				}
			}
		}

		[DataMember]
		public string DestinationServer
		{
			get { return DestinationServerField; }
			set
			{
				if (!object.ReferenceEquals(DestinationServerField, value))
				{
					DestinationServerField = value;
					RaisePropertyChanged("DestinationServer");
				}
			}
		}

		[DataMember]
		public PasteAction PasteAction
		{
			get { return PasteActionField; }
			set
			{
				if (!PasteActionField.Equals(value))
				{
					PasteActionField = value;
					RaisePropertyChanged("PasteAction");
				}
			}
		}

		[DataMember]
		public PasteEvent PasteEvent
		{
			get { return PasteEventField; }
			set
			{
				if (!PasteEventField.Equals(value))
				{
					PasteEventField = value;
					RaisePropertyChanged("PasteEvent");
				}
			}
		}

		[DataMember]
		public string SourcePath
		{
			get { return SourcePathField; }
			set
			{
				if (!object.ReferenceEquals(SourcePathField, value))
				{
					SourcePathField = value;
					RaisePropertyChanged("SourcePath");
				}
			}
		}

		public PasteOnSourceData()
		{
		}
	}
}
