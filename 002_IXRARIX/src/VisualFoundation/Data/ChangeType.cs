namespace IXRARIX.VisualFoundation.Data
{
    /// <summary>
    /// Describes the different reasons for a PropertyChanged event in VisualFoundation
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// Change to the project name
        /// </summary>
        Project,

        /// <summary>
        /// Project saved
        /// </summary>
        Save,

        /// <summary>
        /// Change to the project's analysis criteria
        /// </summary>
        Criteria,

        /// <summary>
        /// Change to the project's data such as materials or sections
        /// </summary>
        Data,

        /// <summary>
        /// Change to the selected model objects
        /// </summary>
        Selection,

        /// <summary>
        /// Show a different window in the main viewer
        /// </summary>
        Window,

        /// <summary>
        /// Change the unit system
        /// </summary>
        Units,

        /// <summary>
        /// Completed check of stabilitly
        /// </summary>
        StabilityDone,

        /// <summary>
        /// Completed mesh generation
        /// </summary>
        MeshingDone,

        /// <summary>
        /// Completed member mesh generation
        /// </summary>
		MemberMeshingDone,

		/// <summary>
		/// Completed application of area loads to mesh
		/// </summary>
		AreaLoadsDone,

        /// <summary>
        /// Completed analytic solution
        /// </summary>
        AnalysisDone,

        /// <summary>
        /// Completed design
        /// </summary>
        DesignDone,

        /// <summary>
        /// Change in report settings from file(s) read
        /// </summary>
        ReportSettings,

		/// <summary>
		/// Change in available report tables
		/// </summary>
		ReportTables,

		/// <summary>
		/// Change in active report tables
		/// </summary>
		ReportTableSelect,

		/// <summary>
		/// Report creation finished
		/// </summary>
		ReportCreated,

		/// <summary>
		/// New report template chosen.
		/// </summary>
		ReportTemplate
	}
}
