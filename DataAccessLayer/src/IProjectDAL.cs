/*
 * Declares a name-keyed contract for loading, saving and deleting project data, loading
 * configurations, and reporting errors as a flag plus messages.
 */
using System.Collections.Generic;
namespace DataAccessLayer
{
    public interface IProjectDAL
    {
        void Load(string Name);

        void Save(string Name);

        void Delete(string Name);

        ProjectDataSet ProjectDS { get; set; }

        void LoadConfigurations(string Name);

        /// <summary>
        /// Get-only, unlike ProjectDS, so callers cannot replace this dataset through the
        /// interface.
        /// </summary>
        ConfigurationDataSet ConfigurationDS { get; }

        bool Errors { get; }

        List<string> ErrorList { get; }
    } // interface IProjectDAL

} // namespace DataAccessLayer
