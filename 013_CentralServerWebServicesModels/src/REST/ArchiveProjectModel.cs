/*
 * Request body for archiving a project: a location, an artifacts flag and a backup count, each
 * marked Required for model validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CentralServerWebServices.Models.REST
{
    public class ArchiveProjectModel
    {
        [Required]
        public String ArchiveLocation { get; set; }
        [Required]
        public bool ArchiveArtifacts { get; set; }
        [Required]
        public int ArchiveBackupsCount { get; set; }
    }
}
