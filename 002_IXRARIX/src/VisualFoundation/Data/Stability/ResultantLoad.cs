/*
 * Immutable holder of a resultant load: its force and moment vectors, the point where they act,
 * the load source it came from and the data object that carries the load. Values are set once in
 * the constructor and exposed read-only; the loadedObject argument surfaces as DataObject.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualFoundation.Data.Stability
{
    internal class ResultantLoad
    {
        private readonly IVector3D _force;
        private readonly IVector3D _moment;
        private readonly IPoint3D _location;
        private readonly LoadSource _loadSource;
        private readonly BaseData _dataObject;

        public IVector3D Force => _force;

        public IVector3D Moment => _moment;

        public IPoint3D Location => _location;

        public LoadSource LoadSource => _loadSource;

        public BaseData DataObject => _dataObject;

        public ResultantLoad(IVector3D force, IVector3D moment, IPoint3D location, LoadSource loadSource, BaseData loadedObject)
        {
            _force = force;
            _moment = moment;
            _location = location;
            _loadSource = loadSource;
            _dataObject = loadedObject;
        }
    }
}
