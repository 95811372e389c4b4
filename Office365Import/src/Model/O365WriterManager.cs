/*
 * Loads a writer component chosen by target type and optional version, and passes its failure and
 * drive-full notifications on through this class's own events. GetWriter looks up the factory
 * class and DLL name in an encrypted writer XML file in the XML folder beside the executing
 * assembly. It then builds the DLL path from that same directory and hands both to a
 * WriterManager, which returns the IWriter. The created writer stays in m_WriterObj until Release
 * releases it and clears the field. The methods catch and log their own exceptions, so callers see
 * failure only as a false return, empty out values or a null writer.
 */
namespace Office_365_Import.Model
{
    #region Namespace Declarations

    using System;
    using System.Reflection;
    using System.IO;
    using System.Xml;
    using log4net;
    using TORTEZA.Writer;
    using TORTEZA.WriterManager;
    using TORTEZA.MailExaminerCommon;
    using Office_365_Import.Classes;

    #endregion Namespace Declarations

    class O365WriterManager
    {
        #region Declarations

        /// <summary>
        /// Set by the constructor and used only as the prefix of log messages.
        /// </summary>
        string CLASS_NAME;

        /// <summary>
        /// Static, so every instance writes to the same "MMWriterManager" logger.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("MMWriterManager");

        /// <summary>
        /// The current writer, set by GetWriter and cleared by Release. It is null before a
        /// successful GetWriter and after Release.
        /// </summary>
        public IWriter m_WriterObj = null;

        #endregion Declarations

        #region EventDeclarations

        /// <summary>
        /// The delegate types of these events are the nested ExportFailure and ExportDriveFull
        /// declared at the end of this class. Inside the class they hide the same-named
        /// TORTEZA.Writer delegates.
        /// </summary>
        public event ExportFailure eveExportFailure;
        public event ExportDriveFull eveExportDriveFull;

        #endregion EventDeclarations

        #region Constructors

