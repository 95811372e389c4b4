/*
 * Wraps one folder path string in a settable property.
 */
namespace Office_365_Import.Classes
{
    public class IncludeFolders
    {
        public string FolderPath { get; set; }
    }
}
