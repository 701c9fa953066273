/*
 * Pipeline stage that runs member meshing through MemberMesher.DoWork and wraps faults in a
 * MemberMeshResult; FixReferences does no remapping afterwards.
 */
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

using System.Threading;

using static IXRARIX.Core.Utility.Debugging;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
    internal class MemberMeshingThread :
        BaseThread< MemberMeshInput, MemberMeshResult >
    {
        public static MemberMeshingThread Instance { get; } = new MemberMeshingThread();

        private MemberMeshingThread() { }

        protected override MemberMeshResult Work(
           MemberMeshInput copy,  EventTaskProgress taskProgress,   CancellationToken checkCancel)
        {
            MemberMeshResult result = MemberMesher.DoWork(copy, taskProgress, checkCancel);
            // Checked again after DoWork so a cancelled run throws rather than returning its
            // result.
            checkCancel.ThrowIfCancellationRequested();
            return result;
        }

        protected override MemberMeshResult MakeFaultedTask(PipelineError error)
        {
            return new MemberMeshResult(error);
        }

        protected override void FixReferences(MemberMeshResult result, MemberMeshInput data)
        {
        }
    }
}
