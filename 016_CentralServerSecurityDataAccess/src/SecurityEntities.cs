/*
 * Maps the security tables to LINQ to SQL entities: RevitUser and UserGroup own sets of link rows,
 * and the link rows point back at their parents through EntityRef fields. Each parent's
 * constructor gives its sets attach and detach actions, and the child reference setters that have
 * a parent-side set go through Link.Set, so assigning from either side updates the other side and
 * the foreign key column. Ids are identity columns that the database fills on insert.
 */
namespace CentralServerSecurity.DataAccess
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;

	// The tables that the designer file's entities and UserDataRepository refer to. Project and
	// RevitUser are also the database entities of the central server's models (013).

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RevitUser")]
	public class RevitUser
	{
		private EntitySet<UserGroupRevitUser> _UserGroupRevitUsers;
		private EntitySet<ReadOnlyUser> _ReadOnlyUsers;
		private EntitySet<ProjectRevitUser> _ProjectRevitUsers;
		private EntitySet<RevitUserRole> _RevitUserRoles;

		public RevitUser()
		{
			// Adding a row to this set assigns this user to its RevitUser, and removing it assigns
			// null; those setters go through Link.Set, which keeps the set, the reference and
			// RevitUserId in step.
			this._UserGroupRevitUsers = new EntitySet<UserGroupRevitUser>(e => e.RevitUser = this, e => e.RevitUser = null);
			this._ReadOnlyUsers = new EntitySet<ReadOnlyUser>(e => e.RevitUser = this, e => e.RevitUser = null);
			this._ProjectRevitUsers = new EntitySet<ProjectRevitUser>(e => e.RevitUser = this, e => e.RevitUser = null);
			this._RevitUserRoles = new EntitySet<RevitUserRole>(e => e.RevitUser = this, e => e.RevitUser = null);
		}

		/// <summary>
		/// AutoSync.OnInsert reads the database-generated Id back into the object after insert;
		/// before that a new user's Id is 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id { get; set; }

		/// <summary>
		/// CanBeNull=false matches the NOT NULL column, so this must be set before a new user is
		/// inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(38) NOT NULL", CanBeNull=false)]
		public string InternalId { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(256)")]
		public string ExternalId { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(256) NOT NULL", CanBeNull=false)]
		public string RevitUsername { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(256)")]
		public string Firstname { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(256)")]
		public string Lastname { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(256)")]
		public string Email { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(256)")]
		public string AutodeskId { get; set; }

		/// <summary>
		/// Bit NOT NULL maps to a plain bool, so a new user starts with false here and in Disabled.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Bit NOT NULL")]
		public bool ActiveDirectoryEnabled { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(256)")]
		public string ActiveDirectoryUserId { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Bit NOT NULL")]
		public bool Disabled { get; set; }

		/// <summary>
		/// One-to-many: the set holds the UserGroupRevitUser rows whose RevitUserId equals this Id;
		/// the setter's Assign replaces its contents, which fires the attach and detach actions.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RevitUser_UserGroupRevitUser", Storage="_UserGroupRevitUsers", ThisKey="Id", OtherKey="RevitUserId")]
		public EntitySet<UserGroupRevitUser> UserGroupRevitUsers { get { return this._UserGroupRevitUsers; } set { this._UserGroupRevitUsers.Assign(value); } }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RevitUser_ReadOnlyUser", Storage="_ReadOnlyUsers", ThisKey="Id", OtherKey="RevitUserId")]
		public EntitySet<ReadOnlyUser> ReadOnlyUsers { get { return this._ReadOnlyUsers; } set { this._ReadOnlyUsers.Assign(value); } }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RevitUser_ProjectRevitUser", Storage="_ProjectRevitUsers", ThisKey="Id", OtherKey="RevitUserId")]
		public EntitySet<ProjectRevitUser> ProjectRevitUsers { get { return this._ProjectRevitUsers; } set { this._ProjectRevitUsers.Assign(value); } }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RevitUser_RevitUserRole", Storage="_RevitUserRoles", ThisKey="Id", OtherKey="RevitUserId")]
		public EntitySet<RevitUserRole> RevitUserRoles { get { return this._RevitUserRoles; } set { this._RevitUserRoles.Assign(value); } }
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.UserGroup")]
	public class UserGroup
	{
		private EntitySet<UserGroupRevitUser> _UserGroupRevitUsers;
		private EntitySet<UserGroupProject> _UserGroupProjects;
		private EntitySet<ReadOnlyUserGroup> _ReadOnlyUserGroups;

		public UserGroup()
		{
			// As in RevitUser, rows added to these sets get their UserGroup set to this group, and
			// removed rows get null.
			this._UserGroupRevitUsers = new EntitySet<UserGroupRevitUser>(e => e.UserGroup = this, e => e.UserGroup = null);
			this._UserGroupProjects = new EntitySet<UserGroupProject>(e => e.UserGroup = this, e => e.UserGroup = null);
			this._ReadOnlyUserGroups = new EntitySet<ReadOnlyUserGroup>(e => e.UserGroup = this, e => e.UserGroup = null);
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(256) NOT NULL", CanBeNull=false)]
		public string Name { get; set; }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="UserGroup_UserGroupRevitUser", Storage="_UserGroupRevitUsers", ThisKey="Id", OtherKey="UserGroupId")]
		public EntitySet<UserGroupRevitUser> UserGroupRevitUsers { get { return this._UserGroupRevitUsers; } set { this._UserGroupRevitUsers.Assign(value); } }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="UserGroup_UserGroupProject", Storage="_UserGroupProjects", ThisKey="Id", OtherKey="UserGroupId")]
		public EntitySet<UserGroupProject> UserGroupProjects { get { return this._UserGroupProjects; } set { this._UserGroupProjects.Assign(value); } }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="UserGroup_ReadOnlyUserGroup", Storage="_ReadOnlyUserGroups", ThisKey="Id", OtherKey="UserGroupId")]
		public EntitySet<ReadOnlyUserGroup> ReadOnlyUserGroups { get { return this._ReadOnlyUserGroups; } set { this._ReadOnlyUserGroups.Assign(value); } }
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ProjectRevitUser")]
	public class ProjectRevitUser
	{
		/// <summary>
		/// The cached parents; an EntityRef that was never assigned or loaded reports no value,
		/// which Link.Set checks.
		/// </summary>
		private EntityRef<Project> _Project;
		private EntityRef<RevitUser> _RevitUser;

		[global::System.Data.Linq.Mapping.ColumnAttribute(AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int NOT NULL")]
		public int ProjectId { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int NOT NULL")]
		public int RevitUserId { get; set; }

		/// <summary>
		/// IsForeignKey marks ProjectId as the key this row holds; DeleteOnNull makes LINQ to SQL
		/// delete the row on submit when Project is set to null, and DeleteRule only goes into a
		/// schema the context creates.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_ProjectRevitUser", Storage="_Project", ThisKey="ProjectId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Project Project
		{
			get { return this._Project.Entity; }
			// Link.Set moves this row from the old project's ProjectRevitUsers to the new one's
			// and copies the new Id into ProjectId, or 0 for null.
			set { Link.Set(ref this._Project, value, this, p => p.ProjectRevitUsers, p => this.ProjectId = p == null ? default(int) : p.Id); }
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RevitUser_ProjectRevitUser", Storage="_RevitUser", ThisKey="RevitUserId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public RevitUser RevitUser
		{
			get { return this._RevitUser.Entity; }
			// The row moves between users' ProjectRevitUsers in the same way, and RevitUserId
			// follows, 0 when cleared.
			set { Link.Set(ref this._RevitUser, value, this, u => u.ProjectRevitUsers, u => this.RevitUserId = u == null ? default(int) : u.Id); }
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ReadOnlyUser")]
	public class ReadOnlyUser
	{
		private EntityRef<Project> _Project;
		private EntityRef<RevitUser> _RevitUser;

		[global::System.Data.Linq.Mapping.ColumnAttribute(AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int NOT NULL")]
		public int ProjectId { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int NOT NULL")]
		public int RevitUserId { get; set; }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_ReadOnlyUser", Storage="_Project", ThisKey="ProjectId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Project Project
		{
			get { return this._Project.Entity; }
			// ReadOnlyUser rows are kept in each project's ReadOnlyUsers, a set separate from
			// ProjectRevitUsers although the columns are the same.
			set { Link.Set(ref this._Project, value, this, p => p.ReadOnlyUsers, p => this.ProjectId = p == null ? default(int) : p.Id); }
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RevitUser_ReadOnlyUser", Storage="_RevitUser", ThisKey="RevitUserId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public RevitUser RevitUser
		{
			get { return this._RevitUser.Entity; }
			// RevitUser.ReadOnlyUsers is kept in step the same way.
			set { Link.Set(ref this._RevitUser, value, this, u => u.ReadOnlyUsers, u => this.RevitUserId = u == null ? default(int) : u.Id); }
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.FolderPermission")]
	public class FolderPermission
	{
		private EntityRef<Project> _Project;

		[global::System.Data.Linq.Mapping.ColumnAttribute(AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int NOT NULL")]
		public int ProjectId { get; set; }

		/// <summary>
		/// NVarChar(MAX) sets no length limit on the path.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string RelativePath { get; set; }

		/// <summary>
		/// GroupId and RevitUserId are nullable columns with no association here, so setting them
		/// loads or links no entity.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int")]
		public int? GroupId { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int")]
		public int? RevitUserId { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Bit NOT NULL")]
		public bool AllowAccess { get; set; }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Project_FolderPermission", Storage="_Project", ThisKey="ProjectId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Project Project
		{
			get { return this._Project.Entity; }
			// Only this association has DeleteOnNull, so setting Project to null marks the row for
			// deletion on submit.
			set { Link.Set(ref this._Project, value, this, p => p.FolderPermissions, p => this.ProjectId = p == null ? default(int) : p.Id); }
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Office")]
	public class Office
	{
		/// <summary>
		/// Office has no sets of its own; projects reach it through Project.Office and the nullable
		/// OfficeId.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(256) NOT NULL", CanBeNull=false)]
		public string Name { get; set; }
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.UserRole")]
	public class UserRole
	{
		[global::System.Data.Linq.Mapping.ColumnAttribute(AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id { get; set; }

		/// <summary>Role text such as "Administrator" or "Web Editor".</summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="NVarChar(64) NOT NULL", CanBeNull=false)]
		public string Type { get; set; }
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RevitUserRole")]
	public class RevitUserRole
	{
		private EntityRef<RevitUser> _RevitUser;
		private EntityRef<UserRole> _UserRole;

		[global::System.Data.Linq.Mapping.ColumnAttribute(AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int NOT NULL")]
		public int RevitUserId { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int NOT NULL")]
		public int UserRoleId { get; set; }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RevitUser_RevitUserRole", Storage="_RevitUser", ThisKey="RevitUserId", OtherKey="Id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public RevitUser RevitUser
		{
			get { return this._RevitUser.Entity; }
			// Setting RevitUser keeps RevitUserRoles in step, and clearing it deletes the row on
			// submit like the other link rows.
			set { Link.Set(ref this._RevitUser, value, this, u => u.RevitUserRoles, u => this.RevitUserId = u == null ? default(int) : u.Id); }
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="UserRole_RevitUserRole", Storage="_UserRole", ThisKey="UserRoleId", OtherKey="Id", IsForeignKey=true)]
		public UserRole UserRole
		{
			get { return this._UserRole.Entity; }
			// UserRole holds no set of its role rows, so this setter only stores the entity and
			// copies its Id; clearing it sets UserRoleId to 0 and, with no DeleteOnNull, deletes
			// nothing.
			set { this._UserRole.Entity = value; this.UserRoleId = value == null ? default(int) : value.Id; }
		}
	}

	public partial class Project
	{
		private EntityRef<Office> _Office;

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Office_Project", Storage="_Office", ThisKey="OfficeId", OtherKey="Id", IsForeignKey=true)]
		public Office Office
		{
			get { return this._Office.Entity; }
			// OfficeId is nullable here, so clearing Office stores null rather than 0, and a
			// project may have no office.
			set { this._Office.Entity = value; this.OfficeId = value?.Id; }
		}
	}

	/// <summary>
	/// Keeps the child's reference, the parent's entity set and the foreign key in step, as the
	/// designer's association setters do.
	/// </summary>
	internal static class Link
	{
		internal static void Set<TParent, TChild>(ref EntityRef<TParent> reference, TParent value, TChild child,
			Func<TParent, EntitySet<TChild>> set, Action<TParent> setKey) where TParent : class where TChild : class
		{
			TParent previousValue = reference.Entity;
			// When the child's setter starts the change, set(value).Add below runs the set's
			// attach action, which assigns the same parent to the child again; that nested call
			// lands here and returns.
			if (previousValue == value && reference.HasLoadedOrAssignedValue)
			{
				return;
			}
			if (previousValue != null)
			{
				// The reference is cleared before Remove so that the detach action, which assigns
				// null back to the child, finds null already assigned and returns at the check
				// above.
				reference.Entity = null;
				set(previousValue).Remove(child);
			}
			reference.Entity = value;
			if (value != null)
			{
				set(value).Add(child);
			}
			// The key is written last, also when the parent is null; every caller shown here
			// stores 0 in that case.
			setKey(value);
		}
	}
}
