/*
 * Launch action that opens a file, storing its path in a slash-separated form together with the
 * window mode; drawing it writes a LaunchAction object.
 */
using System;

namespace Graphics.BelleTor
{
    internal class LaunchFileReference : PdfAction
    {
        WindowOpenMode launchMode;

        #region Constructors (2)

        public LaunchFileReference (string filePath) : this (filePath, WindowOpenMode.UserPreference) {
        }

        string filePathNormalized = "";

        /// <summary>
        /// The path is trimmed, prefixed with a slash, its first colon removed and backslashes
        /// turned into slashes, so C:\docs\a.pdf becomes /C/docs/a.pdf. A null path throws on Trim.
        /// </summary>
        public LaunchFileReference (string filePath, WindowOpenMode mode) {
            this.launchMode = mode;
            String filePathLocal = filePath.Trim();
            filePathLocal = "/" + filePathLocal;
            int ind = filePathLocal.IndexOf(':');
            if (ind != -1) {
                filePathNormalized = filePathLocal.Substring(0, ind);
                filePathNormalized += filePathLocal.Substring(ind + 1);
            } else {
                filePathNormalized = filePathLocal;
            }
            filePathNormalized = filePathNormalized.Replace('\\', '/');
        }

        #endregion Constructors

        #region Methods (1)

        // Public Methods (1) 

        public override void Draw(Core.BelleTor.IO.PdfWriter writer) {
            // The Launch feature must be licensed before the action object is written.
            writer.Document.RequireLicense(DocumentFeature.Launch);
            writer.WriteReferenceUnique(new Units.LaunchAction(this));
        }
        #endregion Methods

        #region Properties (2)

        // Internal Properties (2) 

		internal String FilePath {
			get {
				return filePathNormalized;
			}
		}

        internal WindowOpenMode LanunchMode {
            get {
                return launchMode;
            }
        }



        #endregion Properties
    }
}
