/*
 * Collects summary figures of one finite element analysis (degree-of-freedom, node, member, plate
 * and spring counts, stiffness-matrix term count and diagonal extremes, locked DOFs and lowest
 * frequencies) behind a one-way freeze. A producer sets the properties while the object is
 * mutable, then calls Freeze. From then on every setter runs CheckFreeze and throws
 * IXRARIXException, while getters keep working. Nothing resets the flag, so a frozen instance
 * stays read-only for its lifetime, and different figures need a new instance.
 */
namespace IXRARIX.FEA.Results.Engine
{
    using System.Collections.Generic;
    using System.Collections.Immutable;

    using IXRARIX.Core.Utility;

    public class AnalysisInformation
    {
        /// <summary>
        /// Once true it is never set back to false in this class, and every property setter
        /// consults it through CheckFreeze.
        /// </summary>
        private bool mIsFrozen;
        private int mTotalDegreesOfFreedom;
        private int mNumberOfTermsInStiffnessMatrix;
        private int mNumberOfNodesInFEMModel;
        private int mNumberOfMembersInFEModel;
        private int mNumberOfUniqueMembersInFEModel;
        private int mNumberOfPlatesInFEModel;
        private int mNumberOfUniquePlatesInFEModel;
        private int mNumberOfSpringsInFEModel;
        private double mMaximumStiffnessDiagonal;
        private double mMinimumStiffnessDiagonal;
        private int mDOFSThatWereLocked;
        /// <summary>
        /// Kept as an ImmutableList so the list handed out by LowestFrequencies cannot be altered
        /// by callers and stays fixed after Freeze.
        /// </summary>
        private ImmutableList<double> mLowestFrequencies;

        /// <summary>
        /// Every figure starts at zero, so a reader cannot tell a count that was never set from a
        /// real zero.
        /// </summary>
        public AnalysisInformation()
        {
            this.mIsFrozen = false;
            this.mTotalDegreesOfFreedom = 0;
            this.mNumberOfTermsInStiffnessMatrix = 0;
            this.mNumberOfNodesInFEMModel = 0;
            this.mNumberOfMembersInFEModel = 0;
            this.mNumberOfUniqueMembersInFEModel = 0;
            this.mNumberOfPlatesInFEModel = 0;
            this.mNumberOfUniquePlatesInFEModel = 0;
            this.mNumberOfSpringsInFEModel = 0;
            this.mMaximumStiffnessDiagonal = 0.0;
            this.mMinimumStiffnessDiagonal = 0.0;
            this.mDOFSThatWereLocked = 0;
            // Unlike the numeric fields, this one would default to null, so starting from the
            // empty list lets LowestFrequencies return an empty list rather than null before
            // anything is assigned.
            this.mLowestFrequencies = ImmutableList<double>.Empty;
        }

        /// <summary>
        /// Calling it again on a frozen instance changes nothing, and there is no matching way to
        /// unfreeze.
        /// </summary>
        public void Freeze()
        {
            this.mIsFrozen = true;
        }

        public bool IsFrozen
        {
            get { return this.mIsFrozen; }
        }

        /// <summary>
        /// Runs as the first step of every setter, so a rejected assignment throws before the field
        /// is written and the earlier value survives.
        /// </summary>
        private void CheckFreeze()
        {
            if (this.IsFrozen)
            {
                throw new IXRARIXException("Frozen analysis information cannot be modified.");
            }
        }

        /// <summary>
        /// Like every setter below, this one stores the value as given with no range or sign check,
        /// so negative counts are accepted while unfrozen.
        /// </summary>
        public int TotalDegreesOfFreedom
        {
            get
            {
                return this.mTotalDegreesOfFreedom;
            }

            set
            {
                this.CheckFreeze();
                this.mTotalDegreesOfFreedom = value;
            }
        }

        public int NumberOfTermsInStiffnessMatrix
        {
            get
            {
                return this.mNumberOfTermsInStiffnessMatrix;
            }

            set
            {
                this.CheckFreeze();
                this.mNumberOfTermsInStiffnessMatrix = value;
            }
        }

        public int NumberOfNodesInFEMModel
        {
            get
            {
                return this.mNumberOfNodesInFEMModel;
            }

            set
            {
                this.CheckFreeze();
                this.mNumberOfNodesInFEMModel = value;
            }
        }

        public int NumberOfMembersInFEModel
        {
            get
            {
                return this.mNumberOfMembersInFEModel;
            }

            set
            {
                this.CheckFreeze();
                this.mNumberOfMembersInFEModel = value;
            }
        }

        public int NumberOfUniqueMembersInFEModel
        {
            get
            {
                return this.mNumberOfUniqueMembersInFEModel;
            }

            set
            {
                this.CheckFreeze();
                this.mNumberOfUniqueMembersInFEModel = value;
            }
        }

        public int NumberOfPlatesInFEModel
        {
            get
            {
                return this.mNumberOfPlatesInFEModel;
            }

            set
            {
                this.CheckFreeze();
                this.mNumberOfPlatesInFEModel = value;
            }
        }

        public int NumberOfUniquePlatesInFEModel
        {
            get
            {
                return this.mNumberOfUniquePlatesInFEModel;
            }

            set
            {
                this.CheckFreeze();
                this.mNumberOfUniquePlatesInFEModel = value;
            }
        }

        public int NumberOfSpringsInFEModel
        {
            get
            {
                return this.mNumberOfSpringsInFEModel;
            }

            set
            {
                this.CheckFreeze();
                this.mNumberOfSpringsInFEModel = value;
            }
        }

        /// <summary>
        /// The two diagonal extremes are independent stored values; nothing here keeps Minimum at
        /// or below Maximum, and both read 0.0 until set.
        /// </summary>
        public double MaximumStiffnessDiagonal
        {
            get
            {
                return this.mMaximumStiffnessDiagonal;
            }

            set
            {
                this.CheckFreeze();
                this.mMaximumStiffnessDiagonal = value;
            }
        }

        public double MinimumStiffnessDiagonal
        {
            get
            {
                return this.mMinimumStiffnessDiagonal;
            }

            set
            {
                this.CheckFreeze();
                this.mMinimumStiffnessDiagonal = value;
            }
        }

        public int DOFSThatWereLocked
        {
            get
            {
                return this.mDOFSThatWereLocked;
            }

            set
            {
                this.CheckFreeze();
                this.mDOFSThatWereLocked = value;
            }
        }

        public IReadOnlyList<double> LowestFrequencies
        {
            get
            {
                return this.mLowestFrequencies;
            }

            set
            {
                this.CheckFreeze();
                // The caller's list is turned into an ImmutableList through ToImmutableOrEmpty, so
                // later edits to a mutable source list do not show up through this property.
                this.mLowestFrequencies = value.ToImmutableOrEmpty<double>();
            }
        }
    }
}
