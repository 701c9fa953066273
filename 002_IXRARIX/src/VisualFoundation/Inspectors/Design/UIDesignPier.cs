/*
 * Wraps a DesignPier for a property grid so its two-way shear settings can be edited without
 * changing Original. Each setter builds an edited copy and stores it in mTemplate. The Template
 * getter returns that copy if there is one. Otherwise it builds a copy from a pending parameter
 * template or from a changed punching-reinforcement builder, and returns null when neither
 * differs. ClearTemplate drops the copy and the parameter template together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Inspectors.Design
{
	[DisplayName( "Pier Design" )]
	public class UIDesignPier : UIObject
	{
		/// <summary>
		/// Pending edited copy of Original, or null when there is no edit. The setters rebuild it
		/// from Original each time, so only the most recent punching edit is kept here.
		/// </summary>
		private DesignPier mTemplate;
		/// <summary>
		/// Mutable builder seeded from Original's punching reinforcement; Template compares its
		/// immutable form against Original to detect a change.
		/// </summary>
		private readonly PunchingReinforcement.Builder mPunchingRebar;

		public UIDesignPier( DesignPier pier )
		{
			Original = pier;
			Parameters = pier.GetUI();
			mPunchingRebar = new PunchingReinforcement.Builder( pier.PunchingReinforcement );
		}


		[Browsable( false )]
		public DesignPier Original { get; } 

		[Browsable( false )]
		public DesignPier Template
		{
			get
			{
				// Checks run in a fixed order: cached copy, then parameter template, then
				// reinforcement. After an offset edit is cached, a later parameter template or
				// reinforcement change is not reflected until ClearTemplate resets mTemplate.
				if ( mTemplate != null ) return mTemplate;
				if ( Parameters.Template != null )
				{
					mTemplate = Clone();
					mTemplate.Parameters = Parameters.Template as ConcreteParametersBuilder;
					return mTemplate;
				}
				var pr = PunchingReinforcement.ToImmutable();
				if ( pr != Original.PunchingReinforcement )
				{
					mTemplate = Clone();
					mTemplate.PunchingReinforcement = pr;
					return mTemplate;
				}
				return null;
			}
		}
		
		public DesignPier.UI Parameters { get; }


		// two-way shear
		[BooleanText( "Yes", "No" )]
		[Description( "Do you want to override the punching perimeter offset? \r\nChoosing no results in using the slab reinforcement depth (d/2) for the offset." )]
		[DisplayName( "Override Perimeter Offset?" )]
		[Category( "Two-Way Shear" )]
		public bool SpecifyPunching
		{
			get => Original.OverridePunchingOffset.HasValue;
			set
			{
				// Switching on seeds the copy's offset with 6 and switching off sets it to null;
				// assigning the current state leaves mTemplate as it was.
				if ( value != SpecifyPunching )
					mTemplate = new DesignPier( Original ) { OverridePunchingOffset = value ? 6d : default( double? ) };
			}
		}

		[Category( "Two-Way Shear" )]
		[DisplayName( "Punching Offset" )]
		[Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
		[Description( "The distance from the face of the pier (and/or outer peripheral line of reinforcement when presnet) to the critical section for two-way shear." )]
		public double PunchingShearOffset
		{
			get => Original.OverridePunchingOffset.GetValueOrDefault();
			set
			{
				// The reset comes first so that entering the offset Original already holds ends
				// with no template.
				mTemplate = null;
				if ( ! DoubleUtility.Equals( value, Original.OverridePunchingOffset ) ) mTemplate = new DesignPier( Original ) { OverridePunchingOffset = value };
			}
		}

		public PunchingReinforcement.Builder PunchingReinforcement => mPunchingRebar;


		public void ClearTemplate()
		{
			mTemplate = null;
			Parameters.ClearTemplate( Original.Parameters );
		}

		private DesignPier Clone()
		{
			var d = new DesignPier( Original );
			d.Unsubscribe();
			return d;
		}


		/// <summary>
		/// The offset row follows Original's override, not mTemplate, so toggling SpecifyPunching
		/// alone does not change whether the row is shown.
		/// </summary>
		public override bool Visible( string propertyName, string categoryName ) => propertyName == nameof(PunchingShearOffset) 
			                                                                         ? SpecifyPunching 
			                                                                         : base.Visible( propertyName, categoryName );
	}
}
