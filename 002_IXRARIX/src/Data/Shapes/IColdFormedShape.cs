/*
 * Cold-formed section described by a design file path plus its overall depth and width. Unlike
 * most shape interfaces here, it does not extend ICrossSectionProperties.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface IColdFormedShape : IAnalysisBlob {

        [Description("Name of the .scl or .cfsl file containing this shape's cold formed design information.")]
        string CFSPath { get; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Depth")]
        [Description("Overall length in the Y direction, length units.")]
        [Category("Dimensions")]
        [Abbreviation("d")]
        double Depth { get; }

        [DisplayName("Width")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Dimensions")]
        [Abbreviation("b")]
        [Description("Overall length in the X direction, length units.")]
        double Width { get; }

        /// <summary>
        /// Reports validity as a string rather than a bool. What the string holds is left to the
        /// implementation.
        /// </summary>
        string IsValid();
    }
}
