using AdministratorConsole.Core.Models.DB;
using System;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// A standard paper size. (ex: A4, Size D, etc).
    /// </summary>
    [System.Serializable]
    public class WebPaperSize
    {
        /// <summary>
        /// Defaults to an empty name and unit with zero dimensions.
        /// </summary>
        public WebPaperSize()
        {
            Name = string.Empty;
            Width = 0;
            Height = 0;
            Unit = string.Empty;
        }

        /// <summary>
        /// Copies the four size fields from the database PaperSize.
        /// </summary>
        public WebPaperSize(PaperSize paperSize)
        {
            Name = paperSize.Name;
            Width = paperSize.Width;
            Height = paperSize.Height;
            Unit = paperSize.Unit;
        }

        /// <summary>
        /// Name of paper size. (ex: A4, Size D)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Width of paper. (use Unit property to determine measurement)
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Height of paper. (use Unit property to determine measuremnet)
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Unit of measurement used for Width and Height properties. (in, mm, etc.... default is inches).
        /// </summary>
        public string Unit { get; set; }
    }
}
