/*
 * Gives queryable access to the Telsavia database's tables for users, groups, projects, offices,
 * roles and folder permissions: each property returns this context's Table<T> for one entity
 * class, whose columns are mapped from the attributes on that class.
 */
namespace CentralServerSecurity.DataAccess
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;

	/// <summary>
	/// LINQ to SQL context over the central server's SQL Server database (schema in sql/Telsavia.sql).
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="Telsavia")]
	public partial class TelsaviaDataContext : DataContext
	{
		/// <summary>
		/// Static, so every context made by the constructor below shares one attribute-based
		/// mapping source.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();

		/// <summary>
		/// DataContext takes this string as a connection string, a database file path or a server
		/// name.
		/// </summary>
		public TelsaviaDataContext(string connection) : base(connection, mappingSource)
		{
		}

		public Table<RevitUser> RevitUsers => this.GetTable<RevitUser>();

		public Table<UserGroup> UserGroups => this.GetTable<UserGroup>();

		public Table<UserGroupRevitUser> UserGroupRevitUsers => this.GetTable<UserGroupRevitUser>();

		public Table<UserGroupProject> UserGroupProjects => this.GetTable<UserGroupProject>();

		public Table<ReadOnlyUserGroup> ReadOnlyUserGroups => this.GetTable<ReadOnlyUserGroup>();

		public Table<Project> Projects => this.GetTable<Project>();

		public Table<Office> Offices => this.GetTable<Office>();

		public Table<ProjectRevitUser> ProjectRevitUsers => this.GetTable<ProjectRevitUser>();

		public Table<ReadOnlyUser> ReadOnlyUsers => this.GetTable<ReadOnlyUser>();

		public Table<FolderPermission> FolderPermissions => this.GetTable<FolderPermission>();

		public Table<UserRole> UserRoles => this.GetTable<UserRole>();

		public Table<RevitUserRole> RevitUserRoles => this.GetTable<RevitUserRole>();
	}
}
