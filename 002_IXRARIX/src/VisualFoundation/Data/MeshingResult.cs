/*
 * Carries the outcome of a meshing run through the pipeline: either an error with a null Mesh, or
 * mesh data with the default task info. WithLog returns a new result with the log attached to its
 * task info, sharing the same mesh data.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data
{
	public class MeshingResult : IPipelineResult
    {
        private readonly TaskInfo mTaskInfo;
        private readonly MeshData mMesh;

        public TaskInfo TaskInfo => mTaskInfo;

        public MeshData Mesh => mMesh;

        public MeshingResult(PipelineError error)
        {
            Debugging.AssertObject(error, "error sent to MeshingResult");
            mTaskInfo = new TaskInfo(error);
            // On this error path Mesh is null, so callers should check TaskInfo before they use
            // Mesh.
            mMesh = null;
        }

        public MeshingResult(MeshData mesh)
        {
            Debugging.AssertObject(mesh, "mesh sent to MeshingResult");
            mTaskInfo = TaskInfo.Default;
            mMesh = mesh;
        }

        private MeshingResult(MeshingResult other, PipelineLog log)
        {
            mTaskInfo = other.TaskInfo.WithLog(log);
            mMesh = other.mMesh;
        }

        IPipelineResult IPipelineResult.WithLog(PipelineLog log) => new MeshingResult(this, log);
    }
}
