/**************************************************************/
/**
*** \file IXRARIX.Management/Data/AnalysisTaskInfo.cs
*** \namespace IXRARIX.VisualAnalysis.Data
***
*** \class IXRARIX.VisualAnalysis.Data::AnalysisTaskInfo
*** \brief AnalysisTask Information
***/
/**************************************************************/

#region Using Directives

using System.Collections.Generic;

using IXRARIX.Core.Pipeline;

using IXRARIX.FEA.Results.Engine;

#endregion

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Attaches finite-element analysis statistics to a pipeline task result, built on TaskInfo's
    /// error, warnings and log. Both public constructors freeze the statistics when they are
    /// non-null. WithLog returns a copy only when given a different log instance, and that copy
    /// reuses the same statistics object.
    /// </summary>
    public class AnalysisTaskInfo : TaskInfo
    {
        private readonly AnalysisInformation sge;

        public AnalysisInformation FEAStats
        {
            get
            {
                return this.sge;
            }
        }

        #region Initialization

        public AnalysisTaskInfo( PipelineError error, AnalysisInformation stats )
            : base( error )
        {
            this.sge = stats;
            // A null stats is accepted: the null-conditional skips Freeze and FEAStats stays null.
            FEAStats?.Freeze();
        }

        public AnalysisTaskInfo( IEnumerable<string> warnings, AnalysisInformation stats )
            : base( warnings )
        {
            this.sge = stats;
            FEAStats?.Freeze();
        }

        public override TaskInfo WithLog( PipelineLog log )
        {
            // The check is by reference, so an equal but distinct log still produces a new
            // instance; passing the current log returns this.
            if ( !ReferenceEquals( log, Log ) )
            {
                return new AnalysisTaskInfo( Error, Warnings, log, FEAStats );
            }

            return this;
        }

        #endregion

        /// <summary>
        /// Does not call Freeze, because its only caller, WithLog, passes statistics already
        /// handled by a public constructor.
        /// </summary>
        private AnalysisTaskInfo( PipelineError error, IEnumerable<string> warnings,
            PipelineLog log, AnalysisInformation stats )
            : base( error, warnings, log )
        {
            this.sge = stats;
        }
    }
}
