using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.FEA;
using IXRARIX.FEA.Model;

namespace IXRARIX.VisualFoundation.Data
{
    /// <summary>
    /// Writes the analysis model of a project for the sibling analysis program: a text file of
    /// lines of tab-separated fields (kip and inch), one block per kind of object (a header line
    /// with the kind and the count, then one line each), objects named by their analysis names:
    /// nodes (location, supported DOFs, support springs), members (nodes, material, section,
    /// beta), plates (thickness, material, nodes), springs, then each load case with its
    /// combination factors, gravity and loads, and, when asked, each result case's node
    /// displacements.
    /// </summary>
    public static class SaveAsVAP
    {
        public const int Version = 1;

        /// <summary>
        /// Null when the file was written, else what went wrong. Throws OperationCanceledException
        /// when the progress is cancelled.
        /// </summary>
        public static string Save(string filePath, StructuralProject project, CancelTaskProgress progress, bool withResults)
        {
            try
            {
                using (var writer = new StreamWriter(filePath, false))
                {
                    Write(writer, project, progress, withResults);
                }
                return null;
            }
            catch (IOException e)
            {
                return "Could not write " + filePath + ".\nDetails: " + e.Message;
            }
            catch (UnauthorizedAccessException e)
            {
                return "Could not write " + filePath + ".\nDetails: " + e.Message;
            }
        }

        private static void Write(TextWriter writer, StructuralProject project, CancelTaskProgress progress, bool withResults)
        {
            var model = project.theModel;
            void Line(params object[] fields) => writer.WriteLine(string.Join("\t", fields.Select(Text)));

            Line("VisualFoundation analysis model", Version, "kip", "inch");
            Line("Structure", project.IsPlane ? "Plane" : "Space", project.IsTruss ? "Truss" : "Frame");

            Line("Nodes", model.Nodes.Count);
            foreach (var n in model.Nodes)
                Line(n.ProductID, n.X, n.Y, n.Z, (int)n.Supports, n.TranslationSpring, n.RotationSpring);
            progress?.ThrowIfCanceled();

            Line("Members", model.Members.Count);
            foreach (var m in model.Members)
                Line(m.ProductID, m.Node1.ProductID, m.Node2.ProductID, m.Material.Name, m.Material.E, m.Material.G, m.Material.UnitWeight,
                    m.Shape.Area, m.Shape.I1, m.Shape.I2, m.Shape.J, m.Beta, m.StartOffset, m.EndOffset);
            progress?.ThrowIfCanceled();

            Line("Plates", model.Plates.Count);
            foreach (var p in model.Plates)
                Line(new object[] { p.ProductID, p.Thickness, p.Material.Name, p.Material.E, p.Material.Nu, p.Material.UnitWeight, p.MembraneOnly }
                    .Concat(p.Nodes.Select(n => n.ProductID)).ToArray());
            progress?.ThrowIfCanceled();

            Line("Springs", model.Springs.Count);
            foreach (var s in model.Springs)
                Line(s.ProductID, s.Node.ProductID, s.Direction.X, s.Direction.Y, s.Direction.Z, s.Action, s.InfinitelyStiff, s.Stiffness);
            progress?.ThrowIfCanceled();

            Line("Load Cases", project.LoadCases.Count);
            foreach (var lc in project.LoadCases)
            {
                Line("Load Case", lc.Name, lc.Gravity[0], lc.Gravity[1], lc.Gravity[2]);
                Line("Combination", lc.Combination.Count);
                foreach (var c in lc.Combination)
                    Line(c.Name, c.Factor, c.Source);
                Line("Nodal Loads", lc.NodalLoads.Count);
                foreach (var l in lc.NodalLoads)
                    Line(l.Node.ProductID, l.DOF, l.Magnitude);
                Line("Member Loads", lc.MemberLoads.Count);
                foreach (var l in lc.MemberLoads)
                    Line(l.Member.ProductID, l.DOF, l.Type, l.W1, l.W2, l.D1, l.D2);
                Line("Plate Loads", lc.PlateLoads.Count);
                foreach (var l in lc.PlateLoads)
                    Line(new object[] { l.Plate.ProductID, l.Direction }.Concat(l.CornerForces.Cast<object>()).ToArray());
                progress?.ThrowIfCanceled();
            }

            var results = withResults ? project.Results : new List<FEA.Results.Engine.ResultCase>();
            Line("Result Cases", results.Count);
            foreach (var rc in results)
            {
                Line("Result Case", rc.FullName, model.Nodes.Count);
                foreach (var n in model.Nodes)
                    Line(new object[] { n.ProductID }.Concat(Enum.GetValues(typeof(GlobalDOF)).Cast<GlobalDOF>().Select(dof => (object)rc.Displacement(n, dof))).ToArray());
                progress?.ThrowIfCanceled();
            }
        }

        private static string Text(object field)
        {
            switch (field)
            {
                case null:
                    return "";
                case double d:
                    return d.ToString("R", CultureInfo.InvariantCulture);
                case string s:
                    return s.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
                default:
                    return Convert.ToString(field, CultureInfo.InvariantCulture);
            }
        }
    }
}
