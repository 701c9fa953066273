/*
 * Holds one immutable set of slab reinforcement settings: layer count, which bars sit on top in
 * each mat, design approach, candidate bar patterns and covers. Each With method returns a new
 * copy with one value changed. These values feed the minimum thickness and effective depth
 * calculations, binary save and load, the reinforcement report, and the mat objects built by
 * InitializeSlabReinforcement. Preferred takes its defaults from the static preferences and from
 * the slab rebar pattern database when it is loaded.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Preferences;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Plates.Concrete.Database;
using IXRARIX.Design.Plates.Concrete.SlabDesign;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.VisualFoundation.Data.Design;

namespace IXRARIX.VisualFoundation.Data.Structure {
    public sealed class SlabReinforcement {
        /// <summary>
        /// Both cover preferences default to 1.5 in the small length unit. A new cover value is
        /// read from them only when Preferred builds an instance.
        /// </summary>
        public static readonly PhysicalPreference DefaultTopCover =
            new PhysicalPreference("Slab Top Cover", 1.5,
                ETUnit.LENGTH_SMALL_UNIT, 0.001, 10000000, -1);
        public static readonly PhysicalPreference DefaultBottomCover = 
            new PhysicalPreference("Slab Bottom Cover", 1.5, 
            ETUnit.LENGTH_SMALL_UNIT, 0.001, 10000000, -1);
        /// <summary>
        /// The private constructor takes a value of 1 to mean a single mat; any other value gives
        /// two mats.
        /// </summary>
        public static readonly IntPreference DefaultBarLayers = 
            new IntPreference("Slab Bar Layers", 2, 1, 2);

        private readonly bool useOneLayer;
        private readonly bool areTopMatXBarsTopLayer;
        private readonly bool areBottomMatXBarsTopLayer;
        private readonly bool areSingleMatXBarsTopLayer;
        private readonly DesignApproach approach;
        private readonly OptimizationSets barPatterns;
        /// <summary>
        /// Used only when there are two mats. The single-mat branches of MinimumSlabThickness and
        /// InitializeSlabReinforcement use bottomCover alone.
        /// </summary>
        private readonly double twoMatTopCover;
        private readonly double bottomCover;

        /// <summary>
        /// Wraps one pattern: the one with the smallest AreaPerInch when the pattern database is
        /// loaded and not empty, otherwise SlabRebarSet.FourAtTwelve.
        /// </summary>
        private static OptimizationSets DefaultOptimizationSet() {
            return new OptimizationSets(
                MoreLinq.SequenceOne((SlabRebarPatterns.IsLoaded && SlabRebarPatterns.DB.Patterns.Any())
                    ? SlabRebarPatterns.DB.Patterns.MinBy(p => p.AreaPerInch) : SlabRebarSet.FourAtTwelve));
        }

        /// <summary>
        /// SlabReinforcement.Preferred
        /// </summary>
        public static SlabReinforcement Preferred() {return new SlabReinforcement();}
        static SlabReinforcement() {}
        /// <summary>
        /// Reads the preference values each time it runs, so Preferred reflects the preferences at
        /// the moment it is called.
        /// </summary>
        private SlabReinforcement() { 
            useOneLayer = DefaultBarLayers.IntValue == 1;
            areTopMatXBarsTopLayer = true;
            areBottomMatXBarsTopLayer = false;
            areSingleMatXBarsTopLayer = true;
            approach = DesignApproach.Optimize;
            barPatterns = DefaultOptimizationSet();
            twoMatTopCover = DefaultTopCover.DoubleValue;
            bottomCover = DefaultBottomCover.DoubleValue;
        }
        /// <summary>
        /// Stores every argument as given, with no range or null checks. A null barPatterns is
        /// reported later by IsValid.
        /// </summary>
        public SlabReinforcement(bool useOneLayer, bool areTopMatXBarsTopLayer,
                bool areBottomMatXBarsTopLayer, bool areSingleMatXBarsTopLayer,
                DesignApproach approach, OptimizationSets barPatterns,
                double topCover, double bottomCover) {
            this.useOneLayer = useOneLayer;
            this.areTopMatXBarsTopLayer = areTopMatXBarsTopLayer;
            this.areBottomMatXBarsTopLayer = areBottomMatXBarsTopLayer;
            this.areSingleMatXBarsTopLayer = areSingleMatXBarsTopLayer;
            this.approach = approach;
            this.barPatterns = barPatterns;
            this.twoMatTopCover = topCover;
            this.bottomCover = bottomCover;
        }
        public bool UseOneLayer { get { return useOneLayer; } }
        public bool AreTopMatXBarsTopLayer { get { return areTopMatXBarsTopLayer; } }
        public bool AreBottomMatXBarsTopLayer { get { return areBottomMatXBarsTopLayer; } }
        public bool AreSingleMatXBarsTopLayer { get { return areSingleMatXBarsTopLayer; } }
        public DesignApproach Approach { get { return approach; } }
        public OptimizationSets BarPatterns { get { return barPatterns; } }
        public double TwoMatTopCover { get { return twoMatTopCover; } }
        public double BottomCover { get { return bottomCover; } }

        /// <summary>
        /// Each With method copies every other value unchanged, so the receiver is never modified.
        /// </summary>
        public SlabReinforcement WithUseOneLayer(bool useOneLayer) {
            return new SlabReinforcement(useOneLayer, AreTopMatXBarsTopLayer,
                AreBottomMatXBarsTopLayer, AreSingleMatXBarsTopLayer, Approach, BarPatterns, TwoMatTopCover, BottomCover);}
        public SlabReinforcement WithTopMatXBarsTop(bool areTopMatXBarsTopLayer) {
            return new SlabReinforcement(UseOneLayer, areTopMatXBarsTopLayer,
                AreBottomMatXBarsTopLayer, AreSingleMatXBarsTopLayer, Approach, BarPatterns, TwoMatTopCover, BottomCover); }
        public SlabReinforcement WithBottomMatXBarsTop(bool areBottomMatXBarsTopLayer) {
            return new SlabReinforcement(UseOneLayer, AreTopMatXBarsTopLayer,
                areBottomMatXBarsTopLayer, AreSingleMatXBarsTopLayer, Approach, BarPatterns, TwoMatTopCover, BottomCover); }
        public SlabReinforcement WithSingleMatXBarsTop(bool areSingleMatXBarsTopLayer) {
            return new SlabReinforcement(UseOneLayer, AreTopMatXBarsTopLayer,
                AreBottomMatXBarsTopLayer, areSingleMatXBarsTopLayer, Approach, BarPatterns, TwoMatTopCover, BottomCover); }
        /// <summary>
        /// Whichever approach is chosen, the existing bar patterns are dropped and replaced by the
        /// default set. In Specify mode the assertion expects exactly one option in each of the six
        /// locations.
        /// </summary>
        public SlabReinforcement WithDesignApproach(DesignApproach approach) {
            SlabReinforcement reinf = new SlabReinforcement(UseOneLayer, AreTopMatXBarsTopLayer,
                AreBottomMatXBarsTopLayer, AreSingleMatXBarsTopLayer, approach, BarPatterns, TwoMatTopCover, BottomCover);
            var defaultOptions = DefaultOptimizationSet();
            if (approach == DesignApproach.Specify) {
                Debugging.AssertCondition(defaultOptions.BottomX.Count == 1
                    && defaultOptions.BottomY.Count == 1
                    && defaultOptions.TopX.Count == 1
                    && defaultOptions.TopY.Count == 1
                    && defaultOptions.SingleX.Count == 1
                    && defaultOptions.SingleY.Count == 1, "option count should be one when switching to specify");
            }
            return reinf.WithBarPatterns(defaultOptions);
        }

        public SlabReinforcement WithBarPatterns(OptimizationSets barPatterns) {
            return new SlabReinforcement(UseOneLayer, AreTopMatXBarsTopLayer,
                AreBottomMatXBarsTopLayer, AreSingleMatXBarsTopLayer, Approach, barPatterns, TwoMatTopCover, BottomCover);}
        public SlabReinforcement WithTopCover(double topCover) {
            return new SlabReinforcement(UseOneLayer, AreTopMatXBarsTopLayer,
                AreBottomMatXBarsTopLayer, AreSingleMatXBarsTopLayer, Approach, BarPatterns, topCover, BottomCover); }
        public SlabReinforcement WithBottomCover(double bottomCover) {
            return new SlabReinforcement(UseOneLayer, AreTopMatXBarsTopLayer,
                AreBottomMatXBarsTopLayer, AreSingleMatXBarsTopLayer, Approach, BarPatterns, TwoMatTopCover, bottomCover); }

        /// <summary>
        /// UseOneLayer decides whether the single-mat locations or the top and bottom mat locations
        /// are flattened.
        /// </summary>
        private IEnumerable<SlabRebarSet> FlatPatterns { get { return BarPatterns.Flat(UseOneLayer);} }
        /// <summary>
        /// Picks the pattern size with the largest RebarDiameter across every flattened pattern.
        /// </summary>
        public RebarSize LargestBar {
            get {  return FlatPatterns.Select(b => b.Size).MaxBy(b => b.RebarDiameter()); }
        }
        /// <summary> 1" for cage + cover for bottom + t for top + lap </summary>
        public double MinimumSlabThickness {
            get {
                // For one layer with a 1.5 bottom cover and a 0.5 bar, this gives 1 + 1.5 + 0.5 +
                // 0.25 = 3.25.
                double diameter = LargestBar.RebarDiameter();
                if (UseOneLayer) return 1 + BottomCover + diameter + diameter / 2; // bar plus 1/2 bar for lap length (1500.TOE.023 Commentary C15.6.1)
                // Two mats take both covers, so a 2.0 top and 1.5 bottom cover with a 0.5 bar
                // give 1 + 3.5 + 0.75 = 5.25.
                double totalCover = TwoMatTopCover + BottomCover;
                return 1 + totalCover + diameter + diameter / 2;
            }
        }
        /// <summary>
        /// Passes the cover, layer and bar-placement settings and all bar patterns on, so the
        /// result depends on which mat is in tension.
        /// </summary>
        public double MinD(double thickness, bool bottomTension) {
            return SlabDesignUtilities.MinD(thickness, bottomTension, UseOneLayer,
                BottomCover, TwoMatTopCover, AreSingleMatXBarsTopLayer, AreBottomMatXBarsTopLayer,
                AreTopMatXBarsTopLayer, BarPatterns);}

        /// <summary>
        /// SlabReinforcement.Write
        /// </summary>
        public void Write(BinaryWriter stream) {
            // The same marker opens and closes the record. The fields between must stay in the
            // exact order the BinaryReader constructor reads them.
            stream.Write(20191007);
            stream.Write(UseOneLayer);
            stream.Write(AreTopMatXBarsTopLayer);
            stream.Write(AreBottomMatXBarsTopLayer);
            stream.Write(AreSingleMatXBarsTopLayer);
            // Written as a 16-bit value and read back with ReadInt16.
            stream.Write((short)Approach);
            BarPatterns.Write(stream);
            stream.Write(TwoMatTopCover);
            stream.Write(BottomCover);
            stream.Write(20191007);
        }
        /// <summary>
        /// Create a new <code>SlabReinforcement</code> from a binary stream
        /// </summary>
        /// <param name="stream">The binary stream to read</param>
        public SlabReinforcement(BinaryReader stream) {
            // The version found at the start is checked again against the closing marker, which
            // shows whether the fields between were read in step.
            int version = ReadFile.CheckVersion(stream, "SlabReinforcement", 20191007);
            useOneLayer = stream.ReadBoolean();
            areTopMatXBarsTopLayer = stream.ReadBoolean();
            areBottomMatXBarsTopLayer = stream.ReadBoolean();
            areSingleMatXBarsTopLayer = stream.ReadBoolean();
            approach = (DesignApproach)stream.ReadInt16();
            barPatterns = new OptimizationSets(stream);
            twoMatTopCover = stream.ReadDouble();
            bottomCover = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version); 
        }
        /// <summary> checks that the reinforcement is at least partially valid </summary>
        public string IsValid() {
            // An empty location in the active layout fails here before any mats are built.
            // Otherwise the error, if any, comes from mats built with fy 60.
            if (BarPatterns == null || BarPatterns.Locations(UseOneLayer).Any(loc => !loc.Any()))
                return "At least one rebar option is required in each direction.";
            return InitializeSlabReinforcement(60).Error();
        }
        public override bool Equals(object obj) { return Equals(obj as SlabReinforcement); }
        /// <summary>
        /// Uses only Approach, which equal instances always share, so it stays consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode() { return ((short)Approach);}
        /// <summary>
        /// Covers are compared through DoubleUtility.Equals rather than ==. Bar patterns are
        /// compared with the OptimizationSets == operator.
        /// </summary>
        private bool Equals(SlabReinforcement other) {return other != null && UseOneLayer == other.UseOneLayer
                    && AreTopMatXBarsTopLayer == other.AreTopMatXBarsTopLayer
                    && AreBottomMatXBarsTopLayer == other.AreBottomMatXBarsTopLayer
                    && AreSingleMatXBarsTopLayer == other.AreSingleMatXBarsTopLayer
                    && Approach == other.Approach
                    && BarPatterns == other.BarPatterns
                    && DoubleUtility.Equals(TwoMatTopCover, other.TwoMatTopCover)
                    && DoubleUtility.Equals(BottomCover, other.BottomCover); }
        /// <summary>
        /// Two nulls are equal. A null left operand against a non-null right operand is unequal.
        /// Otherwise the comparison goes through Equals.
        /// </summary>
        public static bool operator == (SlabReinforcement a, SlabReinforcement b) {
            if (ReferenceEquals(a, b)) return true;
            return !ReferenceEquals(a, null) && a.Equals(b);;
        }
        public static bool operator != (SlabReinforcement a, SlabReinforcement b) {return !(a == b);}

        /// <summary>
        /// The general detail lines come first. The second part depends on Approach: search
        /// patterns when optimizing, the specified bars otherwise.
        /// </summary>
        public string ReportReinforcement() {
            return new UISlabReinforcement(this).Map(ui => 
                String.Join(Environment.NewLine, ReportGeneral(ui),
                    Approach == DesignApproach.Optimize ? ReportOptimize() : ReportSpecify(ui)));
        }
        /// <summary>
        /// Keeps only the results under the "Reinforcement Details" heading, one "Name: Value" line
        /// each, with each name trimmed.
        /// </summary>
        private static string ReportGeneral(UIObject ui) {
            return String.Join(Environment.NewLine,
                ui.BuildReport().SubCategories.
                    Where(c => c.Heading == "Reinforcement Details").SelectMany(c => c.Results).
                    Select(r => r.Name.Trim() + ": " + r.Value)
            );
        }
        private string ReportOptimize() {
            return "Search Patterns: " + String.Join(", ", FlatPatterns.Select(p=>p.Text()));
        }
        private static string ReportSpecify(UISlabReinforcement ui) { return ui.SpecifiedReinforcing.ReportSlabBars(); }
        /// <summary> uses the slab reinforcement to generate a slab design based on this reinforcement </summary>
        public ISlabReinforcement InitializeSlabReinforcement(Double fy) {
            return UseOneLayer ? (ISlabReinforcement)
                SingleMatReinforcement.Default.WithMat(DefaultMat(AreSingleMatXBarsTopLayer)).
                    WithBottomCover(BottomCover).WithFy(fy) :
                TwoMatReinforcement.Default.WithTopMat(DefaultMat(AreTopMatXBarsTopLayer)).
                    WithBottomMat(DefaultMat(AreBottomMatXBarsTopLayer)).WithTopCover(TwoMatTopCover).
                    WithBottomCover(BottomCover).WithFy(fy);
        }
        private static ReinforcingMat DefaultMat(bool isXOnTop) { return ReinforcingMat.FoursAtTwelve.WithXOnTop(isXOnTop); }
    }
}
