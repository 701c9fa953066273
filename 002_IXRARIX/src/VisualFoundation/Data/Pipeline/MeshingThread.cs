/*
 * Pipeline stage that runs the mesher and then rewires the mesh plates to the model's own Node
 * objects. Work passes RunMesher a callback that throws on cancellation. FixReferences, on the
 * main thread, replaces each referenced node that has a non-negative ID with the model node of the
 * same ID. Faults become a MeshingResult holding the PipelineError.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Structure;

using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using static IXRARIX.Core.Utility.Debugging;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
    internal class MeshingThread :
        BaseThread<MeshingInput, MeshingResult>
    {
        public static MeshingThread Instance { get; } = new MeshingThread();

        private MeshingThread() { }

        protected override MeshingResult Work(MeshingInput copy, 
            EventTaskProgress progress,  CancellationToken token)
        {
            AssertObject(copy, "copy sent to MeshingThread.Work");

            MeshingResult result = MeshController.RunMesher(copy, progress, () => token.ThrowIfCancellationRequested());

            // Checked after RunMesher so a run cancelled near its end still throws.
            token.ThrowIfCancellationRequested();

            return result;
        }

        protected override void FixReferences(MeshingResult result, MeshingInput data)
        {
            AssertMainThread();
            if (result != null && result.TaskInfo.Error == null &&
                result.Mesh != null)
            {
                // Model node IDs must be unique or ToDictionary throws.
                var nodeSource = data.Model.Nodes.ToDictionary(n => n.ID); //Map back to the original nodes
                // Plates are processed in parallel; the dictionary is only read, and each plate's
                // nodes are written only by that plate's iteration.
                Parallel.ForEach(result.Mesh.DataPlates, plate =>
                {
                    for (int n = 0; n < plate.NodeCount; n++)
                    {
                        Node node = plate.ReferencedNode(n);
                        // Nodes with a negative ID, such as -1, are kept as they are; a
                        // non-negative ID absent from the model throws KeyNotFoundException.
                        if (node.ID > -1)
                        {
                            Node from = nodeSource[node.ID];
                            plate.ReferencedNode(n, from);
                        }
                    }
                });
            }
        }

        protected override MeshingResult MakeFaultedTask(IXRARIX.Core.Pipeline.PipelineError error)
        {
            return new MeshingResult(error);
        }
    }
}
