/*
 * Declares an Entity Framework Core context over seven tables, each entity mapping only the
 * columns the migration uses. The database provider is chosen from the connection string when the
 * context is configured.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;

namespace Clarity.PathMigration.Helpers.DatabaseHelper
{
    /// <summary>
    /// The Clarity (SelvaTia) database, with only the tables the migration reads or writes. The
    /// provider follows the connection string: one that names a Host is PostgreSQL (tables made by
    /// Schema/selvatia.postgresql.sql), any other is SQL Server.
    /// </summary>
    public class SelvaTiaContext : DbContext
    {
        /// <summary>
        /// Kept for OnConfiguring, which chooses the provider from it each time a context instance
        /// is configured.
        /// </summary>
        private readonly string _connectionString;

        public SelvaTiaContext(string connectionString)
        {
            _connectionString = connectionString;
        }

        public DbSet<CollatedProject> CollatedProject { get; set; }
        /// <summary>
        /// DbSet names need not match the tables, because the Table attributes give the names:
        /// TaskSchedules maps to TaskSchedule and SystemSettings to SystemSetting.
        /// </summary>
        public DbSet<TaskSchedule> TaskSchedules { get; set; }
        public DbSet<FileFilter> FileFilter { get; set; }
        public DbSet<TaskActionParameter> TaskActionParameter { get; set; }
        public DbSet<Project> Project { get; set; }
        public DbSet<ServerProcess> ServerProcess { get; set; }
        public DbSet<SystemSetting> SystemSettings { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The pattern needs Host= at the start or right after a semicolon, ignoring case and
            // spaces. "Host=db;Database=x" uses Npgsql, while "Server=.;Database=x" and "Data
            // Source=h;Application Host=x" use SQL Server, since in the last one Host follows a
            // word, not a semicolon.
            if (Regex.IsMatch(_connectionString, @"(^|;)\s*Host\s*=", RegexOptions.IgnoreCase))
                optionsBuilder.UseNpgsql(_connectionString);
            else
                optionsBuilder.UseSqlServer(_connectionString);
        }
    }

    [Table("CollatedProject")]
    public class CollatedProject
    {
        /// <summary>
        /// Id is the key by Entity Framework convention, here and in the other entities except
        /// SystemSetting.
        /// </summary>
        public int Id { get; set; }
    }

    [Table("TaskSchedule")]
    public class TaskSchedule
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public string Target { get; set; }
    }

    [Table("FileFilter")]
    public class FileFilter
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public string Text { get; set; }
    }

    [Table("TaskActionParameter")]
    public class TaskActionParameter
    {
        public int Id { get; set; }
        public string ActionType { get; set; }
        public string ParameterName { get; set; }
        public string ParameterValue { get; set; }
    }

    [Table("Project")]
    public class Project
    {
        public int Id { get; set; }
        public string WorkingFolder { get; set; }
    }

    [Table("ServerProcess")]
    public class ServerProcess
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public DateTime Created { get; set; }
        public string ActionType { get; set; }
        public string CreatedBy { get; set; }
        public string Status { get; set; }
        public string Log { get; set; }
    }

    [Table("SystemSetting")]
    public class SystemSetting
    {
        /// <summary>
        /// SystemSetting has no Id, so Name is marked as the key.
        /// </summary>
        [Key]
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
