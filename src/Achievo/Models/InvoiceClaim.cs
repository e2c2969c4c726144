/*
 * Holds small shapes for invoice claims: uploaded file details, quantity and value switches,
 * upload limits, and a holder that pairs raw file bytes with name, path and class id.
 */
namespace ALNERIO.Achievo.Models
{
    public class InvoiceClaim
    {
        public InvoiceClaim()
        {
        }
        public class fileCollection
        {
            public string fileName { get; set; }
            public string fileExtension { get; set; }
            public int fileSize { get; set; }
        }

     

        public class AdditonalAttributes
        {
            public bool isQuantityEnabled { get; set; }
            public bool isValueEnabled { get; set; }
        }

        public class UploadFileInfo
        {
            /// <summary>
            /// Until set, no extension is listed, the size unit is "kb" and the size is 1.
            /// </summary>
            public string supportedFileExtension { get; set; } = "";
            public string fileSizeMetrics { get; set; } = "kb";
            public int fileSize { get; set; } = 1;
        }
        public class FileHolder
        {
            public byte[] fileData { get; set; }
            public string fileName { get; set; }
            public string ClassID { get; set; }
            public string filePath { get; set; }
        }
    }
}
