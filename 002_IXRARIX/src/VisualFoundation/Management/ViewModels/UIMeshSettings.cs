/*
 * Shows a mesh's plate thickness, concrete material and self-weight option in a property sheet and
 * collects edits without altering the settings it wraps. As in UILocation, each setter drops any
 * earlier pending edit, copies the original settings and changes one value in the copy, which it
 * exposes as Template. A value equal to the current one leaves Template null.
 */
using System;
using IXRARIX.Core.Engineering.ModelObjects;
using IXRARIX.Data;
using IXRARIX.Core.Interfaces;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.VisualFoundation.Data;
namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    public class UIMeshSettings : UIObject
    {
        #region Variables

        /// <summary>
        /// The settings being displayed; Update swaps this reference in place.
        /// </summary>
        MeshSettings mOriginal;
        MeshSettings mTemplate;
        #endregion

        #region Constructor 

        public UIMeshSettings(MeshSettings orig)
        {

            this.mOriginal = orig;
            this.mTemplate = null;
         
        }
        #endregion

        #region Exposed Proprties

        [Category("Analysis Info.")]
        [Description("Specify the thickness used for the plate elements generated during meshing of this area.  This thickness must be large enough to provide adequate reinforcing cover.")]
        [DisplayName("Thickness")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MeshThickness
        {
            get { return mOriginal.Thickness; }
            set
            {
                this.mTemplate = null;
                if (!DoubleUtility.Equals(value, this.MeshThickness))
                {
                    // Copy of the original with only the thickness changed; an earlier
                    // IncludeSelfWeight edit is not carried over.
                    mTemplate = new MeshSettings(mOriginal) { Thickness = value };
                }
            }
        }

        [Category("Analysis Info.")]
        [Description("The concrete material for the entire foundation. It can be modified in the Project Settings.")]
        [DisplayName("Material")]
        public string MeshMaterial
        {
            // Read-only and taken from the current project's concrete rather than from the mesh
            // settings, so it has no setter and no template path.
            get { return VF.Controller.Project.Model.Concrete.ShortName; }
        }

        [Category("Analysis Info.")]
        [Description("Should the weight of the foundation be included automatically in the dead load case?")]
        [DisplayName("Add Self Weight")]
        [BooleanText("Yes", "No")]
        public bool IncludeSelfWeight
        {
            get { return mOriginal.IncludeSelfWeight; }
            set
            {
                mTemplate = null;
                if (value != this.IncludeSelfWeight)
                {
                    mTemplate = new MeshSettings(mOriginal);
                    mTemplate.IncludeSelfWeight = value;
                }
            }
        }
		
		[Browsable(false)]
		public MeshSettings Template
		{
			get { return mTemplate; }
			set { mTemplate = value; }
		}
		#endregion
        #region Mehtods
        /// <summary>
        /// Replaces the displayed settings but leaves any pending Template as it is.
        /// </summary>
        public void Update(MeshSettings mesh)
        {
            mOriginal = mesh;
        }
        #endregion
    }
}
