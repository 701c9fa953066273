/*
 * Abstract base for objects in the structure, built on BaseData with its name-based and copy
 * constructors. It gives each object a point for placing its annotation, chosen by the object's
 * runtime type.
 */
using System;
using IXRARIX.Data;
using IXRARIX.Data.Preferences;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Plate;

namespace IXRARIX.VisualFoundation.Data.Structure {
    /// <summary> Parent class for all objects in the structure. </summary>
    public abstract class StructureObject : BaseData {
        #region Enumerations and Static Fields

        /// <summary>
        /// These are declared here for use by code that moves or names structure objects.
        /// </summary>
        public enum MoveMethod { MoveOrigin, Selected, EntireModel, EntireModelToGeometricCenter, EntireModelOriginAtMinCoordinate }
        public enum NameOrder { X_Y_Z, Y_X_Z, Polar_Z }
        #endregion

        #region Constructors

        protected StructureObject(String name) : base(name) { }
        protected StructureObject(StructureObject d) : base(d) { }
        #endregion

        #region Properties

        /// <summary>
        /// Type checks run in order, so an object that is both an IPoint3D and an ILine3D returns
        /// itself. Types not listed get null, and subclasses may override this.
        /// </summary>
        public virtual IPoint3D AnnotationPoint {
            get {
                if (this is IPoint3D) return (IPoint3D) this;
                if (this is CompoundWall) return ((CompoundWall) this).Center;
                if (this is ILine3D) return ((ILine3D) this).MidPoint();
                if (this is IPlate) return ((IPlate) this).Centroid;
                if (this is Area) return ((Area) this).Centroid;
                return null;
            }
        }
        #endregion
    }
}
