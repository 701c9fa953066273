/*
 * Nested in Model, IModelCollection extends IManagingCollection with one addition: an enumeration
 * of StructureObject children named SelectableChildren.
 */
using System.Collections.Generic;

using IXRARIX.Data;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;

namespace IXRARIX.VisualFoundation.Data.Structure {
    public partial class Model : IReadonlyModel {
        #region Fields
            public interface IModelCollection : IManagingCollection {
                IEnumerable<StructureObject> SelectableChildren { get; }
            }
        #endregion
    }
}
