/*
 * Holds global drawing sizes for model and result graphics, scaled by a three-level size
 * preference. The public SetupSizes turns the chosen option into a thickness offset and a length
 * offset, and the private overload adds these to fixed base values. Every size is a static
 * property with a private setter, so it reads 0 until SetupSizes first runs and can change only
 * through it. Calling SetupSizes again recomputes all the scaled sizes.
 */
namespace IXRARIX.VisualFoundation.Management
{
    public static class GraphicSizes
    {

        /// <summary>
        /// Maps the option to (thick, length) offsets, for example Large gives (2, 10), so
        /// MemberThickness = 4 + 2 = 6 and LocalAxisLength = 30 + 10 = 40; Small gives (-1, -5), so
        /// MemberThickness = 3 and LocalAxisLength = 25.
        /// </summary>
        public static void SetupSizes(IXRARIX.VisualFoundation.Data.Preferences.Sizes option)
        {
            switch (option)
            {
                case Data.Preferences.Sizes.Small:
                    SetupSizes(-1, -5);
                    break;
                case Data.Preferences.Sizes.Normal:
                    SetupSizes(0, 0);
                    break;
                case Data.Preferences.Sizes.Large:
                    SetupSizes(2,10);
                    break;
                // An unmatched option skips the private overload, so the scaled sizes keep their
                // earlier values, or 0 if SetupSizes has never run.
                default:
                    break;
            }

            // These run after the switch, so they are assigned even on the default path;
            // GridLineThickness is set nowhere else, and ResultMemberDivisions gets the same 10
            // that the overload assigns.
            GridLineThickness = 2;
            ResultMemberDivisions = 10;
        }

        public static int XYZ { get; private set; }

        /// <summary>
        /// Public read, private write: callers read these after SetupSizes, and only the two
        /// SetupSizes methods change them.
        /// </summary>
        public static int AdornerSize{ get; private set; }
        public static int LoadArrowLength { get; private set; }
        public static int LoadArrowThickness { get; private set; }
        public static int LocalAxisLength { get; private set; }
        public static int LocalAxisThickness { get; private set; }
        public static int HighlightThickness { get; private set; }

        public static int GlobalAxisLength { get; private set; }
        public static int GlobalAxisThickness { get; private set; }

        public static int GridLineThickness { get; private set; }
        public static int GridHighlightSize { get; private set; }

        public static int AxisThickness { get; private set; }

        public static int AreaThickness { get; private set; }
        public static int AreaHighlightThickness { get; private set; }

        public static int PileThickness { get; private set; }

        public static int FoundationThickness { get; private set; }

        public static int ColumnThickness { get; private set; }

        public static int MemberSemiRigidRadius { get; private set; }
        public static int MemberSemiRigidThickness { get; private set; }

        public static int MemberEndThickness { get; private set; }

        public static int MemberReleaseRadius { get; private set; }
        public static int MemberReleaseThickness { get; private set; }

        public static int MemberThickness { get; private set; }

        public static int ColumnLineThickness{ get; private set; }

        public static int ColumnLineFontSize { get; private set; }

        public static int MemberIntersectionSize { get; private set; }

        public static int MeshSupportSize { get; private set; }
        public static int MeshSupportThickness { get; private set; }

        public static int NodeSupportLength { get; private set; }
        public static int NodeSupportThickness { get; private set; }

        public static int NodeRadius { get; private set; }

        public static int ScissorRadius { get; private set; }
        public static int ScissorThickness { get; private set; }

        public static int PunchingShearThickness { get; private set; }

        public static int PlateThickness { get; private set; }

        public static int PlateReleaseRadius { get; private set; }
        public static int PlateReleaseThickness { get; private set; }

        public static int SpringLength { get; private set; }
        public static int SpringThickness { get; private set; }

        public static int VertexRadius { get; private set; }

        public static int AreaLoadThickness { get; private set; }
        public static int MovingLoadWheelSize { get; private set; }

        public static int PierLoadThickness { get; private set; }
        public static int PierLoadLength { get; private set; }

        public static int PlateLoadThickness { get; private set; }
        public static int PlateLoadLength { get; private set; }

        public static int ResultMemberLineSize { get; private set; }
        public static int ResultMemberAreaSize { get; private set; }
        public static int ResultMemberDivisions { get; private set; }

        public static int NodalReactionLength { get; private set; }
        public static int NodalReactionThickness { get; private set; }


        public static int BraceLength { get; private set; }

        /// <summary>
        /// Adds thick to thickness-type bases and length to length-type bases; each base value is
        /// the Normal size, since Normal passes (0, 0).
        /// </summary>
        private static void SetupSizes(int thick, int length)
        {
            //Do the actual setup
            AdornerSize = 6 + thick;

            LocalAxisLength = 30 + length;
            LocalAxisThickness = 6 + thick;

            LoadArrowLength = 40 + length;
            LoadArrowThickness = 4 + thick;

            GlobalAxisLength = 40 + length;
            GlobalAxisThickness = 2 + thick;

            GridHighlightSize = 4 + thick;

            AreaThickness = 2 + thick;
            AreaHighlightThickness = 8 + thick;

            PileThickness = 3 + thick;

            ColumnThickness = 10 + thick;

            FoundationThickness = 4 + thick;

            // Several radii and sizes take the length offset rather than thick, for example
            // MemberSemiRigidRadius is 12 - 5 = 7 for Small and 12 + 10 = 22 for Large.
            MemberSemiRigidRadius = 12 + length;
            MemberSemiRigidThickness = 5 + thick;

            MemberEndThickness = 3 + thick;

            MemberReleaseRadius = 10 + length;
            MemberReleaseThickness = 4 + thick;

            MemberThickness = 4 + thick;

            MemberIntersectionSize = 10 + length;

            // Column line thickness and font size are fixed and do not change with the chosen
            // option.
            ColumnLineThickness = 1;
            ColumnLineFontSize = 16;

            MeshSupportSize = 30 + length;
            MeshSupportThickness = 4 + thick;

            NodeSupportLength = 30 + length;
            NodeSupportThickness = 4 + thick;

            // NodeRadius, like VertexRadius and AdornerSize, scales with thick: 5 for Small, 8 for
            // Large.
            NodeRadius = 6+thick;

            ScissorRadius = 12 + length;
            ScissorThickness = 5 + thick;

            PunchingShearThickness = 8 + thick;

            PlateThickness = 3 + thick;

            PlateReleaseRadius = 10 + length;
            PlateReleaseThickness = 4  + thick;

            SpringLength = 40  + length;
            SpringThickness = 6 + thick;

            VertexRadius = 6 + thick;

            AreaLoadThickness = 2 + thick;
            // MovingLoadWheelSize also follows thick, not length: 7 for Small, 10 for Large.
            MovingLoadWheelSize = 8 + thick;

            PierLoadThickness = 6 + thick;

            PierLoadLength = 40 + length;

            PlateLoadThickness = 4 + thick;
            PlateLoadLength = 25 + length;

            ResultMemberLineSize = 3 + thick;
            ResultMemberAreaSize = 30 + length;
            // Fixed at 10 whatever the option, and set again by the public SetupSizes after this
            // call returns.
            ResultMemberDivisions = 10;

            NodalReactionLength = 40 + length;
            NodalReactionThickness = 4 + thick;


            // BraceLength follows length: 15 for Small, 30 for Large.
            BraceLength = 20 + length;
        }
    }
}
