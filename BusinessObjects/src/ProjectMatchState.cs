#region Using directives

using System;
using System.Globalization;
using AppUtilities;
using System.Diagnostics;
using BusinessObjects;

#endregion

namespace BusinessObjects
{
	/// <summary>
	/// Describes the match state of the current compiled project vs the project
	/// on the controller.
	/// </summary>
	public class ProjectMatchState
	{
        /// <summary>
        /// The three lists are created once here and only cleared by each check, never replaced, so
        /// a caller holding a list sees the results of the latest check.
        /// </summary>
        public ErrorList MismatchModuleList;
        public ErrorList MismatchIOCountList;
        public ErrorList MissingModuleList;
		public bool Guid;
		public bool Name;
		public bool Version;
		public bool HWConfig;
		public bool BaseID;
		public bool HWSufficient;   // Is Controller HW Sufficient
		// These can be identical even if HWConfig is not.
		public bool IOConfig;
		public bool IOCounts;
		public bool Project;
		public bool ProjectConfig;
		public bool InitialVals;
		public bool Retentives;
		public bool Presets;
		public bool Flowcharts;
		public bool Messages;
		public bool Logic;

		public ProjectMatchState()
		{
            MismatchModuleList = new ErrorList();
            MismatchIOCountList = new ErrorList();
            MissingModuleList = new ErrorList();
		}

		/// <summary>
		/// Resets every flag except Logic, which only CheckProject assigns.
		/// </summary>
		public void ClearMatchState()
		{
			Guid = false;
            Name = false;
            Version = false;
            HWConfig = false;
            BaseID = false;
            HWSufficient = false;
            IOConfig = false;
            IOCounts = false;
			Project = false;
            ProjectConfig = false;
            InitialVals = false;
			Retentives = false;
			Presets = false;
			Flowcharts = false;
			Messages = false;
		}

		public void CheckProject(Project project, byte binarySchema)
		{
			// Initialize the return structure
            MismatchModuleList.Clear();
            MismatchIOCountList.Clear();
            MissingModuleList.Clear();
            ClearMatchState();

		    // Get the project info buffer to check versions.
            var projectInfoFromController = new DeviceProjectInfo();
            // FromCompileBuf reads from the buffer's current read position, so the seek to the
            // ProjectInfo section must come first.
            project.UploadBuffer.SeekSection(CompileBuffer.Sections.ProjectInfo);
            projectInfoFromController.FromCompileBuf(project.UploadBuffer);

            // Initialize the count of I/O.
            project.ControllerCom.Configuration.InitializeIOStats(project.ConfigurationDS);

            // Major and minor are packed into one int so a single compare covers both. For
            // example, major 2 and minor 5 give 2 * 65536 + 5 = 131077. Minor comes from two
            // bytes, so it stays below 65536 and cannot carry into the major part.
            var controllerVersion = (project.ControllerCom.ProjectInfo.MajorVersion * 65536) +
                              project.ControllerCom.ProjectInfo.MinorVersion;
		    // int.Parse throws if the project's version strings are not plain integers.
		    // InvariantInfo keeps parsing independent of the current culture.
		    var projectVersion = ((int.Parse(project.MajorVersion, NumberFormatInfo.InvariantInfo) * 65536) +
                              int.Parse(project.MinorVersion, NumberFormatInfo.InvariantInfo));

            Guid = project.ProjectGUID == project.ControllerCom.ProjectInfo.GUID;
		    Name = project.Name == project.ControllerCom.ProjectInfo.Name;
		    Version = projectVersion == controllerVersion;

		    BaseID = project.ControllerCom.Configuration.BaseID == project.Configuration.BaseID;
		    // IsEqual fills MismatchModuleList. The list was cleared above, so it holds only this
		    // run's entries.
		    HWConfig = project.ControllerCom.Configuration.IsEqual(project, project.Configuration, MismatchModuleList);
		    HWSufficient = project.ControllerCom.Configuration.IsHWSufficient(project.Configuration, MismatchIOCountList);
		    IOConfig = project.ControllerCom.Configuration.IsEqualIOConfig(project.Configuration);
			IOCounts = project.ControllerCom.Configuration.IsEqualIOCount(project.Configuration);
            project.ControllerCom.Configuration.GetMissingModules(project.Configuration, MissingModuleList);
			// Project compares the whole buffer. The per-section flags below show which part
			// differs.
			Project = project.UploadBuffer.ProjectMatchTest(project.CompileBuffer);
			ProjectConfig = project.UploadBuffer.SectionMatchTest(project.CompileBuffer, binarySchema,
				CompileBuffer.Sections.ProjectInfo);
			InitialVals = project.UploadBuffer.SectionMatchTest(project.CompileBuffer, binarySchema,
				CompileBuffer.Sections.InitialData);
			Retentives = project.UploadBuffer.SectionMatchTest(project.CompileBuffer, binarySchema,
				CompileBuffer.Sections.RetentiveMasks);
			Presets = project.UploadBuffer.SectionMatchTest(project.CompileBuffer, binarySchema,
				CompileBuffer.Sections.DataItemPresets);
			Flowcharts = project.UploadBuffer.SectionMatchTest(project.CompileBuffer, binarySchema,
				CompileBuffer.Sections.Flowcharts);
			Messages = project.UploadBuffer.SectionMatchTest(project.CompileBuffer, binarySchema,
				CompileBuffer.Sections.Messages);

			// Logic holds only when both flowcharts and messages match.
			Logic = Flowcharts && Messages;		
		}

        /// <summary>
        /// Hardware-only check. Identity and section flags stay false after ClearMatchState.
        /// </summary>
        public void CheckHardware(Project project)
        {
            // Initialize the return structure
            MismatchModuleList.Clear();
            MismatchIOCountList.Clear();
            MissingModuleList.Clear();
            ClearMatchState();

            BaseID = project.ControllerCom.Configuration.BaseID == project.Configuration.BaseID;
            HWConfig = project.ControllerCom.Configuration.IsEqual(project, project.Configuration, MismatchModuleList);
            HWSufficient = project.ControllerCom.Configuration.IsHWSufficient(project.Configuration, MismatchIOCountList);
            IOConfig = project.ControllerCom.Configuration.IsEqualIOConfig(project.Configuration);
            IOCounts = project.ControllerCom.Configuration.IsEqualIOCount(project.Configuration);
            project.ControllerCom.Configuration.GetMissingModules(project.Configuration, MissingModuleList);
        }

        /// <summary>
        /// This is a simplistic way to determine whether dissimilarities between the local
        /// project and the target can be easily rectified by a download. It makes no
        /// determination on whether the target is in a "safe" state. But, outside considerations
        /// about the target operating state must be preformed to determine that safety and
        /// these are best handled in the UI and UI update loop.
        /// 
        /// The restrictions:
        ///     1. The target and local project must be identical except for a
        ///        compile-able difference in the logic, which includes settings, orders
        ///        of flowcharts, force/retentive masks, and data item presets.
        ///     2. The target hardware must be sufficient to run the project.
        /// </summary>
        public bool SameProjectWithDifferences
		{
			[DebuggerStepThrough]
			get 
			{
				// Needs !Project: an identical project returns false, because there is no
				// difference to download.
				return Guid && BaseID && HWSufficient && !Project;
			}
		}
	}
}
