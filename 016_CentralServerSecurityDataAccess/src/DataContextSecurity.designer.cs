namespace CentralServerSecurity.DataAccess
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.UserGroupRevitUser")]
	public class UserGroupRevitUser : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _UserGroupId;
		
		private int _RevitUserId;
		
		private EntityRef<UserGroup> _UserGroup;
		
		private EntityRef<RevitUser> _RevitUser;
		
		public UserGroupRevitUser()
		{
			this._UserGroup = default(EntityRef<UserGroup>);
			this._RevitUser = default(EntityRef<RevitUser>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserGroupId", DbType="Int NOT NULL")]
		public int UserGroupId
		{
			get
			{
				return this._UserGroupId;
			}
			set
			{
				if ((this._UserGroupId != value))
				{
					if (this._UserGroup.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UserGroupId = value;
					this.SendPropertyChanged("UserGroupId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RevitUserId", DbType="Int NOT NULL")]
		public int RevitUserId
		{
			get
			{
				return this._RevitUserId;
			}
			set
			{
				if ((this._RevitUserId != value))
				{
					if (this._RevitUser.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RevitUserId = value;
					this.SendPropertyChanged("RevitUserId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="UserGroup_UserGroupRevitUser", Storage="_UserGroup", ThisKey="UserGroupId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public UserGroup UserGroup
		{
			get
			{
				return this._UserGroup.Entity;
			}
			set
			{
				UserGroup previousValue = this._UserGroup.Entity;
				if (((previousValue != value) 
							|| (this._UserGroup.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._UserGroup.Entity = null;
						previousValue.UserGroupRevitUsers.Remove(this);
					}
					this._UserGroup.Entity = value;
					if ((value != null))
					{
						value.UserGroupRevitUsers.Add(this);
						this._UserGroupId = value.Id;
					}
					else
					{
						this._UserGroupId = default(int);
					}
					this.SendPropertyChanged("UserGroup");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RevitUser_UserGroupRevitUser", Storage="_RevitUser", ThisKey="RevitUserId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public RevitUser RevitUser
		{
			get
			{
				return this._RevitUser.Entity;
			}
			set
			{
				RevitUser previousValue = this._RevitUser.Entity;
				if (((previousValue != value) 
							|| (this._RevitUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._RevitUser.Entity = null;
						previousValue.UserGroupRevitUsers.Remove(this);
					}
					this._RevitUser.Entity = value;
					if ((value != null))
					{
						value.UserGroupRevitUsers.Add(this);
						this._RevitUserId = value.Id;
					}
					else
					{
						this._RevitUserId = default(int);
					}
					this.SendPropertyChanged("RevitUser");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.UserGroupProject")]
	public class UserGroupProject : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _UserGroupId;
		
		private int _ProjectId;
		
		private EntityRef<UserGroup> _UserGroup;
		
		private EntityRef<Project> _Project;
		
		public UserGroupProject()
		{
			this._UserGroup = default(EntityRef<UserGroup>);
			this._Project = default(EntityRef<Project>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserGroupId", DbType="Int NOT NULL")]
		public int UserGroupId
		{
			get
			{
				return this._UserGroupId;
			}
			set
			{
				if ((this._UserGroupId != value))
				{
					if (this._UserGroup.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UserGroupId = value;
					this.SendPropertyChanged("UserGroupId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProjectId", DbType="Int NOT NULL")]
		public int ProjectId
		{
			get
			{
				return this._ProjectId;
			}
			set
			{
				if ((this._ProjectId != value))
				{
					if (this._Project.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProjectId = value;
					this.SendPropertyChanged("ProjectId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="UserGroup_UserGroupProject", Storage="_UserGroup", ThisKey="UserGroupId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public UserGroup UserGroup
		{
			get
			{
				return this._UserGroup.Entity;
			}
			set
			{
				UserGroup previousValue = this._UserGroup.Entity;
				if (((previousValue != value) 
							|| (this._UserGroup.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._UserGroup.Entity = null;
						previousValue.UserGroupProjects.Remove(this);
					}
					this._UserGroup.Entity = value;
					if ((value != null))
					{
						value.UserGroupProjects.Add(this);
						this._UserGroupId = value.Id;
					}
					else
					{
						this._UserGroupId = default(int);
					}
					this.SendPropertyChanged("UserGroup");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_UserGroupProject", Storage="_Project", ThisKey="ProjectId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Project Project
		{
			get
			{
				return this._Project.Entity;
			}
			set
			{
				Project previousValue = this._Project.Entity;
				if (((previousValue != value) 
							|| (this._Project.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Project.Entity = null;
						previousValue.UserGroupProjects.Remove(this);
					}
					this._Project.Entity = value;
					if ((value != null))
					{
						value.UserGroupProjects.Add(this);
						this._ProjectId = value.Id;
					}
					else
					{
						this._ProjectId = default(int);
					}
					this.SendPropertyChanged("Project");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ReadOnlyUserGroup")]
	public class ReadOnlyUserGroup : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _UserGroupId;
		
		private int _ProjectId;
		
		private EntityRef<UserGroup> _UserGroup;
		
		private EntityRef<Project> _Project;
		
		public ReadOnlyUserGroup()
		{
			this._UserGroup = default(EntityRef<UserGroup>);
			this._Project = default(EntityRef<Project>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserGroupId", DbType="Int NOT NULL")]
		public int UserGroupId
		{
			get
			{
				return this._UserGroupId;
			}
			set
			{
				if ((this._UserGroupId != value))
				{
					if (this._UserGroup.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UserGroupId = value;
					this.SendPropertyChanged("UserGroupId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProjectId", DbType="Int NOT NULL")]
		public int ProjectId
		{
			get
			{
				return this._ProjectId;
			}
			set
			{
				if ((this._ProjectId != value))
				{
					if (this._Project.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProjectId = value;
					this.SendPropertyChanged("ProjectId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="UserGroup_ReadOnlyUserGroup", Storage="_UserGroup", ThisKey="UserGroupId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public UserGroup UserGroup
		{
			get
			{
				return this._UserGroup.Entity;
			}
			set
			{
				UserGroup previousValue = this._UserGroup.Entity;
				if (((previousValue != value) 
							|| (this._UserGroup.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._UserGroup.Entity = null;
						previousValue.ReadOnlyUserGroups.Remove(this);
					}
					this._UserGroup.Entity = value;
					if ((value != null))
					{
						value.ReadOnlyUserGroups.Add(this);
						this._UserGroupId = value.Id;
					}
					else
					{
						this._UserGroupId = default(int);
					}
					this.SendPropertyChanged("UserGroup");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_ReadOnlyUserGroup", Storage="_Project", ThisKey="ProjectId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Project Project
		{
			get
			{
				return this._Project.Entity;
			}
			set
			{
				Project previousValue = this._Project.Entity;
				if (((previousValue != value) 
							|| (this._Project.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Project.Entity = null;
						previousValue.ReadOnlyUserGroups.Remove(this);
					}
					this._Project.Entity = value;
					if ((value != null))
					{
						value.ReadOnlyUserGroups.Add(this);
						this._ProjectId = value.Id;
					}
					else
					{
						this._ProjectId = default(int);
					}
					this.SendPropertyChanged("Project");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Project")]
	public partial class Project : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private string _ExternalId;
		
		private string _Name;
		
		private string _ProjectDatabase;
		
		private string _GlobalMessage;
		
		private System.Nullable<System.DateTime> _DateCreated;
		
		private string _RevitServerVersion;
		
		private string _WorkingFolder;
		
		private bool _DatabaseReady;
		
		private System.Data.Linq.Binary _Photo;
		
		private string _PhotoMime;
		
		private string _Location;
		
		private System.Nullable<decimal> _LocationLat;
		
		private System.Nullable<decimal> _LocationLong;
		
		private string _ExternalProjectId;
		
		private string _ExternalProjectRevitVersion;
		
		private string _ViewerVersion;
		
		private string _ProjectExternalDatasource;
		
		private string _Number;
		
		private string _ExternalWorkingFolder;
		
		private bool _RemoteMonitored;
		
		private bool _Active;
		
		private string _CreatedBy;
		
		private System.Nullable<int> _OfficeId;
		
		private bool _IsSecure;
		
		private EntitySet<ProjectRevitUser> _ProjectRevitUsers;
		
		private EntitySet<ReadOnlyUser> _ReadOnlyUsers;
		
		private EntitySet<FolderPermission> _FolderPermissions;
		
		private EntitySet<UserGroupProject> _UserGroupProjects;
		
		private EntitySet<ReadOnlyUserGroup> _ReadOnlyUserGroups;
		
		public Project()
		{
			this._ProjectRevitUsers = new EntitySet<ProjectRevitUser>(new Action<ProjectRevitUser>(this.attach_ProjectRevitUsers), new Action<ProjectRevitUser>(this.detach_ProjectRevitUsers));
			this._ReadOnlyUsers = new EntitySet<ReadOnlyUser>(new Action<ReadOnlyUser>(this.attach_ReadOnlyUsers), new Action<ReadOnlyUser>(this.detach_ReadOnlyUsers));
			this._FolderPermissions = new EntitySet<FolderPermission>(new Action<FolderPermission>(this.attach_FolderPermissions), new Action<FolderPermission>(this.detach_FolderPermissions));
			this._UserGroupProjects = new EntitySet<UserGroupProject>(new Action<UserGroupProject>(this.attach_UserGroupProjects), new Action<UserGroupProject>(this.detach_UserGroupProjects));
			this._ReadOnlyUserGroups = new EntitySet<ReadOnlyUserGroup>(new Action<ReadOnlyUserGroup>(this.attach_ReadOnlyUserGroups), new Action<ReadOnlyUserGroup>(this.detach_ReadOnlyUserGroups));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalId", DbType="NVarChar(38) NOT NULL", CanBeNull=false)]
		public string ExternalId
		{
			get
			{
				return this._ExternalId;
			}
			set
			{
				if ((this._ExternalId != value))
				{
					this.SendPropertyChanging();
					this._ExternalId = value;
					this.SendPropertyChanged("ExternalId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProjectDatabase", DbType="NVarChar(MAX)")]
		public string ProjectDatabase
		{
			get
			{
				return this._ProjectDatabase;
			}
			set
			{
				if ((this._ProjectDatabase != value))
				{
					this.SendPropertyChanging();
					this._ProjectDatabase = value;
					this.SendPropertyChanged("ProjectDatabase");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GlobalMessage", DbType="NVarChar(MAX)")]
		public string GlobalMessage
		{
			get
			{
				return this._GlobalMessage;
			}
			set
			{
				if ((this._GlobalMessage != value))
				{
					this.SendPropertyChanging();
					this._GlobalMessage = value;
					this.SendPropertyChanged("GlobalMessage");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateCreated", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateCreated
		{
			get
			{
				return this._DateCreated;
			}
			set
			{
				if ((this._DateCreated != value))
				{
					this.SendPropertyChanging();
					this._DateCreated = value;
					this.SendPropertyChanged("DateCreated");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RevitServerVersion", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string RevitServerVersion
		{
			get
			{
				return this._RevitServerVersion;
			}
			set
			{
				if ((this._RevitServerVersion != value))
				{
					this.SendPropertyChanging();
					this._RevitServerVersion = value;
					this.SendPropertyChanged("RevitServerVersion");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WorkingFolder", DbType="NVarChar(MAX)")]
		public string WorkingFolder
		{
			get
			{
				return this._WorkingFolder;
			}
			set
			{
				if ((this._WorkingFolder != value))
				{
					this.SendPropertyChanging();
					this._WorkingFolder = value;
					this.SendPropertyChanged("WorkingFolder");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DatabaseReady", DbType="Bit NOT NULL")]
		public bool DatabaseReady
		{
			get
			{
				return this._DatabaseReady;
			}
			set
			{
				if ((this._DatabaseReady != value))
				{
					this.SendPropertyChanging();
					this._DatabaseReady = value;
					this.SendPropertyChanged("DatabaseReady");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Photo", DbType="VarBinary(MAX)", UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Photo
		{
			get
			{
				return this._Photo;
			}
			set
			{
				if ((this._Photo != value))
				{
					this.SendPropertyChanging();
					this._Photo = value;
					this.SendPropertyChanged("Photo");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoMime", DbType="NVarChar(25)")]
		public string PhotoMime
		{
			get
			{
				return this._PhotoMime;
			}
			set
			{
				if ((this._PhotoMime != value))
				{
					this.SendPropertyChanging();
					this._PhotoMime = value;
					this.SendPropertyChanged("PhotoMime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Location", DbType="NVarChar(MAX)")]
		public string Location
		{
			get
			{
				return this._Location;
			}
			set
			{
				if ((this._Location != value))
				{
					this.SendPropertyChanging();
					this._Location = value;
					this.SendPropertyChanged("Location");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LocationLat", DbType="Decimal(9,6)")]
		public System.Nullable<decimal> LocationLat
		{
			get
			{
				return this._LocationLat;
			}
			set
			{
				if ((this._LocationLat != value))
				{
					this.SendPropertyChanging();
					this._LocationLat = value;
					this.SendPropertyChanged("LocationLat");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LocationLong", DbType="Decimal(9,6)")]
		public System.Nullable<decimal> LocationLong
		{
			get
			{
				return this._LocationLong;
			}
			set
			{
				if ((this._LocationLong != value))
				{
					this.SendPropertyChanging();
					this._LocationLong = value;
					this.SendPropertyChanged("LocationLong");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalProjectId", DbType="NVarChar(100)")]
		public string ExternalProjectId
		{
			get
			{
				return this._ExternalProjectId;
			}
			set
			{
				if ((this._ExternalProjectId != value))
				{
					this.SendPropertyChanging();
					this._ExternalProjectId = value;
					this.SendPropertyChanged("ExternalProjectId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalProjectRevitVersion", DbType="NVarChar(100)")]
		public string ExternalProjectRevitVersion
		{
			get
			{
				return this._ExternalProjectRevitVersion;
			}
			set
			{
				if ((this._ExternalProjectRevitVersion != value))
				{
					this.SendPropertyChanging();
					this._ExternalProjectRevitVersion = value;
					this.SendPropertyChanged("ExternalProjectRevitVersion");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ViewerVersion", DbType="NVarChar(250)")]
		public string ViewerVersion
		{
			get
			{
				return this._ViewerVersion;
			}
			set
			{
				if ((this._ViewerVersion != value))
				{
					this.SendPropertyChanging();
					this._ViewerVersion = value;
					this.SendPropertyChanged("ViewerVersion");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProjectExternalDatasource", DbType="NVarChar(MAX)")]
		public string ProjectExternalDatasource
		{
			get
			{
				return this._ProjectExternalDatasource;
			}
			set
			{
				if ((this._ProjectExternalDatasource != value))
				{
					this.SendPropertyChanging();
					this._ProjectExternalDatasource = value;
					this.SendPropertyChanged("ProjectExternalDatasource");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Number", DbType="NVarChar(2000)")]
		public string Number
		{
			get
			{
				return this._Number;
			}
			set
			{
				if ((this._Number != value))
				{
					this.SendPropertyChanging();
					this._Number = value;
					this.SendPropertyChanged("Number");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalWorkingFolder", DbType="NVarChar(2000)")]
		public string ExternalWorkingFolder
		{
			get
			{
				return this._ExternalWorkingFolder;
			}
			set
			{
				if ((this._ExternalWorkingFolder != value))
				{
					this.SendPropertyChanging();
					this._ExternalWorkingFolder = value;
					this.SendPropertyChanged("ExternalWorkingFolder");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RemoteMonitored", DbType="Bit NOT NULL")]
		public bool RemoteMonitored
		{
			get
			{
				return this._RemoteMonitored;
			}
			set
			{
				if ((this._RemoteMonitored != value))
				{
					this.SendPropertyChanging();
					this._RemoteMonitored = value;
					this.SendPropertyChanged("RemoteMonitored");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Active", DbType="Bit NOT NULL")]
		public bool Active
		{
			get
			{
				return this._Active;
			}
			set
			{
				if ((this._Active != value))
				{
					this.SendPropertyChanging();
					this._Active = value;
					this.SendPropertyChanged("Active");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedBy", DbType="NVarChar(MAX)")]
		public string CreatedBy
		{
			get
			{
				return this._CreatedBy;
			}
			set
			{
				if ((this._CreatedBy != value))
				{
					this.SendPropertyChanging();
					this._CreatedBy = value;
					this.SendPropertyChanged("CreatedBy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OfficeId", DbType="Int")]
		public System.Nullable<int> OfficeId
		{
			get
			{
				return this._OfficeId;
			}
			set
			{
				if ((this._OfficeId != value))
				{
					this.SendPropertyChanging();
					this._OfficeId = value;
					this.SendPropertyChanged("OfficeId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsSecure", DbType="Bit NOT NULL")]
		public bool IsSecure
		{
			get
			{
				return this._IsSecure;
			}
			set
			{
				if ((this._IsSecure != value))
				{
					this.SendPropertyChanging();
					this._IsSecure = value;
					this.SendPropertyChanged("IsSecure");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_ProjectRevitUser", Storage="_ProjectRevitUsers", ThisKey="Id", OtherKey="ProjectId")]
		public EntitySet<ProjectRevitUser> ProjectRevitUsers
		{
			get
			{
				return this._ProjectRevitUsers;
			}
			set
			{
				this._ProjectRevitUsers.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_ReadOnlyUser", Storage="_ReadOnlyUsers", ThisKey="Id", OtherKey="ProjectId")]
		public EntitySet<ReadOnlyUser> ReadOnlyUsers
		{
			get
			{
				return this._ReadOnlyUsers;
			}
			set
			{
				this._ReadOnlyUsers.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_FolderPermission", Storage="_FolderPermissions", ThisKey="Id", OtherKey="ProjectId")]
		public EntitySet<FolderPermission> FolderPermissions
		{
			get
			{
				return this._FolderPermissions;
			}
			set
			{
				this._FolderPermissions.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_UserGroupProject", Storage="_UserGroupProjects", ThisKey="Id", OtherKey="ProjectId")]
		public EntitySet<UserGroupProject> UserGroupProjects
		{
			get
			{
				return this._UserGroupProjects;
			}
			set
			{
				this._UserGroupProjects.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_ReadOnlyUserGroup", Storage="_ReadOnlyUserGroups", ThisKey="Id", OtherKey="ProjectId")]
		public EntitySet<ReadOnlyUserGroup> ReadOnlyUserGroups
		{
			get
			{
				return this._ReadOnlyUserGroups;
			}
			set
			{
				this._ReadOnlyUserGroups.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_ProjectRevitUsers(ProjectRevitUser entity)
		{
			this.SendPropertyChanging();
			entity.Project = this;
		}
		
		private void detach_ProjectRevitUsers(ProjectRevitUser entity)
		{
			this.SendPropertyChanging();
			entity.Project = null;
		}
		
		private void attach_ReadOnlyUsers(ReadOnlyUser entity)
		{
			this.SendPropertyChanging();
			entity.Project = this;
		}
		
		private void detach_ReadOnlyUsers(ReadOnlyUser entity)
		{
			this.SendPropertyChanging();
			entity.Project = null;
		}
		
		private void attach_FolderPermissions(FolderPermission entity)
		{
			this.SendPropertyChanging();
			entity.Project = this;
		}
		
		private void detach_FolderPermissions(FolderPermission entity)
		{
			this.SendPropertyChanging();
			entity.Project = null;
		}
		
		private void attach_UserGroupProjects(UserGroupProject entity)
		{
			this.SendPropertyChanging();
			entity.Project = this;
		}
		
		private void detach_UserGroupProjects(UserGroupProject entity)
		{
			this.SendPropertyChanging();
			entity.Project = null;
		}
		
		private void attach_ReadOnlyUserGroups(ReadOnlyUserGroup entity)
		{
			this.SendPropertyChanging();
			entity.Project = this;
		}
		
		private void detach_ReadOnlyUserGroups(ReadOnlyUserGroup entity)
		{
			this.SendPropertyChanging();
			entity.Project = null;
		}
	}
}
#pragma warning restore 1591