        public O365WriterManager()
        {
            CLASS_NAME = "MMWriterManager";
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Looks up the writer in the writer XML file and creates it.
        /// </summary>
        /// <param name="p_objParams"></param>
        /// <param name="p_TargetType"></param>
        /// <param name="p_Version"></param>
        public bool GetWriter(object[] p_objParams, string p_TargetType, string p_Version)
        {
            string METHOD_NAME = "GetWriter";
            string strWriterName = null;
            string strDllName = null;
            string strDllPath = null;
            bool success = false;
            try
            {
                // On a failed lookup both names come back as empty strings, and the path below
                // then ends in a bare backslash. Whether WriterManager returns null or throws for
                // that, success stays false.
                GetClassNameFromWriterXMLFile(p_TargetType, out strWriterName, out strDllName, p_Version);
                // The DLL is expected in the same directory as the running assembly; only a file
                // name, not a path, comes from the XML.
                strDllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + strDllName;

                // CreateWriter returns null instead of throwing on error, so the null check below
                // is the only success test.
                m_WriterObj = CreateWriter(strWriterName, strDllPath, p_objParams);

                if (m_WriterObj != null)
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return success;
        }

        /// <summary>
        /// Creates the writer and hooks its events.
        /// </summary>
        /// <param name="p_FactoryClass"></param>
        /// <param name="p_DllPath"></param>
        /// <param name="p_WriterParams"></param>
        /// <returns></returns>
        IWriter CreateWriter(string p_FactoryClass, string p_DllPath, object[] p_WriterParams)
        {
            string METHOD_NAME = "CreateWriter";
            IWriter objWriter = null;
            WriterManager objWriterMgr = null;
            try
            {
                objWriterMgr = new WriterManager();
                // The factory class name and DLL path are passed through unchanged; loading and
                // instantiation happen inside WriterManager.GetWriter.
                objWriter = (IWriter)objWriterMgr.GetWriter(p_DllPath, p_FactoryClass, p_WriterParams);

                if (objWriter != null)
                {
                    // The TORTEZA.Writer qualification is needed here because the nested delegates
                    // of this class share these names and would otherwise be picked. Removing the
                    // handler before adding it keeps it attached only once to this writer object.
                    objWriter.OnExportDriveFull -= new TORTEZA.Writer.ExportDriveFull(f_objWriter_OnExportDriveFull);
                    objWriter.OnExportDriveFull += new TORTEZA.Writer.ExportDriveFull(f_objWriter_OnExportDriveFull);

                    objWriter.OnExportFailure -= new TORTEZA.Writer.ExportFailure(f_objWriter_OnExportFailure);
                    objWriter.OnExportFailure += new TORTEZA.Writer.ExportFailure(f_objWriter_OnExportFailure);

                    // Unlike the two events above, this handler is added without a prior removal.
                    objWriter.OnExportSuccess += new ExportSuccess(f_objWriter_OnExportSuccess);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return objWriter;
        }
        private void f_objWriter_OnExportSuccess(ItemInfo p_objItemInfo)
        {
        }        

        public void Resume()
        {
            string METHOD_NAME = "Resume";
            try
            {
                if (m_WriterObj != null)
                {
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Releases the current writer.
        /// </summary>
        public void Release()
        {
            string METHOD_NAME = "Release";
            try
            {
                // After Release the field is set to null, so a second call does nothing. If
                // m_WriterObj.Release throws, the exception is logged and the field keeps the old
                // writer.
                if (m_WriterObj != null)
                {
                    m_WriterObj.Release();
                    m_WriterObj = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }        

        /// <summary>
        /// Passes a failed item on to the subscribers of eveExportFailure.
        /// </summary>
        /// <param name="p_objItemInfo"></param>
        void f_objWriter_OnExportFailure(ItemInfo p_objItemInfo)
        {
            // Called by the writer for each failed item and relays it unchanged to
            // eveExportFailure.
            string METHOD_NAME = "f_objWriter_OnExportFailure";
            try
            {
                // With no subscribers the event is null, so the check keeps the relay from
                // throwing. An exception raised inside a subscriber is logged here and does not
                // reach the writer.
                if (eveExportFailure != null)
                {
                    eveExportFailure(p_objItemInfo);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Relays the writer's drive-full signal to eveExportDriveFull subscribers, with the same
        /// null check and logging as the failure relay above.
        /// </summary>
        void f_objWriter_OnExportDriveFull()
        {
            string METHOD_NAME = "f_objWriter_OnExportDriveFull";
            try
            {
                if (eveExportDriveFull != null)
                {
                    eveExportDriveFull();
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        #endregion Methods

        #region Helper Methods

        /// <summary>
        /// This method gets the Assmebly Name and Class name from the XML file. 
        /// </summary>
        /// <param name="p_WriterName">Writer Name</param>
        /// <param name="p_FactoryClassName">Class name of the found writer; empty if not found</param>
        /// <param name="p_DllName">Dll Name</param>
        public void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName, out string p_DllName)
        {
            // The out values are assigned before the try block. On a missing file, empty decrypted
            // content, no match or an exception, the caller gets empty strings.
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;

            FileProtection objFileProtect = null;
            XmlDocument xmldoc = null;
            XmlNodeList nodeList = null;
            try
            {
                string strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                                + "\\XML\\" + Office_365_Import.Classes.MessageClass.WriterXmlFilePath;
                // A missing file is not logged; the method simply returns with empty outputs.
                if (File.Exists(strFilePath))
                {
                    objFileProtect = new FileProtection();
                    // The writer XML is stored encrypted, so it is decrypted into a string and
                    // parsed with LoadXml rather than loaded from the path.
                    string content = objFileProtect.DecryptXMLFile(strFilePath);
                    if (!string.IsNullOrEmpty(content))
                    {
                        xmldoc = new XmlDocument();
                        xmldoc.LoadXml(content);

                        // Find the Writer tag.
                        nodeList = xmldoc.GetElementsByTagName(MessageClass.WriterXMLTagName);
                        foreach (XmlNode nodWriter in nodeList)
                        {
                            // An entry is considered only when it has all three attributes: Name,
                            // Dll and ClassName. Entries missing any of them are skipped.
                            if ((nodWriter != null) &&
                                (nodWriter.Name.ToLower() == MessageClass.WriterXMLTagName.ToLower()) &&
                                (nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Name] != null) &&
                                (nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Dll] != null) &&
                                (nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.ClassName] != null)
                                )
                            {

                                // check for Writer Name.
                                if ((nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower()))
                                {
                                    // Names are compared case-insensitively, and the first
                                    // matching entry in document order wins. For example, "O365"
                                    // matches an entry named "o365", and later duplicates are
                                    // ignored.
                                    p_FactoryClassName = nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.ClassName].Value;
                                    p_DllName = nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Dll].Value;
                                    break;

                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A null p_WriterName makes ToLower throw. That exception is logged here, and the
                // outputs stay empty.
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", ex);
            }
        }

        /// <summary>
        /// This method gets the Assmebly Name and Class name from the XML file. 
        /// </summary>
        /// <param name="p_WriterName">Writer Name</param>
        /// <param name="p_FactoryClassName">Class name of the found writer with the required p_version; empty if not found</param>
        /// <param name="p_DllName">Dll Name</param>
        /// <param name="p_Version">Writer version</param>
        public void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName, out string p_DllName, string p_Version)
        {
            // The out values are assigned before the try block, so every early exit and every
            // exception leaves them as empty strings.
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;

            FileProtection objFileProtect = null;
            XmlDocument xmldoc = null;
            XmlNodeList nodeList = null;
            try
            {
                string strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                                + "\\XML\\" + Office_365_Import.Classes.MessageClass.WriterXmlFilePath;
                if (File.Exists(strFilePath))
                {
                    objFileProtect = new FileProtection();
                    string content = objFileProtect.DecryptXMLFile(strFilePath);
                    if (!string.IsNullOrEmpty(content))
                    {
                        xmldoc = new XmlDocument();
                        xmldoc.LoadXml(content);

                        // Find the Writer tag.
                        nodeList = xmldoc.GetElementsByTagName(MessageClass.WriterXMLTagName);
                        foreach (XmlNode nodWriter in nodeList)
                        {
                            if ((nodWriter != null) &&
                                (nodWriter.Name.ToLower() == MessageClass.WriterXMLTagName.ToLower()) &&
                                (nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Name] != null) &&
                                (nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Dll] != null) &&
                                (nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.ClassName] != null)
                                )
                            {

                                // A null or empty version falls back to matching by name alone,
                                // which is the same result as the three-argument overload.
                                if (!string.IsNullOrEmpty(p_Version))
                                {
                                    // check for Writer Name and version.
                                    // An entry without a version attribute does not match.
                                    if ((nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower()) &&
                                        (nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Version] != null) &&
                                        (nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Version].Value.ToLower() == p_Version.ToLower()))
                                    {
                                        // A match needs both the name and the version to be equal,
                                        // ignoring case. For example, "V2" matches an entry with
                                        // version "v2", but not one with "v2.0".
                                        p_FactoryClassName = nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                                else
                                {
                                    // check for Writer Name.
                                    if ((nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower()))
                                    {
                                        p_FactoryClassName = nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = nodWriter.Attributes[Office_365_Import.Classes.RdrWriXMlAttributes.Dll].Value;
                                        break;

                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Failures while reading, decrypting or parsing the file end up here and leave
                // both outputs empty.
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", ex);

            }
        }

        #endregion Helper Methods

        #region Delegate

        /// <summary>
        /// These nested delegates are the types of eveExportFailure and eveExportDriveFull.
        /// Subscribers must use these types, not the TORTEZA.Writer ones.
        /// </summary>
        public delegate void ExportFailure(ItemInfo p_objItemInfo);
        public delegate void ExportDriveFull();

        #endregion Delegate
    }
}
