using System;

namespace Clarity.ModelStorage
{
	/// <summary>
	/// the identifer for a model data stream.
	/// </summary>
	public class ModelDataStreamIdentifier : IComparable<ModelDataStreamIdentifier>
	{
		#region Properties

		/// <summary>
		/// the stream type.
		/// </summary>
		private ModelDataStreamType mModelDataStreamType;
		public ModelDataStreamType StreamType => mModelDataStreamType;

		/// <summary>
		/// the name to inside retre file representing data name. it's not human readable. Revit's model data uses this to identify the data inside the retre file.
		/// </summary>
		public virtual string DataName
		{
			get
			{
				// Every value not listed, including mdstElementStream, falls to "elementstream",
				// so this getter never throws, unlike StreamName and SubStorage.
				switch (mModelDataStreamType)
				{
				case ModelDataStreamType.mdstGlobalData:
					return "global";
				case ModelDataStreamType.mdstHistoryTable:
					return "history";
				case ModelDataStreamType.mdstElementTable:
					return "elemtable";
				case ModelDataStreamType.mdstWorksetTable:
					return "partitiontable";
				case ModelDataStreamType.mdstIncrementTable:
					return "incrementtable";
				case ModelDataStreamType.mdstFormats:
					return "formats";
				case ModelDataStreamType.mdstContents:
					return "contents";
				case ModelDataStreamType.mdstPreview:
					return "preview";
				case ModelDataStreamType.mdstBasicFileInfo:
					return "basicfileinfo";
				case ModelDataStreamType.mdstContentDocuments:
					return "contentdocuments";
				case ModelDataStreamType.mdstTransmissionData:
					return "transmissiondata";
				case ModelDataStreamType.mdstProjectInformation:
					return "projectinformation";
				default:
					return "elementstream";
				}
			}
		}

		/// <summary>
		/// the name inside the file system. It's human readable, and also used by Revit's model data.
		/// </summary>
		public virtual string StreamName
		{
			get
			{
				switch (mModelDataStreamType)
				{
					// GlobalData and Formats share the file name "Latest"; only SubStorage
					// ("Global" vs "Formats") tells their files apart.
					case ModelDataStreamType.mdstGlobalData:
						return "Latest";
					case ModelDataStreamType.mdstHistoryTable:
						return "History";
					case ModelDataStreamType.mdstElementTable:
						return "ElemTable";
					case ModelDataStreamType.mdstWorksetTable:
						return "PartitionTable";
					case ModelDataStreamType.mdstIncrementTable:
						return "DocumentIncrementTable";
					case ModelDataStreamType.mdstFormats:
						return "Latest";
					case ModelDataStreamType.mdstContents:
						return "Contents";
					case ModelDataStreamType.mdstPreview:
						return "RevitPreview4.0";
					case ModelDataStreamType.mdstBasicFileInfo:
						return "BasicFileInfo";
					case ModelDataStreamType.mdstContentDocuments:
						return "ContentDocuments";
					case ModelDataStreamType.mdstTransmissionData:
						return "TransmissionData";
					case ModelDataStreamType.mdstProjectInformation:
						return "ProjectInformation";
					// Element streams have no fixed file name here, so asking an element stream
					// identifier for StreamName throws.
					default:
						throw new ArgumentException("Invalid stream type.");
				}
			}
		}

		/// <summary>
		/// the sub storage name inside the file system folder.
		/// Clients should check whether it's null or empty when invoking this property. Null or empty value means no sub storeage.
		/// </summary>
		public virtual string SubStorage
		{
			get
			{
				switch (mModelDataStreamType)
				{
					// These streams all live in the "Global" sub-folder.
					case ModelDataStreamType.mdstGlobalData:
					case ModelDataStreamType.mdstHistoryTable:
					case ModelDataStreamType.mdstElementTable:
					case ModelDataStreamType.mdstWorksetTable:
					case ModelDataStreamType.mdstIncrementTable:
					case ModelDataStreamType.mdstContentDocuments:
						return "Global";
					case ModelDataStreamType.mdstFormats:
						return "Formats";
					// These streams sit directly in the model data folder, with no sub-folder.
					case ModelDataStreamType.mdstContents:
					case ModelDataStreamType.mdstPreview:
					case ModelDataStreamType.mdstBasicFileInfo:
					case ModelDataStreamType.mdstTransmissionData:
					case ModelDataStreamType.mdstProjectInformation:
						return null;
					case ModelDataStreamType.mdstElementStream:
						return "Partitions";
					default:
						throw new ArgumentException("Invalid stream type.");
				}
			}
		}

		public bool IsElementStream => mModelDataStreamType == ModelDataStreamType.mdstElementStream;

		#endregion Properties

		#region Constructors

		public ModelDataStreamIdentifier(ModelDataStreamType streamType)
		{
			mModelDataStreamType = streamType;
		}

		#endregion Constructors

		/// <summary>
		/// Order follows the underlying enum values, so reordering ModelDataStreamType changes sort
		/// order. A null argument ranks below every identifier.
		/// </summary>
		public virtual int CompareTo(ModelDataStreamIdentifier otherStreamId)
		{
			if (otherStreamId == null)
			{
				return 1;
			}

			return mModelDataStreamType.CompareTo(otherStreamId.StreamType);
		}
	}
}
