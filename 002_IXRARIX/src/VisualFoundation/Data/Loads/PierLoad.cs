/*
 * Defines a node load on a Pier that leaves all load data to its base class. It adds only a
 * cloning constructor, an optional static graphics hook invoked from CreateVisual, and its own
 * version markers framing the base data in the binary stream.
 */
using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    public class PierLoad : BaseNodeLoad<Pier>
    {
        #region Static Members

        /// <summary>
        /// Left null, no visual is created; when set, CreateVisual calls it with the load.
        /// </summary>
        public static Action<PierLoad> GraphicsFactory;

        #endregion

        #region Constructors

        public PierLoad()
        {
        }

        public PierLoad(Pier n) : base(n)
        {
        }

        public PierLoad(PierLoad load) : base(load)
        {
        }

        public PierLoad(PierLoad load, Pier n) : base(load, n)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override Load Clone()
        {
            return new PierLoad(this);
        }

        public override void PrivateProjectAssignment(IBaseData idata)
        {
            var other = idata as PierLoad;
            // Pier loads carry no extra fields, so the base assignment is the whole copy.
            base.PrivateProjectAssignment(other);
        }

        #endregion Public Methods

        protected override void CreateVisual()
        {
            GraphicsFactory?.Invoke(this);
        }

        #region Write and Read

        public override void Write(BinaryWriter stream)
        {
            const int version = 20141009;
            // The version is written before and after the base data, and Read checks both copies.
            stream.Write(version);
            base.Write(stream);
            stream.Write(version);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, "PierLoad", 20141009);
            base.Read(stream, project);
            ReadFile.DoubleCheckVersion(stream, version);
        }

        #endregion
    }
}
