using Office_365_Import.Classes;
using SYSLocalLibrary;

namespace Office365Import.Tests
{
    static class Texts
    {
        /// <summary>
        /// The interface texts, set as App sets them.
        /// </summary>
        public static void Load()
        {
            ResourceFile.ResourceStrManager = new ClassResourceManager("Office_365_Import.Resources.Strings", typeof(ResourceFile).Assembly);
        }
    }
}
