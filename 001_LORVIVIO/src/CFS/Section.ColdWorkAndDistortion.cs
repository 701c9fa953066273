/*
 * Raises a section's yield stresses for cold work and finds its lowest distortional buckling load,
 * both as members of the partial Section class. ColdWorkStress first sets every Stress yield field
 * to Material.Fy[2]. When the material qualifies, it averages corner-enhanced stress over the
 * whole area for torsion and axial use, and over the extreme-fiber bands for each bending axis and
 * sign. Each average is then narrowed either from DSM local buckling values or by a halving search
 * that drives EffectiveProperties.ResetProp and EffProp and reads PropEff.ColdWorkAllowed.
 * DistortionalBucklingLoad treats growing runs of end elements of each open part as a flange,
 * keeps the smallest Prop.A times Fcrd, and records the governing case in strTraceDB.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

namespace LORVIVIO.CFS
{
    partial class Section
    {
        /// <summary>
        /// Writes results only into the Stress yield fields and returns nothing. Spec is cast to
        /// byte and passed both to CFS.SpecYear and to every EffProp trial. The trials overwrite
        /// PropEff, so after this runs PropEff holds whatever the last trial call set.
        /// </summary>
        internal void ColdWorkStress(Specifications Spec)
        {
            // Compute cold-work adjusted yield stresses

            short Ex, Ox;
            float Fy, Fyr, Fx, Cap, Fyt;
            float Rad, Ang, Wid, Can, Cab, Acor, Fyeq, Clm, Lm, lm, Dist0, Dist1;
            Part P;

            Fy = Material.Fy[2];
            Fx = Material.Fu;
            // Fyr is the ratio of Material.Fu to Fy. With Fy = 50 and Fu = 65 it is 1.3, which
            // passes the 1.2 limit tested below.
            Fyr = Fx / Fy;

            // Every field is seeded with Fy before the eligibility test. An early return or an
            // unmet branch therefore leaves that field at plain Fy, never at a value from an
            // earlier call.
            Stress.Fyat = Fy;
            Stress.Fyac = Fy;

            Stress.Fyacg = Fy;
            Stress.Fyacn = Fy;

            Stress.Fyax = Fy;
            Stress.Fyaxpg = Fy;
            Stress.Fyaxpn = Fy;
            Stress.Fyaxng = Fy;
            Stress.Fyaxnn = Fy;

            Stress.Fyay = Fy;
            Stress.Fyaypg = Fy;
            Stress.Fyaypn = Fy;
            Stress.Fyayng = Fy;
            Stress.Fyaynn = Fy;

            // All five conditions must hold for any enhancement: the ColdWork flag, both
            // Material.N entries zero, equal Fy[1] and Fy[2], and Fyr of at least 1.2. The
            // non-short-circuit & evaluates every operand but gives the same result.
            if (!(ColdWork & Material.N[1] == 0f & Material.N[2] == 0f & Material.Fy[1] == Material.Fy[2] & Fyr >= 1.2f))
                return;

            // Worked with Fyr = 1.3: Cap = 4.797 − 1.384 − 1.79 ≈ 1.623 and Can = 0.2496 − 0.068 ≈
            // 0.182. Both depend only on Fyr and are reused for every corner in all three regions.
            Cap = (float)(3.69 * Fyr - 0.819 * Fyr * Fyr - 1.79);
            Can = (float)(0.192 * Fyr - 0.068);

            #region Torsional stress

            // FyeqX accumulates corner area and FyeqY accumulates corner area times corner stress.
            // They are reset before each bending region reuses them.
            float FyeqY = 0f;
            float FyeqX = 0f;
            short Sign;
            for (Ex = 1; Ex <= nPart; Ex++)
            {
                P = Part[Ex];
                Wid = P.Thickness;

                for (Ox = 1; Ox <= P.nElem; Ox++)
                {
                    // The bend that belongs to element Ox lies at its start. Element 1 of an open
                    // part has no bend before it, so it is counted only when the part is closed.
                    if (Ox > 1 | P.Closed)
                    {
                        // Cold-work adjusted corner yield stress
                        Rad = P.Element[Ox].Rad;
                        Ang = Math.Abs(P.Element[Ox].Arc);
                        // Acor is the bend's centerline arc length times thickness. For Rad = 0.1,
                        // thickness 0.06 and a 90 degree arc: (0.1 + 0.03) × 0.06 × 1.571 ≈
                        // 0.0123.
                        Acor = (Rad + Wid / 2f) * Wid * Ang;
                        Cab = Fy;
                        // Only bends of at least 60 degrees with a radius of no more than seven
                        // thicknesses are raised; any other bend keeps Cab = Fy. With Cap = 1.623
                        // and Fy = 50, Rad/Wid = 2 gives 81.1 / 2^0.182 ≈ 71.5, while Rad ≤ Wid
                        // gives the full 81.1. Values above Fu are capped only after averaging.
                        if (Ang >= 60d * System.Math.PI / 180d && Rad <= 7d * Wid)
                        {
                            if (Rad > Wid)
                            {
                                Cab = (float)(Cap * Fy / System.Math.Pow(Rad / Wid, Can));
                            }
                            else
                            {
                                Cab = Cap * Fy;
                            }
                        }
                        FyeqX += Acor;
                        FyeqY += Acor * Cab;
                    }
                }
                P = null;
            }

            // Area-weighted mean with corners at Cab and the rest at Fy. For A = 1.0 and one
            // corner of area 0.05 at 71.5: (3.575 + 50 × 0.95) / 1.0 ≈ 51.1. With no qualifying
            // corners the result is exactly Fy.
            Fyeq = (FyeqY + Fy * (Prop.A - FyeqX)) / Prop.A;

            // The averaged stress is never allowed above Material.Fu.
            if (Fyeq > Material.Fu)
            {
                Fyeq = Material.Fu;
            }

            // Only a real gain above Fy changes the torsional and axial fields. Fyat and Fyac take
            // the full average, while the gross and net values Fyacg and Fyacn are narrowed below.
            if (Fyeq > Fy)
            {
                // Torsional cold work yield stress
                Stress.Fyat = Fyeq;
                Stress.Fyac = Fyeq;
                // The DSM route scales Fy by 0.776 squared (0.602) times DSM.Pcrl, then clamps the
                // result into the range from Fy to Fyeq. For example, with Pcrl = 1.5 and Fy = 50
                // this gives 45.2, which is raised to 50.
                if (DSM.UseDSM && DSM.Pcrl > 0f)
                {
                    // Calculate stress based on CUFSM local buckling stress per E1.4.2
                    Stress.Fyacg = (float)(System.Math.Pow(0.776d, 2d) * DSM.Pcrl * Fy);
                    if (Stress.Fyacg < Fy)
                    {
                        Stress.Fyacg = Fy;
                    }
                    if (Stress.Fyacg > Fyeq)
                    {
                        Stress.Fyacg = Fyeq;
                    }
                    // This year test runs after the clamps, so for specifications before 2016 the
                    // DSM result is discarded in favour of Fy.
                    if (CFS.SpecYear((byte)Spec) < 2016)
                    {
                        // Can't use E1.4.2 before 2016
                        Stress.Fyacg = Fy;
                    }
                    // On the DSM route the net value simply copies the gross value.
                    Stress.Fyacn = Stress.Fyacg;
                }
                else
                {
                    // Calculate stress based on Sm = Se method per E1.4.1
                    Fyt = Fy;
                    // Searches the interval from Fy to Fyeq for the highest trial stress at which
                    // EffProp reports ColdWorkAllowed. Fx is the first step and is halved on every
                    // pass, for at most ten evaluations.
                    Fx = Fyeq - Fy;
                    Sign = 1;
                    // Trace for Fy = 50 and Fyeq = 58. Pass 1 tries 50; if allowed, Fyt becomes
                    // 58. Pass 2 tries 58; if refused, Fyt becomes 54. Pass 3 tries 54; if
                    // allowed, Fyacg = 54 and Fyt becomes 56, and so on with steps of 2, 1, 0.5
                    // and smaller.
                    do
                    {
                        // Calculate gross load at yield
                        EffectiveProperties.ResetProp(this, 1);
                        // The trial axial load is the gross area times the trial stress. The last
                        // argument 1 here, versus 0 in the net search, selects which property set
                        // EffProp works on.
                        EffectiveProperties.EffProp(this, Prop.A * Fyt, 0f, 0f, 1, (byte)Spec);
                        if (PropEff.ColdWorkAllowed)
                        {
                            Stress.Fyacg = Fyt;
                            // Sign 2 is the trial at the full Fyeq; if that is allowed, nothing
                            // higher is possible, so the search stops.
                            if (Sign == 2)
                            { break; }
                            else
                            { Fyt = Fyt + Fx; }
                        }
                        else
                        {
                            // Sign 1 is the trial at plain Fy; if even that is refused, the search
                            // stops and Fyacg stays at its seeded Fy.
                            if (Sign == 1)
                            { break; }
                            else
                            { Fyt = Fyt - Fx; }
                        }
                        Fx = Fx / 2f;
                        Sign = (short)(Sign + 1);
                    } while (!(Sign > 10));

                    // The net search runs only when the gross search rose above Fy. It brackets Fy
                    // to Fyacg rather than Fyeq, so Fyacn can never exceed Fyacg.
                    if (Stress.Fyacg > Fy)
                    {
                        // Calculate net load at yield
                        Fyt = Fy;
                        Fx = Stress.Fyacg - Fy;
                        Sign = 1;
                        do
                        {
                            EffectiveProperties.ResetProp(this, 0);
                            // Same search as above but with net area Prop.An and property set 0.
                            EffectiveProperties.EffProp(this, Prop.An * Fyt, 0f, 0f, 0, (byte)Spec);
                            if (PropEff.ColdWorkAllowed)
                            {
                                Stress.Fyacn = Fyt;
                                if (Sign == 2)
                                { break; }
                                else
                                { Fyt = Fyt + Fx; }
                            }
                            else
                            {
                                if (Sign == 1)
                                { break; }
                                else
                                { Fyt = Fyt - Fx; }
                            }
                            Fx = Fx / 2f;
                            Sign = (short)(Sign + 1);
                        } while (!(Sign > 10));
                    }
                }
            }
            #endregion

            #region Strong-axis positive bending cold-work yield stress
            // The bending regions reuse the accumulators, so they are cleared here. Clm collects
            // flat flange area at plain Fy.
            Clm = 0f;
            FyeqY = 0f;
            FyeqX = 0f;
            // Lm is the larger of the two centroid-to-extreme-fiber distances. Only material
            // within about half a thickness of that farther fiber is treated as flange below.
            if ((Ymax - Prop.Ycg) > (Prop.Ycg - Ymin))
            {
                Lm = Ymax - Prop.Ycg;
            }
            else
            {
                Lm = Prop.Ycg - Ymin;
            }

            for (Ex = 1; Ex <= nPart; Ex++)
            {
                P = Part[Ex];
                Wid = P.Thickness;
                // lm shifts the part's own element coordinates by YPosition minus the part's Ycg,
                // so they can be compared with the section centroid Prop.Ycg.
                lm = P.YPosition - P.Ycg;

                // distance of part end from extreme fiber
                Dist1 = Lm - Math.Abs(lm + P.Element[P.nElem].Y1 - Prop.Ycg);

                // Before this loop, Dist1 holds the distance for the end of the last element.
                // Inside the loop it is updated at the end of each pass, so at element Ox it
                // describes the end of element Ox−1. This is what lets a closed part's first bend
                // see the last element.
                for (Ox = 1; Ox <= P.nElem; Ox++)
                {
                    // Dist0 is how far the start of element Ox lies inside the extreme fiber; a
                    // value near zero or negative means the point is at the fiber.
                    Dist0 = Lm - Math.Abs(lm + P.Element[Ox].Y0 - Prop.Ycg);

                    // A bend is included when either side of it lies within 0.501 thickness of the
                    // extreme fiber. The bend itself is treated exactly as in the torsion loop.
                    if ((Ox > 1 | P.Closed) && (Dist1 < 0.501 * Wid | Dist0 < 0.501 * Wid))
                    {
                        // Cold-work adjusted corner yield stress
                        Rad = P.Element[Ox].Rad;
                        Ang = Math.Abs(P.Element[Ox].Arc);
                        Acor = (Rad + Wid / 2f) * Wid * Ang;
                        Cab = Fy;
                        if (Ang >= 60d * System.Math.PI / 180d && Rad <= 7d * Wid)
                        {
                            if (Rad > Wid)
                            {
                                Cab = (float)(Cap * Fy / System.Math.Pow(Rad / Wid, Can));
                            }
                            else
                            {
                                Cab = Cap * Fy;
                            }
                        }
                        FyeqX += Acor;
                        FyeqY += Acor * Cab;
                    }

                    // Detect flange regions
                    Dist1 = Lm - Math.Abs(lm + P.Element[Ox].Y1 - Prop.Ycg);
                    // An element counts as flange only when both of its ends lie in the band. Its
                    // flat area, element width times thickness, then joins Clm at plain Fy.
                    if (Dist0 < 0.501 * Wid & Dist1 < 0.501 * Wid)
                    {
                        Clm += P.Element[Ox].Wid * Wid;
                    }
                }
                P = null;
            }

            // This test proceeds only when the corners average above Fy. It also skips the case
            // FyeqX = 0, which would otherwise give a division by zero when Clm is 0. Example:
            // corner area 0.02 at 71.5 plus flange area 0.3 gives (1.43 + 15) / 0.32 ≈ 51.3.
            if (FyeqY > FyeqX * Fy)
            {
                // Cold-work adjusted stress of flanges
                Fyeq = (FyeqY + Clm * Fy) / (FyeqX + Clm);
                if (Fyeq > Material.Fu)
                {
                    Fyeq = Material.Fu;
                }
                // Fyax takes the full flange average, and the four directional fields are narrowed
                // from it below.
                Stress.Fyax = Fyeq;

                // Positive strong-axis bending uses DSM.Mcrlxp, with the same 0.602 scaling, clamp
                // and pre-2016 override as the axial case.
                if (DSM.UseDSM & DSM.Mcrlxp > 0f)
                {
                    // Calculate stress based on CUFSM local buckling stress per E1.4.2
                    Stress.Fyaxpg = (float)(System.Math.Pow(0.776d, 2d) * DSM.Mcrlxp * Fy);
                    if (Stress.Fyaxpg < Fy)
                    {
                        Stress.Fyaxpg = Fy;
                    }
                    if (Stress.Fyaxpg > Fyeq)
                    {
                        Stress.Fyaxpg = Fyeq;
                    }
                    if (CFS.SpecYear((byte)Spec) < 2016)
                    {
                        // Can't use E1.4.2 before 2016
                        Stress.Fyaxpg = Fy;
                    }
                    Stress.Fyaxpn = Stress.Fyaxpg;
                }
                else
                {
                    // Calculate stress based on Se = Sm method per E1.4.1
                    Fyt = Fy;
                    // The gross positive-moment search applies a moment of Prop.Sxt times the
                    // trial stress and follows the same halving pattern. Its result is kept in
                    // Fyaxpg.
                    Fx = Fyeq - Fy;
                    Sign = 1;
                    do
                    {
                        // Calculate gross moment at yield
                        EffectiveProperties.ResetProp(this, 1);
                        EffectiveProperties.EffProp(this, 0f, Prop.Sxt * Fyt, 0f, 1, (byte)Spec);
                        if (PropEff.ColdWorkAllowed)
                        {
                            Stress.Fyaxpg = Fyt;
                            if (Sign == 2)
                            { break; }
                            else
                            { Fyt = Fyt + Fx; }
                        }
                        else
                        {
                            if (Sign == 1)
                            { break; }
                            else
                            { Fyt = Fyt - Fx; }
                        }
                        Fx = Fx / 2f;
                        Sign = (short)(Sign + 1);
                    } while (!(Sign > 10));
                    // The net search restarts from Fy with the full step Fyeq − Fy; it does not
                    // start from the gross result.
                    Fyt = Fy;
                    Fx = Fyeq - Fy;
                    Sign = 1;
                    do
                    {
                        // Calculate net moment at yield
                        EffectiveProperties.ResetProp(this, 1);
                        // A trial counts as allowed only if both checks pass: first a gross moment
                        // of Prop.Sx times Fyt on set 1, then a net moment of Prop.Sxn times Fyt
                        // on set 0.
                        EffectiveProperties.EffProp(this, 0f, Prop.Sx * Fyt, 0f, 1, (byte)Spec);
                        if (PropEff.ColdWorkAllowed)
                        {
                            EffectiveProperties.ResetProp(this, 0);
                            EffectiveProperties.EffProp(this, 0f, Prop.Sxn * Fyt, 0f, 0, (byte)Spec);
                            if (PropEff.ColdWorkAllowed)
                            {
                                Stress.Fyaxpn = Fyt;
                                if (Sign == 2)
                                { break; }
                                else
                                { Fyt = Fyt + Fx; }
                            }
                            else
                            {
                                // The net check failed. This is handled exactly like a gross
                                // failure: stop at Sign 1, otherwise step down.
                                if (Sign == 1)
                                { break; }
                                else
                                { Fyt = Fyt - Fx; }
                            }
                        }
                        else
                        {
                            if (Sign == 1)
                            { break; }
                            else
                            { Fyt = Fyt - Fx; }
                        }
                        Fx = Fx / 2f;
                        Sign = (short)(Sign + 1);
                    } while (!(Sign > 10));
                }

                // Negative strong-axis bending is also inside the flange-gain branch and uses the
                // same Fyeq. Its DSM input is Mcrlxn.
                if (DSM.UseDSM & DSM.Mcrlxn > 0f)
                {
                    // Calculate stress based on CUFSM local buckling stress per E1.4.2
                    Stress.Fyaxng = (float)(System.Math.Pow(0.776d, 2d) * DSM.Mcrlxn * Fy);
                    if (Stress.Fyaxng < Fy)
                    {
                        Stress.Fyaxng = Fy;
                    }
                    if (Stress.Fyaxng > Fyeq)
                    {
                        Stress.Fyaxng = Fyeq;
                    }
                    if (CFS.SpecYear((byte)Spec) < 2016)
                    {
                        // Can't use E1.4.2 before 2016
                        Stress.Fyaxng = Fy;
                    }
                    Stress.Fyaxnn = Stress.Fyaxng;
                }
                else
                {
                    // Calculate stress based on Se = Sm method per E1.4.1
                    Fyt = Fy;
                    Fx = Fyeq - Fy;
                    Sign = 1;
                    do
                    {
                        // Calculate gross moment at yield
                        EffectiveProperties.ResetProp(this, 1);
                        // A negative moment, Prop.Sxb times the trial stress, is passed to
                        // EffProp, so it is checked with the opposite face in compression.
                        EffectiveProperties.EffProp(this, 0f, -Prop.Sxb * Fyt, 0f, 1, (byte)Spec);
                        if (PropEff.ColdWorkAllowed)
                        {
                            Stress.Fyaxng = Fyt;
                            if (Sign == 2)
                            { break; }
                            else
                            { Fyt = Fyt + Fx; }
                        }
                        else
                        {
                            if (Sign == 1)
                            { break; }
                            else
                            { Fyt = Fyt - Fx; }
                        }
                        Fx = Fx / 2f;
                        Sign = (short)(Sign + 1);
                    } while (!(Sign > 10));
                    Fyt = Fy;
                    Fx = Fyeq - Fy;
                    Sign = 1;
                    do
                    {
                        // Calculate net moment at yield
                        EffectiveProperties.ResetProp(this, 1);
                        // As in the positive case, both the gross moment from Prop.Sx and the net
                        // moment from Prop.Sxn must pass, here with negative signs.
                        EffectiveProperties.EffProp(this, 0f, -Prop.Sx * Fyt, 0f, 1, (byte)Spec);
                        if (PropEff.ColdWorkAllowed)
                        {
                            EffectiveProperties.ResetProp(this, 0);
                            EffectiveProperties.EffProp(this, 0f, -Prop.Sxn * Fyt, 0f, 0, (byte)Spec);
                            if (PropEff.ColdWorkAllowed)
                            {
                                Stress.Fyaxnn = Fyt;
                                if (Sign == 2)
                                { break; }
                                else
                                { Fyt = Fyt + Fx; }
                            }
                            else
                            {
                                if (Sign == 1)
                                { break; }
                                else
                                { Fyt = Fyt - Fx; }
                            }
                        }
                        else
                        {
                            if (Sign == 1)
                            { break; }
                            else
                            { Fyt = Fyt - Fx; }
                        }
                        Fx = Fx / 2f;
                        Sign = (short)(Sign + 1);
                    } while (!(Sign > 10));
                }
            }
            #endregion

            #region Weak-axis positive bending cold-work bending yield stress
            // Repeats the strong-axis procedure about the y axis, using X coordinates, Xmin, Xmax
            // and Prop.Xcg, and writing the Fyay fields.
            Clm = 0f;
            FyeqY = 0f;
            FyeqX = 0f;
            if ((Xmax - Prop.Xcg) > (Prop.Xcg - Xmin))
            {
                Lm = Xmax - Prop.Xcg;
            }
            else
            {
                Lm = Prop.Xcg - Xmin;
            }

            for (Ex = 1; Ex <= nPart; Ex++)
            {
                P = Part[Ex];
                Wid = P.Thickness;
                lm = P.XPosition - P.Xcg; // distance of part line from part cg

                // distance of part end from extreme fiber
                Dist1 = Lm - Math.Abs(lm + P.Element[P.nElem].X1 - Prop.Xcg);

                for (Ox = 1; Ox <= P.nElem; Ox++)
                {
                    Dist0 = Lm - Math.Abs(lm + P.Element[Ox].X0 - Prop.Xcg); // distance of element start from extreme fiber

                    // Corner inclusion uses the same half-thickness band and the same carried-over
                    // Dist1 as the strong-axis loop.
                    if ((Ox > 1 | P.Closed) && (Dist1 < 0.501 * Wid | Dist0 < 0.501 * Wid))
                    {
                        // Cold-work adjusted corner yield stress
                        Rad = P.Element[Ox].Rad;
                        Ang = Math.Abs(P.Element[Ox].Arc);
                        Acor = (Rad + Wid / 2f) * Wid * Ang;
                        Cab = Fy;
                        if (Ang >= 60d * System.Math.PI / 180d && Rad <= 7d * Wid)
                        {
                            if (Rad > Wid)
                            {
                                Cab = (float)(Cap * Fy / System.Math.Pow(Rad / Wid, Can));
                            }
                            else
                            {
                                Cab = Cap * Fy;
                            }
                        }
                        FyeqX += Acor;
                        FyeqY += Acor * Cab;
                    }

                    // Detect flange regions
                    Dist1 = Lm - Math.Abs(lm + P.Element[Ox].X1 - Prop.Xcg); // distance of element end from extreme fiber
                    if (Dist0 < 0.501 * Wid & Dist1 < 0.501 * Wid)
                    {
                        // part is flange
                        Clm += P.Element[Ox].Wid * Wid; // area of flange
                    }
                }
                P = null;
            }

            // The same positive-gain guard as the strong axis. It also prevents 0/0 when the
            // section has no corners and no flange elements near the extreme fiber.
            if (FyeqY > FyeqX * Fy)
            {
                // Cold-work adjusted stress of flanges
                Fyeq = (FyeqY + Clm * Fy) / (FyeqX + Clm);
                if (Fyeq > Material.Fu)
                {
                    Fyeq = Material.Fu;
                }
                Stress.Fyay = Fyeq;

                // The DSM route for positive weak-axis bending uses DSM.Mcrlyp.
                if (DSM.UseDSM & DSM.Mcrlyp > 0f)
                {
                    // Calculate stress based on CUFSM local buckling stress per E1.4.2
                    Stress.Fyaypg = (float)(System.Math.Pow(0.776d, 2d) * DSM.Mcrlyp * Fy);
                    if (Stress.Fyaypg < Fy)
                    {
                        Stress.Fyaypg = Fy;
                    }
                    if (Stress.Fyaypg > Fyeq)
                    {
                        Stress.Fyaypg = Fyeq;
                    }
                    if (CFS.SpecYear((byte)Spec) < 2016)
                    {
                        // Can't use E1.4.2 before 2016
                        Stress.Fyaypg = Fy;
                    }
                    Stress.Fyaypn = Stress.Fyaypg;
                }
                else
                {
                    // Calculate stress based on Se = Sm method per E1.4.1
                    Fyt = Fy;
                    Fx = Fyeq - Fy;
                    Sign = 1;
                    do
                    {
                        // Calculate gross moment at yield
                        EffectiveProperties.ResetProp(this, 1);
                        // The weak-axis moment goes in EffProp's fourth argument, Prop.Syr times
                        // the trial stress.
                        EffectiveProperties.EffProp(this, 0f, 0f, Prop.Syr * Fyt, 1, (byte)Spec);
                        if (PropEff.ColdWorkAllowed)
                        {
                            Stress.Fyaypg = Fyt;
                            if (Sign == 2)
                            { break; }
                            else
                            { Fyt = Fyt + Fx; }
                        }
                        else
                        {
                            if (Sign == 1)
                            { break; }
                            else
                            { Fyt = Fyt - Fx; }
                        }
                        Fx = Fx / 2f;
                        Sign = (short)(Sign + 1);
                    } while (!(Sign > 10));
                    Fyt = Fy;
                    Fx = Fyeq - Fy;
                    Sign = 1;
                    do
                    {
                        // Calculate net moment at yield
                        EffectiveProperties.ResetProp(this, 1);
                        // Gross Prop.Sy and net Prop.Syn trials must both pass before Fyaypn is
                        // raised.
                        EffectiveProperties.EffProp(this, 0f, 0f, Prop.Sy * Fyt, 1, (byte)Spec);
                        if (PropEff.ColdWorkAllowed)
                        {
                            EffectiveProperties.ResetProp(this, 0);
                            EffectiveProperties.EffProp(this, 0f, 0f, Prop.Syn * Fyt, 0, (byte)Spec);
                            if (PropEff.ColdWorkAllowed)
                            {
                                Stress.Fyaypn = Fyt;
                                if (Sign == 2)
                                { break; }
                                else
                                { Fyt = Fyt + Fx; }
                            }
                            else
                            {
                                if (Sign == 1)
                                { break; }
                                else
                                { Fyt = Fyt - Fx; }
                            }
                        }
                        else
                        {
                            if (Sign == 1)
                            { break; }
                            else
                            { Fyt = Fyt - Fx; }
                        }
                        Fx = Fx / 2f;
                        Sign = (short)(Sign + 1);
                    } while (!(Sign > 10));
                }

                // Negative weak-axis bending uses DSM.Mcrlyn, with Prop.Syl for the gross search.
                if (DSM.UseDSM & DSM.Mcrlyn > 0f)
                {
                    // Calculate stress based on CUFSM local buckling stress per E1.4.2
                    Stress.Fyayng = (float)(System.Math.Pow(0.776d, 2d) * DSM.Mcrlyn * Fy);
                    if (Stress.Fyayng < Fy)
                    {
                        Stress.Fyayng = Fy;
                    }
                    if (Stress.Fyayng > Fyeq)
                    {
                        Stress.Fyayng = Fyeq;
                    }
                    if (CFS.SpecYear((byte)Spec) < 2016)
                    {
                        // Can't use E1.4.2 before 2016
                        Stress.Fyayng = Fy;
                    }
                    Stress.Fyaynn = Stress.Fyayng;
                }
                else
                {
                    // Calculate stress based on Se = Sm method per E1.4.1
                    Fyt = Fy;
                    Fx = Fyeq - Fy;
                    Sign = 1;
                    do
                    {
                        // Calculate gross moment at yield
                        EffectiveProperties.ResetProp(this, 1);
                        EffectiveProperties.EffProp(this, 0f, 0f, -Prop.Syl * Fyt, 1, (byte)Spec);
                        if (PropEff.ColdWorkAllowed)
                        {
                            Stress.Fyayng = Fyt;
                            if (Sign == 2)
                            { break; }
                            else
                            { Fyt = Fyt + Fx; }
                        }
                        else
                        {
                            if (Sign == 1)
                            { break; }
                            else
                            { Fyt = Fyt - Fx; }
                        }
                        Fx = Fx / 2f;
                        Sign = (short)(Sign + 1);
                    } while (!(Sign > 10));
                    Fyt = Fy;
                    Fx = Fyeq - Fy;
                    Sign = 1;
                    do
                    {
                        // Calculate net moment at yield
                        EffectiveProperties.ResetProp(this, 1);
                        // Both the negative gross Sy trial and the negative net Syn trial must
                        // pass before Fyaynn moves.
                        EffectiveProperties.EffProp(this, 0f, 0f, -Prop.Sy * Fyt, 1, (byte)Spec);
                        if (PropEff.ColdWorkAllowed)
                        {
                            EffectiveProperties.ResetProp(this, 0);
                            EffectiveProperties.EffProp(this, 0f, 0f, -Prop.Syn * Fyt, 0, (byte)Spec);
                            if (PropEff.ColdWorkAllowed)
                            {
                                Stress.Fyaynn = Fyt;
                                if (Sign == 2)
                                { break; }
                                else
                                { Fyt = Fyt + Fx; }
                            }
                            else
                            {
                                if (Sign == 1)
                                { break; }
                                else
                                { Fyt = Fyt - Fx; }
                            }
                        }
                        else
                        {
                            if (Sign == 1)
                            { break; }
                            else
                            { Fyt = Fyt - Fx; }
                        }
                        Fx = Fx / 2f;
                        Sign = (short)(Sign + 1);
                    } while (!(Sign > 10));
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns the smallest distortional buckling load found over all open parts, or 1e10 when
        /// no candidate is evaluated. It also rewrites strTraceDB, which after the call describes
        /// only the governing flange.
        /// </summary>
        internal float DistortionalBucklingLoad(MemberParameters Param)
        {
            bool Closed = false;
            float strP;
            short iPart, Elem, OElem, sign, z;
            float th, lh, hc, whc, Lcrd, Lm, Rmin;
            float kphif, kphiw, kph, kphifg, kphiwg, Fcrd, Pcrd;
            float Ang;
            string Xn = string.Empty;
            float Xod, Yod, Cwd, Jd, Af, Iyf, Ixf, Ixyf, hxf;
            double Cway;

            double Nw;

            string erefH1, erefH2, erefC, erefS, erefp1, erefp2, erefp3;
            // The trace is cleared first, so a call that finds nothing leaves it empty.
            strTraceDB = string.Empty;
            // Compute distortional buckling load

            double Pn = 1e10d;
            // Pn starts at 1e10 so that any real Pcrd replaces it. That value is returned
            // unchanged for unsupported specifications, when every part is closed, or when every
            // candidate fails its guards.
            strP = (float)Pn;

            // Chooses equation reference labels for the trace according to the specification
            // edition. Any edition not listed returns the sentinel at once, without a trace.
            if (CFS.IsSpec2007((byte)Param.Spec))
            {
                erefp1 = "Eq. C4.2-5";
                erefH1 = "Eq. C4.2-13";
                erefH2 = "Eq. C4.2-10";
                erefp2 = "Eq. C3.1.4-13";
                erefC = "Eq. C4.2-11";
                erefp3 = "Eq. C3.1.4-15";
                erefS = "Eq. C4.2-12";
            }
            else if (CFS.IsSpec2010((byte)Param.Spec) | CFS.IsSpec2012((byte)Param.Spec))
            {
                erefp1 = "Eq. C4.2-5";
                erefH1 = "Eq. C4.2-9";
                erefH2 = "Eq. C4.2-6";
                erefp2 = "Eq. C3.1.4-9";
                erefC = "Eq. C4.2-7";
                erefp3 = "Eq. C3.1.4-11";
                erefS = "Eq. C4.2-8";
            }
            else if (CFS.IsSpec2016((byte)Param.Spec) | CFS.IsSpec2018((byte)Param.Spec))
            {
                erefp1 = "Eq. 2.3.1.3-1";
                erefH1 = "Eq. 2.3.1.3-7";
                erefH2 = "Eq. 2.3.1.3-2";
                erefp2 = "Eq. 2.3.1.3-3";
                erefC = "Eq. 2.3.1.3-4";
                erefp3 = "Eq. 2.3.1.3-5";
                erefS = "Eq. 2.3.1.3-6";
            }
            else
            {
                return strP;
            }

            // Nw multiplies the warping-related terms of kphif and the web stiffness kphiw.
            Nw = Material.Eo[2];

            #region  Shear modulus and rotational restraint

            // Cway multiplies the flange torsion constant in kphif. kph stays zero throughout, so
            // Fcrd receives no added restraint term.
            Cway = Material.Eo[5];
            kph = 0f;

            #endregion

            for (iPart = 1; iPart <= nPart; iPart++)
            {
                Part TmpPart = this.Part[iPart];

                // Closed parts are skipped entirely; only open parts have free edges to form
                // flange candidates.
                if (TmpPart.Closed)
                {
                    continue;
                }

                th = TmpPart.Thickness;
                // Rmin is the square root of the minimum principal moment of inertia over the
                // area, the part's smallest radius of gyration. For Ix = 2, Iy = 0.5, Ixy = 0 and
                // A = 1: Imin = 1.25 − 0.75 = 0.5, so Rmin ≈ 0.707.
                Rmin = (float)Math.Sqrt(((TmpPart.Ix + TmpPart.Iy) / 2f - Math.Sqrt(Math.Pow((TmpPart.Iy - TmpPart.Ix), 2d) / 4d + Math.Pow(TmpPart.Ixy, 2d))) / TmpPart.A);

                // Runs two passes, sign = 1 from element 1 and sign = −1 from the last element;
                // the step of −2 ends the loop after the second pass.
                for (sign = 1; sign >= -1; sign = (short)(sign - 2))
                {
                    short _start, _stop;
                    if (sign > 0)
                    {
                        _start = 1;
                        _stop = (short)TmpPart.nElem;
                    }
                    else
                    {
                        _start = (short)TmpPart.nElem;
                        _stop = 1;
                    }

                    // z marks the inner end of the current flange run. Forward trace: element 1
                    // leaves z at 0, element 2 sets z = 2, element 3 evaluates elements 1–2 as the
                    // flange with element 3 as web, then sets z = 3, and so on. Each candidate
                    // therefore adds one more element.
                    z = 0;
                    // The loop condition depends on direction, so the same loop walks up or down.
                    for (Elem = _start; sign > 0 ? Elem <= _stop : Elem >= _stop; Elem = (short)(Elem + sign))
                    {
                        if (z > 0)
                        {
                            // lh is the length of element Elem, the web to which the candidate
                            // flange is attached.
                            lh = TmpPart.Element[Elem].Len;
                            // Distance from centerline to inner end of 90 deg. arc is half width
                            if (TmpPart.Centerline == true)
                            {
                                if (Elem > 1)
                                {
                                    // For centerline geometry, each adjoining bend lengthens the
                                    // web by half the thickness times tan(|arc|/2). For 90 degree
                                    // bends and th = 0.06, that adds 0.03 per end.
                                    lh = (float)(lh + 0.5d * th * Math.Tan(Math.Abs(TmpPart.Element[Elem].Arc / 2f)));
                                }
                                if (Elem < TmpPart.nElem)
                                {
                                    lh = (float)(lh + 0.5d * th * Math.Tan(Math.Abs(TmpPart.Element[Elem + 1].Arc / 2f)));
                                }
                            }
                            // All flange properties are computed on Ptr, the result of Clone,
                            // whose element count, position and elements are overwritten here.
                            Part Ptr = this.Part[iPart].Clone();
                            // This is the number of flange elements. Forward, z = 2 with _start =
                            // 1 gives 2; backward, z = 4 with _start = 5 gives 2.
                            Ptr.nElem = (byte)(Math.Abs(z - _start) + 1);
                            // Zeroing the position keeps the flange in its own local coordinates.
                            Ptr.iXPosition = 1;
                            Ptr.XPosition = 0f;
                            Ptr.iYPosition = 1;
                            Ptr.YPosition = 0f;
                            // Transfer elements
                            if (sign > 0)
                            {
                                // Angles are taken relative to the web's angle plus 90 degrees, so
                                // the web would lie along the local y axis. hxf is then a pure x
                                // offset.
                                Ang = (float)(TmpPart.Element[Elem].Ang + Math.PI / 2d);
                                for (OElem = _start; OElem <= z; OElem = (short)(OElem + 1))
                                {
                                    Ptr.Element[OElem - _start + 1].Len = TmpPart.Element[OElem].Len;
                                    Ptr.Element[OElem - _start + 1].Ang = (float)(TmpPart.Element[OElem].Ang - Ang);
                                    Ptr.Element[OElem - _start + 1].Rad = TmpPart.Element[OElem].Rad;
                                    // Holes are cleared, so the flange properties are computed
                                    // without them.
                                    Ptr.Element[OElem - _start + 1].Hole = 0f;
                                }
                            }
                            else
                            {
                                Ang = (float)(TmpPart.Element[Elem].Ang - Math.PI / 2d);
                                // On the backward pass the run goes from z up to _start. It is
                                // renumbered from 1, with Ptr element 1 next to the web.
                                for (OElem = z; OElem <= _start; OElem = (short)(OElem + 1))
                                {
                                    Ptr.Element[OElem - z + 1].Len = TmpPart.Element[OElem].Len;
                                    Ptr.Element[OElem - z + 1].Ang = (float)(TmpPart.Element[OElem].Ang - Ang);
                                    Ptr.Element[OElem - z + 1].Rad = TmpPart.Element[OElem].Rad;
                                    Ptr.Element[OElem - z + 1].Hole = 0f;
                                }
                            }
                            // Geometry and CalcProperties must run in this order before Xo, Yo,
                            // Cw, J, A, Ixy, Ix and Iy are read.
                            Ptr.Geometry(ref Closed, ref Xn);
                            Ptr.CalcProperties(true);
                            Xod = Ptr.Xo;
                            Yod = Ptr.Yo;
                            Cwd = Ptr.Cw;
                            Jd = Ptr.J;
                            Af = Ptr.A;
                            Ixyf = Ptr.Ixy;
                            Ixf = Ptr.Ix;
                            Iyf = Ptr.Iy;
                            // hxf is the x distance from the flange centroid to the flange end
                            // that meets the web: Ptr element 1's start on the backward pass, or
                            // its last element's end on the forward pass.
                            hxf = Convert.ToSingle(Interaction.IIf(sign < 0, Ptr.Element[1].X0 - Ptr.Xcg, Ptr.Element[Ptr.nElem].X1 - Ptr.Xcg));
                            // Flange must be a minor part of the section
                            if (Af > TmpPart.A / 2f || Math.Sqrt((Iyf + Ixf) / Af) > 2f * Rmin)
                            {
                                // Leaves this pass once the flange exceeds half the part's area or
                                // its radius of gyration exceeds 2·Rmin. Longer runs from the same
                                // end are not tried.
                                break;
                            }
                            // Calculate buckling stress
                            Lcrd = (float)Math.Pow(6d * Math.Pow(Math.PI, 4d) * lh * 0.91d / Math.Pow(th, 3d) * (Ixf * Math.Pow((Xod - hxf), 2d) + Cwd - Math.Pow(Ixyf, 2d) / Iyf * Math.Pow((Xod - hxf), 2d)), 0.25d);
                            // Lm is the smaller of the computed half-wavelength Lcrd and the
                            // member's Param.Lm.
                            Lm = Lcrd;
                            if (Param.Lm < Lm)
                            {
                                Lm = Param.Lm;
                            }
                            // whc is Lm limited by HoleSpacing and then raised to at least
                            // HoleLength. For Lm = 30, spacing 24 and length 4, this gives 24.
                            whc = Lm;
                            if (HoleSpacing < whc)
                            {
                                whc = HoleSpacing;
                            }
                            if (whc < HoleLength)
                            {
                                whc = HoleLength;
                            }
                            // For a web with a hole under 2016 or later specifications, the
                            // thickness is reduced. For th = 0.06, HoleLength = 4 and whc = 24:
                            // 0.06 × 0.833^0.333 ≈ 0.0565.
                            if (TmpPart.Element[Elem].Hole > 0f && CFS.SpecYear((byte)Param.Spec) >= 2016)
                            {
                                hc = (float)(th * Math.Pow((1f - HoleLength / whc), 0.333d));
                            }
                            else
                            {
                                hc = th;
                            }
                            // Candidates whose length does not exceed the thickness are skipped,
                            // and Pn is left unchanged.
                            if (Lm > th)
                            {
                                // kphif and kphifg are the flange's elastic and geometric
                                // rotational stiffnesses; kphiw and kphiwg are the web's, using hc
                                // and lh.
                                kphif = (float)(Math.Pow(Math.PI / Lm, 4d) * Nw * (Ixf * Math.Pow((Xod - hxf), 2d) + Cwd - Math.Pow(Ixyf, 2d) / Iyf * Math.Pow((Xod - hxf), 2d)) + Math.Pow(Math.PI / Lm, 2d) * Cway * Jd);
                                kphiw = (float)(Nw * Math.Pow(hc, 3d) / (6f * lh * 0.91d));
                                kphifg = (float)(Math.Pow(Math.PI / Lm, 2d) * (Af * (Math.Pow((Xod - hxf), 2d) * Math.Pow((Ixyf / Iyf), 2d) - 2f * Yod * (Xod - hxf) * (Ixyf / Iyf) + Math.Pow(hxf, 2d) + Math.Pow(Yod, 2d)) + Ixf + Iyf));
                                kphiwg = (float)(Math.Pow(Math.PI / Lm, 2d) * hc * Math.Pow(lh, 3d) / 60d);
                                // Fcrd is the total elastic stiffness divided by the total
                                // geometric stiffness.
                                Fcrd = (kphif + kphiw + kph) / (kphifg + kphiwg);
                                // The load uses the whole section area Prop.A, not just the flange
                                // area.
                                Pcrd = Prop.A * Fcrd;
                                // A strict less-than keeps the first of equal minima. Only a new
                                // minimum rewrites the trace.
                                if (Pcrd < Pn)
                                {
                                    // The assignment, not an append, restarts the trace. The Min
                                    // and Max calls are padded with extreme values so that only
                                    // _start and z matter, printing the element range in ascending
                                    // order.
                                    strTraceDB = "  Distortional buckling for part " + Conversions.ToString(iPart) + " elements " + Conversions.ToString((short)CFS.Min((double)_start, (double)z, double.MaxValue, double.MaxValue, double.MaxValue, double.MaxValue, double.MaxValue, double.MaxValue, double.MaxValue, double.MaxValue)) + " to " + Conversions.ToString((short)CFS.Max((double)_start, (double)z, double.MinValue, double.MinValue, double.MinValue, double.MinValue, double.MinValue, double.MinValue, double.MinValue, double.MinValue)) + "\r\n";
                                    strTraceDB += "    Af=" + Units.DisplayLen2(Af, 0) + ", " + "Ixf=" + Units.DisplayLen4(Ixf, 0) + ", " + "Iyf=" + Units.DisplayLen4(Iyf, 0) + ", " + "Ixyf=" + Units.DisplayLen4(Ixyf, 0) + "\r\n";
                                    strTraceDB += "    xof=" + Units.DisplayLen1(Xod, 0) + ", " + "yof=" + Units.DisplayLen1(Yod, 0) + ", " + "Cwf=" + Units.DisplayLen6(Cwd, 0) + ", " + "Jf=" + Units.DisplayLen4(Jd, 0) + "\r\n";
                                    strTraceDB += "    hxf=" + Units.DisplayLen1(hxf, 0) + ", " + "ho=" + Units.DisplayLen1(lh, 0) + ", " + "tweb=" + Units.DisplayLen1(hc, 0) + "\r\n";
                                    strTraceDB += "    Lcrd=" + Units.DisplayLen1(Lcrd, 0) + "\t" + erefH1 + "\r\n";
                                    // L is reported only when the member length, not Lcrd,
                                    // governs.
                                    if (Lm < Lcrd)
                                    {
                                        strTraceDB += "    L=" + Units.DisplayLen1(Lm, 0) + "\r\n";
                                    }
                                    strTraceDB += "    kφfe=" + Units.DisplayForce(kphif, 0) + "\t" + erefp2 + "\r\n";
                                    strTraceDB += "    kφwe=" + Units.DisplayForce(kphiw, 0) + "\t" + erefC + "\r\n";
                                    strTraceDB += "    kφ=" + Units.DisplayForce(kph, 0) + "\r\n";
                                    strTraceDB += "    kφfg=" + Units.DisplayLen2(kphifg, 0) + "\t" + erefp3 + "\r\n";
                                    strTraceDB += "    kφwg=" + Units.DisplayLen2(kphiwg, 0) + "\t" + erefS + "\r\n";
                                    strTraceDB += "    Fcrd=" + Units.DisplayStress(Fcrd, 0) + "\t" + erefH2 + "\r\n";
                                    strTraceDB += "    Pcrd=" + Units.DisplayForce(Pcrd, 0) + "\t" + erefp1 + "\r\n";
                                    Pn = Pcrd;
                                }
                            }
                            // z is reset after each evaluated candidate, then set to Elem below,
                            // so the next candidate's run also includes this web element.
                            z = 0;
                        }
                        if (Elem != _start)
                        {
                            z = Elem;
                        }
                    }
                }
            }
            // Narrows the double Pn to the float return value.
            strP = (float)Pn;

            return strP;
        }
    }
}
