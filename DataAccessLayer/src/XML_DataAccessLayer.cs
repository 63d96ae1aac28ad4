using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace DataAccessLayer
{
    /// <summary>
    /// Keeps a project in an XML file (Name is the full path with its extension) and reads the
    /// hardware catalogue. Failures are not thrown: each call clears ErrorList and adds a message
    /// to it, and Errors tells whether the last call failed.
    /// </summary>
    public class XML_DataAccessLayer : IProjectDAL
    {
        private ProjectDataSet _ProjectDS = new ProjectDataSet();
        private ConfigurationDataSet _ConfigurationDS;
        private readonly List<string> _ErrorList = new List<string>();

        /// <summary>
        /// Load fills this same data set, so references taken before the load stay valid.
        /// </summary>
        public ProjectDataSet ProjectDS
        {
            get { return _ProjectDS; }
            set { _ProjectDS = value; }
        }

        /// <summary>The catalogue of the last successful LoadConfigurations, else null.</summary>
        public ConfigurationDataSet ConfigurationDS
        {
            get { return _ConfigurationDS; }
        }

        public bool Errors
        {
            get { return _ErrorList.Count > 0; }
        }

        public List<string> ErrorList
        {
            get { return _ErrorList; }
        }

        public void Load(string Name)
        {
            _ErrorList.Clear();
            try
            {
                _ProjectDS.Clear();
                _ProjectDS.ReadXml(Name, XmlReadMode.IgnoreSchema);
            }
            catch (Exception ex)
            {
                AddError(Name, ex);
            }
        }

        /// <summary>Writes every current row; accepting the changes is left to the caller.</summary>
        public void Save(string Name)
        {
            _ErrorList.Clear();
            try
            {
                _ProjectDS.WriteXml(Name, XmlWriteMode.IgnoreSchema);
            }
            catch (Exception ex)
            {
                AddError(Name, ex);
            }
        }

        public void Delete(string Name)
        {
            _ErrorList.Clear();
            try
            {
                File.Delete(Name);
            }
            catch (Exception ex)
            {
                AddError(Name, ex);
            }
        }

        /// <summary>Reads the catalogue into a new data set, published only if the read succeeds.</summary>
        public void LoadConfigurations(string Name)
        {
            _ErrorList.Clear();
            try
            {
                ConfigurationDataSet configurationDS = new ConfigurationDataSet();
                configurationDS.ReadXml(Name, XmlReadMode.IgnoreSchema);
                _ConfigurationDS = configurationDS;
            }
            catch (Exception ex)
            {
                AddError(Name, ex);
            }
        }

        private void AddError(string Name, Exception ex)
        {
            _ErrorList.Add(String.Format("{0}: {1}", Name, ex.Message));
        }
    }
}
