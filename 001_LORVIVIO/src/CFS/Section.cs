/*
 * Computes the nominal and design strengths of a cold-formed section in tension, shear, axial
 * compression, flexure about both axes in both directions, and bimoment, and stores them in
 * Strength. Equation labels are chosen first from the specification code and from whether
 * Material.N[2] is positive; they appear only in the text trace. Every result follows the same
 * pattern: a nominal value, an allowable value (nominal divided by Ω) and a factored value (φ
 * times nominal). When a limit check fails or effective-property analysis flags rational analysis,
 * Ω and φ fall back to omegaRa and phiRa. CFS.strTrace is cleared and then rebuilt step by step as
 * a readable report of each calculation.
 */
using System;
using Microsoft.VisualBasic;

namespace LORVIVIO.CFS;

internal partial class Section
{
    /// <summary>
    /// Fills the Strength record for specification Spec and rebuilds CFS.strTrace. The work runs in
    /// this order: equation labels, resistance factors and qualification flags, then tension, then
    /// either the closed-form tube branch or the general branch (shear, compression, four flexure
    /// cases, bimoment). PropEff is reset and overwritten several times, so after the call it holds
    /// whatever the last flexure or bimoment step left, not the compression result. Material,
    /// Stress, Prop, DSM, Part and PropEff are all read as shared state.
    /// </summary>
    public void CalcStrength(short Spec)
    {
        short partIndex, elemIndex;
        float ang, thick, wid;
        short iter;
        // prev has a default value because the effective-width loops read it only after their
        // first pass. The shear iteration assigns it before it first reads it.
        float prev = default, eComp, kv, fyComp, fyDesign, fyTens, fyShear, d, holeLimit, fprFy, lambdaC, factor, vn, vcr, vy, vcrElastic, qs, va, qvn, omegaRa, phiRa, omegaT, phiT, omegaV, phiV, omegaC, phiC, omegaB, phiBDsm, phiBxp, phiBxn, phiByp, phiByn, omega, phi, omegaW, phiW, mTop, mBot, tn, lambda;
        string msg;
        float pn, py, pcrl, pnet, mn = default, my, mcrl, mnet;
        string eqTensionYield, eqTensionRupture, eqCompression, eqFlexure, eqShear, eqShearYield, eqShearInelastic, eqShearElastic, eqHoleFull, eqHoleReduced, eqComp, eqFlex, eqDsmCompLocal, eqDsmCompYield, eqDsmCompNet, eqDsmFlexLocal, eqDsmFlexYield, eqDsmFlexNet, eqCylFactor, eqCylYield, eqCylInelastic, eqCylElastic, eqCylFlexure, eqCylComp, eqCylArea, stressLabel;
        // eqReserve starts empty and gets text only for the 2010/2012 and final fallback branches.
        // The inelastic-reserve trace for other specifications therefore shows a blank equation
        // label.
        var eqReserve = "";

        // References: E1999, 2001 Section C.2, 2004 Section A.3.2
        //             2004 Supplement No.3 Section A.3.5
        //             2007 C4.1, C5.1.2.1, C5.2.2
        //             2007 Supplement 1 Sections C2.1.2.2, C2.2.2.2 

        if (Material.N[2] > 0f)
        {
            // When Material.N[2] is positive, every label points at ASCE equations and the Spec
            // value is not consulted for labels at all. The only exceptions are the two
            // hole-reduction labels, which still cite AISI.
            eqTensionYield = "ASCE Eq. 3.2-1";
            eqTensionRupture = "ASCE Eq. 5.3.2-1";
            eqShearYield = "ASCE Eq. 3.3.2";
            eqShearInelastic = "ASCE Eq. 3.3.2-1";
            eqShearElastic = "ASCE Eq. 3.3.23";
            eqHoleFull = "AISI Eq. C3.2.2-1";
            eqHoleReduced = "AISI Eq. C3.2.2-2";
            eqCompression = "ASCE Eq. 3.4-1";
            eqFlexure = "ASCE Eq. 3.3.1.1-1";
            eqCylFlexure = "ASCE Eq. 3.6.1-1";
            eqCylYield = "ASCE Eq. 3.6.1-1";
            eqCylInelastic = "ASCE Eq. 3.6.1-2";
            eqCylElastic = "ASCE Eq. 3.6.1-3";
            eqCylComp = "ASCE Eq. 3.6.2-1";
            eqCylArea = "ASCE Eq. 3.6.2-3";
        }
        else if (CFS.IsSpec1999(Spec))
        {
            // The 1999 set uses a different shear and tube equation numbering from 2001 and 2004.
            // Shear yield, for example, is C3.2.1-1 here but C3.2.1-2 later.
            eqTensionYield = "Eq. C2-1";
            eqTensionRupture = "Eq. C2-2";
            eqShearYield = "Eq. C3.2.1-1";
            eqShearInelastic = "Eq. C3.2.1-2";
            eqShearElastic = "Eq. C3.2.1-3";
            eqHoleFull = "Eq. C3.2.2-1";
            eqHoleReduced = "Eq. C3.2.2-2";
            eqCompression = "Eq. C4-1";
            eqFlexure = "Eq. C3.1.1-1";
            eqCylFlexure = "Eq. C6.1-1";
            eqCylYield = "Eq. C6.1-1";
            eqCylInelastic = "Eq. C6.1-2";
            eqCylElastic = "Eq. C6.1-3";
            eqCylComp = "Eq. C6.2-1";
            eqCylArea = "Eq. C6.2-7";
        }
        else if (CFS.IsSpec2001(Spec))
        {
            // For the 2001, 2004 and 2007 editions, the Canadian variant renumbers only the two
            // tension equations. All other labels are shared with the non-Canadian variant of the
            // same year.
            if (CFS.IsSpecCan(Spec))
            {
                eqTensionYield = "Eq. C2.1-1";
                eqTensionRupture = "Eq. C2.2-1";
            }
            else
            {
                eqTensionYield = "Eq. C2-1";
                eqTensionRupture = "Eq. C2-2";
            }

            eqShearYield = "Eq. C3.2.1-2";
            eqShearInelastic = "Eq. C3.2.1-3";
            eqShearElastic = "Eq. C3.2.1-4";
            eqHoleFull = "Eq. C3.2.2-1";
            eqHoleReduced = "Eq. C3.2.2-2";
            eqCompression = "Eq. C4-1";
            eqFlexure = "Eq. C3.1.1-1";

            eqCylFlexure = "Eq. C6.1-1";
            eqCylYield = "Eq. C6.1-2";
            eqCylInelastic = "Eq. C6.1-3";
            eqCylElastic = "Eq. C6.1-4";
            eqCylComp = "Eq. C6.2-1";
            eqCylArea = "Eq. C6.2-7";
        }
        else if (CFS.IsSpec2004(Spec))
        {
            if (CFS.IsSpecCan(Spec))
            {
                eqTensionYield = "Eq. C2.1-1";
                eqTensionRupture = "Eq. C2.2-1";
            }
            else
            {
                eqTensionYield = "Eq. C2-1";
                eqTensionRupture = "Eq. C2-2";
            }

            eqShearYield = "Eq. C3.2.1-2";
            eqShearInelastic = "Eq. C3.2.1-3";
            eqShearElastic = "Eq. C3.2.1-4";
            eqHoleFull = "Eq. C3.2.2-1";
            eqHoleReduced = "Eq. C3.2.2-2";
            eqCompression = "Eq. C4-1";
            eqFlexure = "Eq. C3.1.1-1";

            eqCylFlexure = "Eq. C6.1-1";
            eqCylYield = "Eq. C6.1-2";
            eqCylInelastic = "Eq. C6.1-3";
            eqCylElastic = "Eq. C6.1-4";
            eqCylComp = "Eq. C6.2-1";
            eqCylArea = "Eq. C6.2-7";
        }
        else if (CFS.IsSpec2007(Spec))
        {
            if (CFS.IsSpecCan(Spec))
            {
                eqTensionYield = "Eq. C2.1-1";
                eqTensionRupture = "Eq. C2.2-1";
            }
            else
            {
                eqTensionYield = "Eq. C2-1";
                eqTensionRupture = "Eq. C2-2";
            }

            eqShearYield = "Eq. C3.2.1-2";
            eqShearInelastic = "Eq. C3.2.1-3";
            eqShearElastic = "Eq. C3.2.1-4a";
            // An empty full-section hole label means the trace prints nothing after qs=1 when the
            // hole reduction factor is capped at 1.
            eqHoleFull = "";
            eqHoleReduced = "Eq. C3.2.2-1";
            eqCompression = "Eq. C4.1-1";
            eqFlexure = "Eq. C3.1.1-1";

            eqCylFlexure = "Eq. C3.1.3-1";
            eqCylYield = "Eq. C3.1.3-2";
            eqCylInelastic = "Eq. C3.1.3-3";
            eqCylElastic = "Eq. C3.1.3-4";
            eqCylComp = "Eq. C4.1-1";
            eqCylArea = "Eq. C4.1.5-2";
        }
        else if (CFS.IsSpec2010(Spec) | CFS.IsSpec2012(Spec))
        {
            eqTensionYield = "Eq. C2.1-1";
            eqTensionRupture = "Eq. C2.2-1";

            eqShearYield = "Eq. C3.2.1-2";
            eqShearInelastic = "Eq. C3.2.1-3";
            eqShearElastic = "Eq. C3.2.1-4a";
            eqHoleFull = "";
            eqHoleReduced = "Eq. C3.2.2-1";
            eqCompression = "Eq. C4.1-1";
            eqFlexure = "Eq. C3.1.1-1";

            eqCylFlexure = "Eq. C3.1.3-1";
            eqCylYield = "Eq. C3.1.3-2";
            eqCylInelastic = "Eq. C3.1.3-3";
            eqCylElastic = "Eq. C3.1.3-4";
            eqCylComp = "Eq. C4.1-1";
            eqCylArea = "Eq. C4.1.5-2";

            // The 2010 and 2012 branches are the first to set a reserve label. Combined with the
            // SpecYear(Spec) >= 2012 checks later, inelastic reserve is traced only for 2012 here.
            eqReserve = "1.2.2-10";
        }
        else
        {
            // Any Spec not matched above, including later editions, falls into this
            // D/E/F/G-numbered label set.
            eqTensionYield = "Eq. D2-1";
            eqTensionRupture = "Eq. D3-1";
            eqShearYield = "Eq. G2.1-1";
            eqShearInelastic = "Eq. G2.1-2";
            eqShearElastic = "Eq. G2.1-3";
            eqHoleFull = "";
            eqHoleReduced = "Eq. G3-1";
            eqCompression = "Eq. E3.1-1";
            eqFlexure = "Eq. F3.1-1";

            eqCylFlexure = "Eq. F2.3-1";
            eqCylYield = "Eq. F2.3-2";
            eqCylInelastic = "Eq. F2.3-3";
            eqCylElastic = "Eq. F2.3-4";
            eqCylComp = "Eq. E3.1-1";
            eqCylArea = "Eq. E3.1.1.1-2";
            eqReserve = "F3.2.3-1";
        }

        // These direct strength method labels are the defaults for every edition. The "(2012)"
        // suffix on the net-section labels marks that those checks cite the 2012 equation even
        // when an older edition is selected.
        eqDsmCompYield = "Eq. 1.2.1-5";
        eqDsmCompLocal = "Eq. 1.2.1-6";
        eqDsmCompNet = "Eq. 1.2.1-9 (2012)";
        eqDsmFlexYield = "Eq. 1.2.2-5";
        eqDsmFlexLocal = "Eq. 1.2.2-6";
        eqDsmFlexNet = "Eq. 1.2.2-16 (2012)";

        // 2012 overrides only the flexure yield and local labels plus the unsuffixed net labels;
        // 2016 and 2018 switch every DSM label to chapter E/F numbering.
        if (CFS.IsSpec2012(Spec))
        {
            eqDsmCompYield = "Eq. 1.2.1-5";
            eqDsmCompLocal = "Eq. 1.2.1-6";
            eqDsmCompNet = "Eq. 1.2.1-9";
            eqDsmFlexYield = "Eq. 1.2.2-7";
            eqDsmFlexLocal = "Eq. 1.2.2-8";
            eqDsmFlexNet = "Eq. 1.2.2-16";
        }
        else if (CFS.IsSpec2016(Spec) | CFS.IsSpec2018(Spec))
        {
            eqDsmCompYield = "Eq. E3.2.1-1";
            eqDsmCompLocal = "Eq. E3.2.1-2";
            eqDsmCompNet = "Eq. E3.2.2-2";
            eqDsmFlexYield = "Eq. F3.2.1-1";
            eqDsmFlexLocal = "Eq. F3.2.1-2";
            eqDsmFlexNet = "Eq. F3.2.2-2";
        }

        // Later editions call the reduced tube flexural stress Fn; earlier ones and the ASCE case
        // keep Fc. The label is used only in the tube flexure trace.
        stressLabel = !(Material.N[2] > 0f) & CFS.SpecYear(Spec) >= 2016 ? "Fn" : "Fc";
        // The trace is cleared before ColdWorkStress so that its output, if any, starts the
        // report. Every Stress value is read only after this call.
        CFS.strTrace = "";
        ColdWorkStress((Specifications)Spec);

        // Index 2 of the Material arrays supplies compression modulus and yield, index 1 tension
        // yield, and index 5 shear yield. These three stresses feed the shear, flexure and
        // bimoment steps below.
        eComp = Material.Eo[2];
        fyComp = Material.Fy[2];
        fyTens = Material.Fy[1];
        fyShear = Material.Fy[5];

        // omegaRa and phiRa are the fallback factors applied wherever a qualification check fails
        // or rational analysis is flagged. Tension uses them as bounds (Ω at least omegaRa, φ at
        // most phiRa); most other strengths substitute them outright.
        if (Material.N[2] == 0f)
        {
            omegaRa = 2f;
            // Limit-states design (LSD) lowers the fallback φ to 0.75. The ASCE case always uses
            // 0.8 with a larger Ω of 2.15.
            phiRa = CFS.IsSpecLSD(Spec) ? 0.75f : 0.8f;
        }
        else
        {
            omegaRa = 2.15f;
            phiRa = 0.8f;
        }

        // Strength.Msg is rebuilt on every call, and later steps append to it, so warnings from a
        // previous call never survive.
        Strength.Msg = "";
        // Qual is the general limit check with no DSM involvement. It governs tension, the
        // per-element shear factors and the bimoment factors.
        Strength.Qual = CheckLimits(Spec, false, 0f, 0f, 0f);
        // Each directional check enables its DSM limits only when DSM is in use, Material.N[2] is
        // not positive and the matching elastic buckling ratio is positive. The unit arguments
        // select axial, ±X or ±Y loading.
        bool blnCheck = !(Material.N[2] > 0f) & DSM.UseDSM & DSM.Pcrl > 0f;
        Strength.PQual = CheckLimits(Spec, blnCheck, 1f, 0f, 0f);

        blnCheck = !(Material.N[2] > 0f) & DSM.UseDSM & DSM.Mcrlxp > 0f;
        Strength.MxpQual = CheckLimits(Spec, blnCheck, 0f, 1f, 0f);

        blnCheck = !(Material.N[2] > 0f) & DSM.UseDSM & DSM.Mcrlxn > 0f;
        Strength.MxnQual = CheckLimits(Spec, blnCheck, 0f, -1f, 0f);

        blnCheck = !(Material.N[2] > 0f) & DSM.UseDSM & DSM.Mcrlyp > 0f;
        Strength.MypQual = CheckLimits(Spec, blnCheck, 0f, 0f, 1f);

        blnCheck = !(Material.N[2] > 0f) & DSM.UseDSM & DSM.Mcrlyn > 0f;
        Strength.MynQual = CheckLimits(Spec, blnCheck, 0f, 0f, -1f);

        if (!(Material.N[2] > 0f) & DSM.UseDSM & DSM.Vcry > 0f)
        {
            // shear strength qualifying requires bending moment strength does too
            Strength.VyQual = true;

            // DSM shear about one axis qualifies only if both positive and negative bending about
            // the same axis also qualify. The flag already computed is reused when that moment has
            // DSM data; otherwise CheckLimits is forced on with DSM limits for that direction.
            if (DSM.Mcrlxp > 0f)
            {
                Strength.VyQual = Strength.VyQual & Strength.MxpQual;
            }
            else
            {
                Strength.VyQual = Strength.VyQual & CheckLimits(Spec, true, 0f, 1f, 0f);
            }

            if (DSM.Mcrlxn > 0f)
            {
                Strength.VyQual = Strength.VyQual & Strength.MxnQual;
            }
            else
            {
                Strength.VyQual = Strength.VyQual & CheckLimits(Spec, true, 0f, -1f, 0f);
            }
        }

        // Same rule for horizontal shear, paired with Y-axis bending instead of X-axis bending.
        if (!(Material.N[2] > 0f) & DSM.UseDSM & DSM.Vcrx > 0f)
        {
            // shear strength qualifying requires bending moment strength does too
            Strength.VxQual = true;

            if (DSM.Mcrlyp > 0f)
            {
                Strength.VxQual = Strength.VxQual & Strength.MypQual;
            }
            else
            {
                Strength.VxQual = Strength.VxQual & CheckLimits(Spec, true, 0f, 0f, 1f);
            }

            if (DSM.Mcrlyn > 0f)
            {
                Strength.VxQual = Strength.VxQual & Strength.MynQual;
            }
            else
            {
                Strength.VxQual = Strength.VxQual & CheckLimits(Spec, true, 0f, 0f, -1f);
            }
        }

        // Tension is computed as the smaller of a yield value and a rupture value. Tn, Ta and QTn
        // are each minimized on their own, so nominal, allowable and factored results can come
        // from different limit states.
        CFS.strTrace += "Axial Tension Strength\r\n";

        // blnFu records whether rupture governed any of the three tension results. Only then is
        // the rupture block written to the trace.
        var blnFu = default(bool);

        if (Material.N[2] > 0f)
        {
            omegaT = 1.85f;
            phiT = 0.85f;

            if (!Strength.Qual)
            {
                // An unqualified section raises Ω to at least omegaRa and lowers φ to at most
                // phiRa. For example, Ω=1.85 against omegaRa=2.15 becomes 2.15.
                omegaT = (float)CFS.Max(omegaT, omegaRa);
                phiT = (float)CFS.Min(phiT, phiRa);
            }

            // In the ASCE case the yield check uses net area An rather than gross area A.
            tn = Stress.Fyat * Prop.An;
            Strength.Tn = tn;
            Strength.Ta = tn / omegaT;
            Strength.QTn = phiT * tn;
            CFS.strTrace = CFS.strTrace + "  A=" + Units.DisplayLen2(Prop.An) + ", Fy=" + Units.DisplayStress(Stress.Fyat) + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Tn=" + Units.DisplayForce(tn) + "\t" + eqTensionYield + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Ωt=" + Strings.Format(omegaT) + ", φt=" + Strings.Format(phiT) + "\r\n\r\n";

            // The rupture check uses its own factors, bounded the same way, and Fu times net area.
            omegaT = 2.4f;
            phiT = 0.7f;

            if (!Strength.Qual)
            {
                omegaT = (float)CFS.Max(omegaT, omegaRa);
                phiT = (float)CFS.Min(phiT, phiRa);
            }

            // Each comparison below replaces a yield result only when rupture gives less. The
            // rupture trace prints the rupture values even if only one of the three results
            // changed.
            tn = Material.Fu * Prop.An;

            if (tn < Strength.Tn)
            {
                Strength.Tn = tn;
                blnFu = true;
            }

            if (tn / omegaT < Strength.Ta)
            {
                Strength.Ta = tn / omegaT;
                blnFu = true;
            }

            if (phiT * tn < Strength.QTn)
            {
                Strength.QTn = phiT * tn;
                blnFu = true;
            }

            if (blnFu)
            {
                CFS.strTrace = CFS.strTrace + "  An=" + Units.DisplayLen2(Prop.An) + ", Fu=" + Units.DisplayStress(Material.Fu) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Pn=" + Units.DisplayForce(tn) + "\t" + eqTensionRupture + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Ωt=" + Strings.Format(omegaT) + ", φt=" + Strings.Format(phiT) + "\r\n\r\n";
            }
        }
        else
        {
            // General tension: yield on gross area with Ω=1.67 and φ=0.9, then rupture on net area
            // with Ω=2 and φ=0.75. Example: Fy·A=50 and Fu·An=52 give yield Tn=50, Ta=29.9,
            // QTn=45; rupture gives Ta=26 and QTn=39, so Tn stays 50 while Ta and QTn come from
            // rupture.
            omegaT = 1.67f;
            phiT = 0.9f;

            if (!Strength.Qual)
            {
                omegaT = (float)CFS.Max(omegaT, omegaRa);
                phiT = (float)CFS.Min(phiT, phiRa);
            }

            tn = Stress.Fyat * Prop.A;
            Strength.Tn = tn;
            Strength.Ta = tn / omegaT;
            Strength.QTn = phiT * tn;
            CFS.strTrace = CFS.strTrace + "  Ag=" + Units.DisplayLen2(Prop.A) + ", Fy=" + Units.DisplayStress(Stress.Fyat) + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Tn=" + Units.DisplayForce(tn) + "\t" + eqTensionYield + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Ωt=" + Strings.Format(omegaT) + ", φt=" + Strings.Format(phiT) + "\r\n\r\n";

            omegaT = 2f;
            phiT = 0.75f;

            if (!Strength.Qual)
            {
                omegaT = (float)CFS.Max(omegaT, omegaRa);
                phiT = (float)CFS.Min(phiT, phiRa);
            }

            tn = Material.Fu * Prop.An;

            if (tn < Strength.Tn)
            {
                Strength.Tn = tn;
                blnFu = true;
            }

            if (tn / omegaT < Strength.Ta)
            {
                Strength.Ta = tn / omegaT;
                blnFu = true;
            }

            if (phiT * tn < Strength.QTn)
            {
                Strength.QTn = phiT * tn;
                blnFu = true;
            }

            if (blnFu)
            {
                CFS.strTrace = CFS.strTrace + "  An=" + Units.DisplayLen2(Prop.An) + ", Fu=" + Units.DisplayStress(Material.Fu) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Tn=" + Units.DisplayForce(tn) + "\t" + eqTensionRupture + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Ωt=" + Strings.Format(omegaT) + ", φt=" + Strings.Format(phiT) + "\r\n\r\n";
            }
        }

        // The tube branch replaces every shear, compression and flexure calculation with
        // closed-form expressions based on diameter over thickness. Bimoment strength is set to
        // zero for tubes.
        if (IsCylinder())
        {
            thick = Part[1].Thickness;
            // D is the outside diameter: twice the sum of the first element's radius and the part
            // thickness. For example, Rad=2 and t=0.1 give D=4.2 and D/t=42.
            d = 2f * (Part[1].Element[1].Rad + thick);
            // Tube shear is full yield over Prop.Avx, and the same value is used for both axes
            // below.
            vn = Prop.Avx * fyShear;
            // Effective properties are reset here because the tube flexure reads PropEff.Sx, Ix
            // and the other section moduli without running an effective-width analysis.
            EffectiveProperties.ResetProp(this);

            if (Material.N[2] > 0f)
            {
                omegaV = 1.64f;
                phiV = 0.95f;
                omegaC = 2.15f;
                phiC = 0.8f;
                omega = 1.85f;
                phi = 0.9f;

                // If D/t exceeds the slenderness limit, all three factor pairs switch to the
                // fallback values and a warning is appended. The strength formulas themselves
                // still run.
                if (d / thick > 0.88101 * eComp / fyComp)
                {
                    Strength.Msg = Strength.Msg + "D/t exceeds 0.881E/Fy.\r\n";
                    omegaV = omegaRa;
                    phiV = phiRa;
                    omegaC = omegaRa;
                    phiC = phiRa;
                    omega = omegaRa;
                    phi = phiRa;
                }

                CFS.strTrace += "Shear Strength\r\n";
                CFS.strTrace = CFS.strTrace + "  Av=" + Units.DisplayLen2(Prop.Avx) + ", Fy=" + Units.DisplayStress(fyShear) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Vn=" + Units.DisplayForce(vn) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Ωv=" + Strings.Format(omegaV) + ", φv=" + Strings.Format(phiV) + "\r\n\r\n";
            
            // Section F2.4 for buckling
                fprFy = Material.FprFy(2);
                // lambdaC starts as (E/Fy)/(D/t) and is capped at 3.048·C, but the numerator of Kc
                // uses the uncapped ratio. Example: C=0.5, E/Fy=300, D/t=100 give a ratio of 3,
                // capped to 1.524; Kc=(0.5·3+2.941)/(8.93−1.524)=0.600. Kc is then capped at 1.
                lambdaC = eComp / fyComp / (d / thick);
                if (lambdaC > 3.048 * fprFy) lambdaC = (float)(3.048 * fprFy);
                factor = (float)(((1f - fprFy) * (eComp / fyComp / (d / thick)) + 5.882 * fprFy) / (8.93 - lambdaC));
                if (factor > 1f) factor = 1;
                CFS.strTrace += "Strength Parameters\r\n";
                CFS.strTrace = CFS.strTrace + "  D=" + Units.DisplayLen1(d) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  t=" + Units.DisplayLen1(thick) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Fy=" + Units.DisplayStress(fyComp) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  C=" + Units.DisplayNone(fprFy) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  λc=" + Units.DisplayNone(lambdaC) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Kc=" + Units.DisplayNone(factor) + "\t" + eqCylElastic + "\r\n";

            // Section F5.1 for compression
                PropEff.A = factor * Prop.A;
                // Compression is full yield over the reduced area Kc·A. The same Kc also scales
                // the flexural strength below.
                pn = fyComp * PropEff.A;
                Strength.Pno = pn;
                CFS.strTrace += "Axial Compression Strength\r\n";
                CFS.strTrace = CFS.strTrace + "  Ae=Ao=" + Units.DisplayLen2(PropEff.A) + "\t" + eqCylArea + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Pn=" + Units.DisplayForce(pn) + "\t" + eqCylComp + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Ωc=" + Strings.Format(omegaC) + ", φc=" + Strings.Format(phiC) + "\r\n\r\n";

            // Section F6.2-1 for flexure
                mn = factor * fyComp * PropEff.Sx;
                // The flexure label is the yield one only when Kc reaches its cap of 1; otherwise
                // the inelastic label is shown.
                if (factor == 1f) eqCylFlexure = eqCylYield;
                else eqCylFlexure = eqCylInelastic;
                CFS.strTrace += "Flexural Strength\r\n";
                CFS.strTrace = CFS.strTrace + "  Fy=" + Units.DisplayStress(fyComp) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Sf=" + Units.DisplayLen3(PropEff.Sx) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Mn=" + Units.DisplayMoment(mn) + "\t" + eqCylFlexure + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Ωb=" + Strings.Format(omega) + ", φb=" + Strings.Format(phi) + "\r\n\r\n";
            }
            else
            {
                // General tube factors: 1999 uses Ω=1.5 and φ=1 for shear, and LSD lowers φ for
                // shear, compression and flexure.
                omegaV = 1.6f;
                phiV = CFS.IsSpecLSD(Spec) ? 0.8f : 0.95f;

                if (CFS.IsSpec1999(Spec))
                {
                    omegaV = 1.5f;
                    phiV = 1f;
                }

                omegaC = 1.8f;
                phiC = CFS.IsSpecLSD(Spec) ? 0.8f : 0.85f;
                omega = 1.67f;
                phi = CFS.IsSpecLSD(Spec) ? 0.9f : 0.95f;
                // The general slenderness limit uses Stress.Fyacn rather than the raw compression
                // yield. Exceeding it sets the same fallback factors as in the ASCE case.
                if (d / thick > 0.44101 * eComp / Stress.Fyacn)
                {
                    Strength.Msg = Strength.Msg + "D/t exceeds 0.441E/Fy.\r\n";
                    omegaV = omegaRa;
                    phiV = phiRa;
                    omegaC = omegaRa;
                    phiC = phiRa;
                    omega = omegaRa;
                    phi = phiRa;
                }

                CFS.strTrace += "Shear Strength\r\n";
                CFS.strTrace = CFS.strTrace + "  Av=" + Units.DisplayLen2(Prop.Avx) + ", Fy=" + Units.DisplayStress(fyShear) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Vn=" + Units.DisplayForce(vn) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Ωv=" + Strings.Format(omegaV) + ", φv=" + Strings.Format(phiV) + "\r\n\r\n";

                // The reduced-area factor grows as D/t falls and is capped at 1. Example: E/Fy=590
                // and D/t=100 give 0.037·5.9+0.667=0.885, so Ae=0.885·A.
                factor = (float)(0.037 * (eComp / Stress.Fyacn) / (d / thick) + 0.667);
                if (factor > 1f) factor = 1f;
                PropEff.A = factor * Prop.A;
                pn = Stress.Fyacn * PropEff.A;
                Strength.Pno = pn;

                CFS.strTrace += "Axial Compression Strength\r\n";
                CFS.strTrace = CFS.strTrace + "  Fn=" + Units.DisplayStress(Stress.Fyacn) + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Ae=Ao=" + Units.DisplayLen2(PropEff.A) + "\t" + eqCylArea + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Pn=" + Units.DisplayForce(pn) + "\t" + eqCylComp + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Ωc=" + Strings.Format(omegaC) + ", φc=" + Strings.Format(phiC) + "\r\n\r\n";

                // Flexure uses three D/t ranges measured against E/Fy. With E/Fy=590, the first
                // ends at D/t=42.1 (factor 1.25) and the second at 187.3. D/t=100 falls in the
                // second range, giving 0.02·5.9+0.97=1.088.
                if (d / thick <= 0.07142857142857142 * eComp / Stress.Fyaxpn)
                {
                    factor = 1.25f;
                    eqCylFactor = eqCylYield;
                }
                else if (d / thick <= 0.31752577319587627 * eComp / Stress.Fyaxpn)
                {
                    factor = (float)(0.02 * (eComp / Stress.Fyaxpn) / (d / thick) + 0.97);
                    eqCylFactor = eqCylInelastic;
                }
                else
                {
                    // Beyond the second range the factor is elastic and keeps falling with D/t
                    // with no floor in this code.
                    factor = (float)(0.328 * (eComp / Stress.Fyaxpn) / (d / thick));
                    eqCylFactor = eqCylElastic;
                }

                // Unlike the ASCE case, the factor multiplies Stress.Fyaxpn, and the gross-area
                // tube yield is not used for the moment.
                mn = factor * Stress.Fyaxpn * PropEff.Sx;
                CFS.strTrace += "Flexural Strength\r\n";

                if (CFS.IsSpec1999(Spec))
                {
                    CFS.strTrace = CFS.strTrace + "  Fy=" + Units.DisplayStress(Stress.Fyaxpn) + "\r\n";
                    CFS.strTrace = CFS.strTrace + "  Mn=" + Units.DisplayMoment(mn) + "\t" + eqCylFactor + "\r\n";
                }
                else
                {
                    // Editions after 1999 report the reduced stress and cite two equations: one
                    // for the stress and the general flexure equation for Mn.
                    CFS.strTrace = CFS.strTrace + "  " + stressLabel + "=" + Units.DisplayStress(factor * Stress.Fyaxpn) + "\t" + eqCylFactor + "\r\n";
                    CFS.strTrace = CFS.strTrace + "  Mn=" + Units.DisplayMoment(mn) + "\t" + eqCylFlexure + "\r\n";
                }

                CFS.strTrace = CFS.strTrace + "  Ωb=" + Strings.Format(omega) + ", φb=" + Strings.Format(phi) + "\r\n\r\n";
            }

            // Tube results are direction-independent: the same shear, compression and moment
            // values go to both axes and both bending signs. The effective section moduli are
            // copied from PropEff as left after the reset.
            Strength.Vax = vn / omegaV;
            Strength.QVnx = phiV * vn;
            Strength.Vay = vn / omegaV;
            Strength.QVny = phiV * vn;
            Strength.Pao = pn / omegaC;
            Strength.QPno = phiC * pn;
            Strength.Ae = PropEff.A;
            Strength.Maxop = mn / omega;
            Strength.QMnxop = phi * mn;
            Strength.Ixep = PropEff.Ix;
            Strength.Sxtep = PropEff.Sxt;
            Strength.Sxbep = PropEff.Sxb;
            Strength.Maxon = mn / omega;
            Strength.QMnxon = phi * mn;
            Strength.Ixen = PropEff.Ix;
            Strength.Sxten = PropEff.Sxt;
            Strength.Sxben = PropEff.Sxb;
            Strength.Mayop = mn / omega;
            Strength.QMnyop = phi * mn;
            Strength.Iyep = PropEff.Iy;
            Strength.Sylep = PropEff.Syl;
            Strength.Syrep = PropEff.Syr;
            Strength.Mayon = mn / omega;
            Strength.QMnyon = phi * mn;
            Strength.Iyen = PropEff.Iy;
            Strength.Sylen = PropEff.Syl;
            Strength.Syren = PropEff.Syr;

            if (Material.N[2] > 0f)
            {
                // The tension-side moments ignore the flexural factor and use plain yield times
                // Sx. They still use the possibly fallen-back Ω and φ of the compression-side
                // moment.
                mn = fyComp * PropEff.Sx;
            }
            else
            {
                mn = Stress.Fyaxpn * PropEff.Sx;
            }

            Strength.Maxtop = mn / omega;
            Strength.QMnxtop = phi * mn;
            Strength.Maxton = mn / omega;
            Strength.QMnxton = phi * mn;
            Strength.Maytop = mn / omega;
            Strength.QMnytop = phi * mn;
            Strength.Mayton = mn / omega;
            Strength.QMnyton = phi * mn;

            // A tube carries no bimoment strength.
            Strength.Ba = 0f;
            Strength.QBn = 0f;
        }
        else
        {
            CFS.strTrace += "Shear Strength\r\n";

            // A direction whose shear area is under one-thousandth of the gross area is treated as
            // having no web. Only a warning is added, and the element loop still runs.
            if (Prop.Avy < Prop.A / 1000f)
            {
                Strength.Msg = Strength.Msg + "Section contains no web elements for vertical shear.\r\n";
            }

            if (Prop.Avx < Prop.A / 1000f)
            {
                Strength.Msg = Strength.Msg + "Section contains no web elements for horizontal shear.\r\n";
            }

            // kv is fixed at 5.34 for every element and is used by the 1999 and later non-ASCE
            // element shear formulas.
            kv = 5.34f;
            // Shear sums start at zero because each element adds its own projected contribution
            // below.
            Strength.Vax = 0f;
            Strength.Vay = 0f;
            Strength.QVnx = 0f;
            Strength.QVny = 0f; // initialize

            // AISI S100-07 with Supplement 1 only provides direct strength method for shear
            blnCheck = !(Material.N[2] > 0f) & DSM.UseDSM & DSM.Vcry > 0f & DSM.Vcrx > 0f;

            // The element-by-element shear loop is skipped only when DSM covers both shear
            // directions. If only one direction has DSM data, the loop runs and that direction is
            // then replaced by the DSM result.
            if (!blnCheck)
            {
                for (partIndex = 1; partIndex <= nPart; ++partIndex)
                {
                    thick = Part[partIndex].Thickness;

                    // Parts and elements are indexed from 1. The element's Hole value is read into
                    // d, so d is a hole size here, not a diameter.
                    for (elemIndex = 1; elemIndex <= Part[partIndex].nElem; ++elemIndex)
                    {
                        ref var withBlock = ref Part[partIndex].Element[elemIndex];
                        wid = withBlock.Wid;
                        ang = withBlock.Ang;
                        d = withBlock.Hole;

                        // Only elements whose Web flag is not 1 contribute shear.
                        if (Part[partIndex].Element[elemIndex].Web != 1)
                        {
                            CFS.strTrace = CFS.strTrace + "  " + Part[partIndex].Name + " element " + elemIndex + "\r\n";

                            if (Material.N[5] > 0f)
                            {
                                // AISI S100-16 F2.2.3 for shear
                                vn = fyShear * wid * thick;
                                // When Material.N[5] is positive, shear starts at full yield over
                                // w·t with Ω=1.64 and φ=0.95, and drops to a buckling value only
                                // when the element is slender enough.
                                omegaV = 1.64f;
                                va = vn / omegaV;
                                phiV = 0.95f;
                                qvn = phiV * vn;
                                eqShear = eqShearYield;

                                if (wid / thick > 0.5 * Math.Sqrt(4.84 * eComp / fyShear))
                                {
                                    // The elastic buckling load is then scaled by Material.EsEo at
                                    // the current shear stress and capped at yield. Successive
                                    // results are averaged to damp oscillation. The loop stops
                                    // when two values agree within 0.1% or after 20 passes.
                                    vcrElastic = (float)(4.84 * eComp * thick * thick * thick / wid);
                                    vcr = vcrElastic;
                                    iter = 1;

                                    do
                                    {
                                        prev = vcr;
                                        vcr = vcrElastic * Material.EsEo(vcr / (wid * thick), 5);
                                        if (vcr > vn) vcr = vn;
                                        if (Math.Abs(vcr / prev - 1f) < 0.001f) break;
                                        vcr = (prev + vcr) / 2f;
                                        ++iter;
                                    }
                                    while (!(iter > 20));

                                    // The buckling value, with its own Ω=1.85 or φ=0.85, replaces
                                    // the yield result only if it gives less. The allowable and
                                    // factored sides are decided separately, and vn tracks the
                                    // allowable side.
                                    if (vcr / 1.85 < va)
                                    {
                                        omegaV = 1.85f;
                                        va = vcr / omegaV;
                                        vn = vcr;
                                        eqShear = eqShearInelastic;
                                    }

                                    if (0.85 * vcr < qvn)
                                    {
                                        phiV = 0.85f;
                                        qvn = phiV * vcr;
                                    }
                                }
                            }
                            else
                            {
                                // AISI S100-16 G2.1 for shear
                                if (CFS.IsSpec1999(Spec))
                                {
                                    // The 1999 rules use three slenderness ranges of w/t. Each
                                    // sets its own nominal load, Ω and φ.
                                    if (wid / thick <= 0.96 * Math.Sqrt(eComp * kv * 0.6 / fyShear))
                                    {
                                        vn = fyShear * wid * thick;
                                        omegaV = 1.5f;
                                        phiV = 1f;
                                        eqShear = eqShearYield;
                                    }
                                    else if (wid / thick <= 1.415 * Math.Sqrt(eComp * kv * 0.6 / fyShear))
                                    {
                                        vn = (float)(0.64 * thick * thick * Math.Sqrt(kv * fyShear / 0.6 * eComp));
                                        omegaV = 1.67f;
                                        phiV = 0.9f;
                                        eqShear = eqShearInelastic;
                                    }
                                    else
                                    {
                                        vn = (float)(Math.PI * Math.PI * eComp * kv * thick * thick * thick / (10.92 * wid));
                                        omegaV = 1.67f;
                                        phiV = 0.9f;
                                        eqShear = eqShearElastic;
                                    }
                                }
                                else
                                {
                                    // AISI S100-07 with Supplement 1, ASCE 03-96

                                    omegaV = 1.6f;
                                    phiV = 0.95f;
                                    if (CFS.IsSpecCan(Spec)) phiV = 0.8f;

                                    // Later non-ASCE rules classify by λ=√(Vy/Vcr). Example: Vy=10
                                    // and Vcr=5 give λ=1.414, which is elastic, so Vn=5. With
                                    // Vcr=10, λ=1 is inelastic, so Vn=0.815·√100=8.15.
                                    vy = fyShear * wid * thick;
                                    vcrElastic = (float)(Math.PI * Math.PI * eComp * kv * thick * thick * thick / (10.92 * wid));
                                    lambda = (float)Math.Sqrt(vy / vcrElastic);

                                    if (lambda <= 0.815)
                                    {
                                        vn = vy;
                                        eqShear = eqShearYield;
                                    }
                                    else if (lambda <= 1.227)
                                    {
                                        vn = (float)(0.815 * Math.Sqrt(vcrElastic * vy));
                                        eqShear = eqShearInelastic;
                                    }
                                    else
                                    {
                                        vn = vcrElastic;
                                        eqShear = eqShearElastic;
                                    }
                                }
                                // All non-ASCE paths set allowable and factored shear here, after
                                // Ω and φ are final.
                                va = vn / omegaV;
                                qvn = phiV * vn;
                            }

                            // A hole reduction applies when the hole is larger than 0.5625 or
                            // deeper than 0.7 of the element width.
                            if (d > 0.5625f | d / wid > 0.7)
                            {
                                // AISI S100-07 Section C3.2.2.(c)

                                qs = (wid / 2f - d / 2f) / (54f * thick);

                                // qs=(w/2−d/2)/(54t), capped at 1. Example: w=6, d=1.5, t=0.05
                                // give 2.25/2.7=0.833, which scales both allowable and factored
                                // shear.
                                if (qs > 1f) qs = 1f;

                                va = va * qs;
                                qvn = qvn * qs;
                                CFS.strTrace = CFS.strTrace + "    qs=" + Units.DisplayNone(qs) + "\t";
                                CFS.strTrace = CFS.strTrace + (qs == 1f ? eqHoleFull : eqHoleReduced) + "\r\n";
                            }

                            // This back-calculation recurs below. Nominal is recovered from the
                            // reduced allowable and factored values and re-divided or
                            // re-multiplied with the fallback factors, so the qs reduction is
                            // kept. Because it starts from va and qvn, applying it several times
                            // gives the same result.
                            if (!Strength.Qual)
                            {
                                vn = va * omegaV;
                                omegaV = omegaRa;
                                va = vn / omegaV;
                                vn = qvn / phiV;
                                phiV = phiRa;
                                qvn = phiV * vn;
                            }

                            // Each of the following hole or geometry conditions adds a warning
                            // once (InStr guards against duplicates), notes rational analysis in
                            // the trace, and switches this element to the fallback factors.
                            if (d > 0.5625f & wid / thick > 200f)
                            {
                                msg = Part[partIndex].Name + " element " + elemIndex + " h/t exceeds 200.";
                                if (Strings.InStr(Strength.Msg, msg) == 0) Strength.Msg += msg + "\r\n";
                                CFS.strTrace += "    h/t exceeds 200 (rational analysis)\r\n";
                                vn = va * omegaV;
                                omegaV = omegaRa;
                                va = vn / omegaV;
                                vn = qvn / phiV;
                                phiV = phiRa;
                                qvn = phiV * vn;
                            }

                            if (d / wid > 0.7)
                            {
                                msg = Part[partIndex].Name + " element " + elemIndex + " dh/h exceeds 0.7.";
                                if (Strings.InStr(Strength.Msg, msg) == 0) Strength.Msg += msg + "\r\n";
                                CFS.strTrace += "    dh/h exceeds 0.7 (rational analysis)\r\n";
                                vn = va * omegaV;
                                omegaV = omegaRa;
                                va = vn / omegaV;
                                vn = qvn / phiV;
                                phiV = phiRa;
                                qvn = phiV * vn;
                            }

                            if (d > 0.5625f & HoleSpacing - HoleLength < 18f)
                            {
                                msg = "Clear distance between holes less than " + Units.DisplayLen1(18f) + ".";
                                if (Strings.InStr(Strength.Msg, msg) == 0) Strength.Msg += msg + "\r\n";
                                CFS.strTrace = CFS.strTrace + "    Clear distance between holes less than " + Units.DisplayLen1(18f) + " (rational analysis)\r\n";
                                vn = va * omegaV;
                                omegaV = omegaRa;
                                va = vn / omegaV;
                                vn = qvn / phiV;
                                phiV = phiRa;
                                qvn = phiV * vn;
                            }

                            // The depth limit is 6 when the hole size equals HoleLength and 2.5
                            // otherwise. The length limit below is checked only when they differ.
                            holeLimit = d == HoleLength ? 6f : 2.5f;

                            if (d > holeLimit)
                            {
                                msg = "Hole depth greater than " + Units.DisplayLen1(holeLimit) + ".";
                                if (Strings.InStr(Strength.Msg, msg) == 0) Strength.Msg += msg + "\r\n";
                                CFS.strTrace = CFS.strTrace + "    Hole size greater than " + Units.DisplayLen1(holeLimit) + " (rational analysis)\r\n";
                                vn = va * omegaV;
                                omegaV = omegaRa;
                                va = vn / omegaV;
                                vn = qvn / phiV;
                                phiV = phiRa;
                                qvn = phiV * vn;
                            }

                            if (d > 0.5625f & d != HoleLength & HoleLength > 4.5f)
                            {
                                msg = "Hole length greater than " + Units.DisplayLen1(4.5f) + ".";
                                if (Strings.InStr(Strength.Msg, msg) == 0) Strength.Msg += msg + "\r\n";
                                CFS.strTrace = CFS.strTrace + "    Hole length greater than " + Units.DisplayLen1(4.5f) + " (rational analysis)\r\n";
                                vn = va * omegaV;
                                omegaV = omegaRa;
                                va = vn / omegaV;
                                vn = qvn / phiV;
                                phiV = phiRa;
                                qvn = phiV * vn;
                            }

                            // The reported Vn is recovered as va·Ω, so it already includes the
                            // hole reduction and any fallback.
                            CFS.strTrace = CFS.strTrace + "    Vn=" + Units.DisplayForce(va * omegaV) + " at " + Units.DisplayAngle(ang) + "\t" + eqShear + "\r\n";
                            CFS.strTrace = CFS.strTrace + "    Ωv=" + Strings.Format(omegaV) + ", φv=" + Strings.Format(phiV) + "\r\n";
                            // Each element's strength is projected onto both axes with |cos| and
                            // |sin| of its angle in radians, and the results are summed. An
                            // element at 0 contributes fully to Vax and nothing to Vay.
                            Strength.Vax = (float)(Strength.Vax + va * Math.Abs(Math.Cos(ang)));
                            Strength.QVnx = (float)(Strength.QVnx + qvn * Math.Abs(Math.Cos(ang)));
                            Strength.Vay = (float)(Strength.Vay + va * Math.Abs(Math.Sin(ang)));
                            Strength.QVny = (float)(Strength.QVny + qvn * Math.Abs(Math.Sin(ang)));
                        }
                    }
                }

                CFS.strTrace += "\r\n";
            }

            // DSM vertical shear replaces, rather than adds to, the summed element value. It uses
            // the total web area Prop.Avy and treats DSM.Vcry as a multiple of the yield shear.
            if (!(Material.N[2] > 0f) & DSM.UseDSM & DSM.Vcry > 0f)
            {
                CFS.strTrace += "  Vertical Shear - Direct Strength Method\r\n";
                vy = Prop.Avy * fyShear;
                vcrElastic = DSM.Vcry * vy;
                CFS.strTrace = CFS.strTrace + "    Aw=" + Units.DisplayLen2(Prop.Avy) + ", Vy=" + Units.DisplayForce(vy) + ", Vcr=" + Units.DisplayForce(vcrElastic) + "\r\n";

                // A zero buckling load gives λ=0, which falls into the yield case instead of
                // dividing by zero.
                if (vcrElastic > 0f)
                {
                    lambda = (float)Math.Sqrt(vy / vcrElastic);
                }
                else
                {
                    lambda = 0f;
                }

                if (lambda <= 0.815)
                {
                    vn = vy;
                    CFS.strTrace = CFS.strTrace + "    Vn=" + Units.DisplayForce(vn) + "\r\n";
                }
                else if (lambda <= 1.227)
                {
                    vn = (float)(0.815 * Math.Sqrt(vcrElastic * vy));
                    CFS.strTrace = CFS.strTrace + "    Vn=" + Units.DisplayForce(vn) + "\r\n";
                }
                else
                {
                    vn = vcrElastic;
                    CFS.strTrace = CFS.strTrace + "    Vn=" + Units.DisplayForce(vn) + "\r\n";
                }

                omegaV = 1.6f;
                phiV = 0.95f;
                if (CFS.IsSpecLSD(Spec)) phiV = 0.8f;
                // Failing the combined shear-and-bending qualification sets the fallback factors.
                if (!Strength.VyQual) { omegaV = omegaRa; phiV = phiRa; }
                CFS.strTrace = CFS.strTrace + "    Ωv=" + Strings.Format(omegaV) + ", φv=" + Strings.Format(phiV) + "\r\n\r\n";
                Strength.Vay = vn / omegaV;
                Strength.QVny = phiV * vn;
            }

            // Horizontal DSM shear mirrors the vertical case using Prop.Avx, DSM.Vcrx and VxQual,
            // and overwrites Vax and QVnx.
            if (!(Material.N[2] > 0f) & DSM.UseDSM & DSM.Vcrx > 0f)
            {
                CFS.strTrace += "  Horizontal Shear - Direct Strength Method\r\n";
                vy = Prop.Avx * fyShear;
                vcrElastic = DSM.Vcrx * vy;
                CFS.strTrace = CFS.strTrace + "    Aw=" + Units.DisplayLen2(Prop.Avx) + ", Vy=" + Units.DisplayForce(vy) + ", Vcr=" + Units.DisplayForce(vcrElastic) + "\r\n";

                if (vcrElastic > 0f)
                {
                    lambda = (float)Math.Sqrt(vy / vcrElastic);
                }
                else
                {
                    lambda = 0f;
                }

                if (lambda <= 0.815)
                {
                    vn = vy;
                    CFS.strTrace = CFS.strTrace + "    Vn=" + Units.DisplayForce(vn) + "\r\n";
                }
                else if (lambda <= 1.227)
                {
                    vn = (float)(0.815 * Math.Sqrt(vcrElastic * vy));
                    CFS.strTrace = CFS.strTrace + "    Vn=" + Units.DisplayForce(vn) + "\r\n";
                }
                else
                {
                    vn = vcrElastic;
                    CFS.strTrace = CFS.strTrace + "    Vn=" + Units.DisplayForce(vn) + "\r\n";
                }

                omegaV = 1.6f;
                phiV = 0.95f;
                if (CFS.IsSpecLSD(Spec)) phiV = 0.8f;
                if (!Strength.VxQual) { omegaV = omegaRa; phiV = phiRa; }
                CFS.strTrace = CFS.strTrace + "    Ωv=" + Strings.Format(omegaV) + ", φv=" + Strings.Format(phiV) + "\r\n\r\n";
                Strength.Vax = vn / omegaV;
                Strength.QVnx = phiV * vn;
            }

            // Compression, Section E3 or F5.1

            if (Material.N[2] > 0f)
            {
                // In the ASCE case, each flexural φ depends on whether IsUnstiffened reports the
                // compression side for that axis and sign as unstiffened: 0.85 if so, 0.9 if not.
                omegaC = 2.15f;
                phiC = 0.85f;

                // flexure
                omegaB = 1.85f;
                phiBDsm = 0.85f;
                phiBxp = IsUnstiffened(LoadDirections.dirY, 1) ? 0.85f : 0.9f;
                phiBxn = IsUnstiffened(LoadDirections.dirY, -1) ? 0.85f : 0.9f;
                phiByp = IsUnstiffened(LoadDirections.dirX, 1) ? 0.85f : 0.9f;
                phiByn = IsUnstiffened(LoadDirections.dirX, -1) ? 0.85f : 0.9f;

                // shear
                omegaW = 1.85f;
                phiW = 0.9f;
            }
            else if (CFS.IsSpecLSD(Spec))
            {
                // For LSD, the DSM flexural φ drops to 0.85 before 2016. The effective-width
                // flexural φ is 0.9 in every direction.
                omegaC = 1.8f;
                phiC = 0.8f;
                omegaB = 1.67f;
                phiBDsm = 0.9f;
                if (CFS.SpecYear(Spec) < 2016) phiBDsm = 0.85f;
                phiBxp = 0.9f;
                phiBxn = 0.9f;
                phiByp = 0.9f;
                phiByn = 0.9f;
                omegaW = 1.67f;
                phiW = 0.9f;
            }
            else
            {
                omegaC = 1.8f;
                phiC = 0.85f;
                omegaB = 1.67f;
                phiBDsm = 0.9f;
                phiBxp = 0.9f;
                phiBxn = 0.9f;
                phiByp = 0.9f;
                phiByn = 0.9f;

                // Before 2010, a direction that IsUnstiffened does not report as unstiffened gets
                // φ=0.95. The empty branches leave the unstiffened directions at 0.9.
                if (CFS.SpecYear(Spec) < 2010)
                {
                    if (IsUnstiffened(LoadDirections.dirY, 1)) { }
                    else
                        phiBxp = 0.95f;
                    if (IsUnstiffened(LoadDirections.dirY, -1)) { }
                    else
                        phiBxn = 0.95f;
                    if (IsUnstiffened(LoadDirections.dirX, 1)) { }
                    else
                        phiByp = 0.95f;
                    if (IsUnstiffened(LoadDirections.dirX, -1)) { }
                    else
                        phiByn = 0.95f;
                }

                omegaW = 1.67f;
                phiW = 0.9f;
            }

            // Compression uses Stress.Fyacn as its design stress.
            fyDesign = Stress.Fyacn;
            CFS.strTrace += "Axial Compression Strength\r\n";

            // DSM compression: py is the yield load at Fyacn, and pcrl is DSM.Pcrl times A times
            // the compression yield. DSM.Pcrl is therefore a ratio to the yield load at fyComp,
            // not a force.
            if (!(Material.N[2] > 0f) & DSM.UseDSM & DSM.Pcrl > 0f)
            {
                py = Prop.A * fyDesign;
                pcrl = DSM.Pcrl * Prop.A * fyComp;
                lambda = (float)Math.Sqrt(py / pcrl);

                // At λ≤0.776 the full yield load is used. Above it, Pn=(1−0.15r)·r·Py with
                // r=(Pcrl/Py)^0.4. Example: Py=100 and Pcrl=50 give r=0.758 and Pn=67.2.
                if (lambda <= 0.776)
                {
                    pn = py;
                    eqComp = eqDsmCompYield;
                }
                else
                {
                    pn = (float)((1 - 0.15 * Math.Pow(pcrl / py, 0.4)) * Math.Pow(pcrl / py, 0.4) * py);
                    eqComp = eqDsmCompLocal;
                }

                // The result is capped at the net-section load An·Fyacn, and the net label is then
                // reported.
                pnet = Prop.An * fyDesign;

                if (pn > pnet)
                {
                    pn = pnet;
                    eqComp = eqDsmCompNet;
                }

                // An effective area is back-calculated from Pn so that Strength.Ae and the trace
                // have a value in the DSM path too.
                PropEff.A = pn / fyDesign;
            }
            else
            {
                // The effective-width path resets PropEff and passes PropEff.A·Fyacn as the axial
                // load. The load is therefore formed from the area left by the reset. EffProp's
                // message is appended to the strength warnings.
                EffectiveProperties.ResetProp(this);
                EffectiveProperties.EffProp(this, PropEff.A * fyDesign, 0f, 0f, 0, Spec);
                Strength.Msg = Strength.Msg + PropEff.Msg;
                if (CFS.blnTraceEffProp) CFS.strTrace = CFS.strTrace + PropEff.Trace + "\r\n";
                pn = PropEff.A * fyDesign;
                eqComp = eqCompression;
                // If EffProp flags rational analysis, the compression factors switch to the
                // fallback values.
                if (PropEff.RationalAnalysis) { omegaC = omegaRa; phiC = phiRa; }
            }

            // Failing the axial qualification check overrides the factors for either path.
            if (!Strength.PQual) {omegaC = omegaRa; phiC = phiRa;}

            Strength.Pno = pn;
            Strength.Pao = pn / omegaC;
            Strength.QPno = phiC * pn;
            Strength.Ae = PropEff.A;
            CFS.strTrace = CFS.strTrace + "  Ae=" + Units.DisplayLen2(PropEff.A) + ", Fy=" + Units.DisplayStress(fyDesign) + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Pn=" + Units.DisplayForce(pn) + "\t" + eqComp + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Ωc=" + Strings.Format(omegaC) + ", φc=" + Strings.Format(phiC) + "\r\n\r\n";

            // Positive Bending Strength, adjacent to tension, Section F2
            fyDesign = Stress.Fyaxpn;
            // Each flexure case starts from omegaB and that direction's φ. The DSM path swaps in
            // phiBDsm, and fallback conditions later replace both factors.
            omega = omegaB;
            phi = phiBxp;
            CFS.strTrace += "Positive Flexural Strength about X-axis\r\n";

            if (!(Material.N[2] > 0f) & DSM.UseDSM & DSM.Mcrlxp > 0f)
            {
                phi = phiBDsm;
                my = Prop.Sx * fyDesign;
                // DSM.Mcrlxp is a ratio to the yield moment at the compression yield, while My
                // uses Stress.Fyaxpn. The same 0.776 threshold and 0.4 exponent curve as
                // compression apply.
                mcrl = DSM.Mcrlxp * Prop.Sx * fyComp;
                lambda = (float)Math.Sqrt(my / mcrl);

                if (lambda <= 0.776)
                {
                    mn = my;
                    eqFlex = eqDsmFlexYield;
                }
                else
                {
                    mn = (float)((1 - 0.15 * Math.Pow(mcrl / my, 0.4)) * Math.Pow(mcrl / my, 0.4) * my);
                    eqFlex = eqDsmFlexLocal;
                }

                // Capped at the net-section moment Sxn·Fy.
                mnet = Prop.Sxn * fyDesign;

                if (mn > mnet)
                {
                    mn = mnet;
                    eqFlex = eqDsmFlexNet;
                }

                // Effective modulus Sx is back-calculated from Mn, and Ix, Sxt and Sxb are scaled
                // by the same ratio Sxe/Sx. The trace and Strength record then report them.
                PropEff.Sx = mn / fyDesign;
                PropEff.Ix = Prop.Ix * PropEff.Sx / Prop.Sx;
                PropEff.Sxt = Prop.Sxt * PropEff.Sx / Prop.Sx;
                PropEff.Sxb = Prop.Sxb * PropEff.Sx / Prop.Sx;
                // The reserve check recomputes λ from the net yield moment at the compression
                // yield rather than reusing the λ above.
                lambda = (float)Math.Sqrt(Prop.Sxn * fyComp / mcrl);

                if (lambda < 0.776 & Reserve & CFS.SpecYear(Spec) >= 2012)
                {
                    CFS.strTrace += "  Inelastic Reserve\r\n";
                    CFS.strTrace = CFS.strTrace + "    My=" + Units.DisplayMoment(Prop.Sxn * fyComp) + ", Mp=" + Units.DisplayMoment(Prop.Zxn * fyComp) + "\r\n";
                    CFS.strTrace = CFS.strTrace + "    Mcrl=" + Units.DisplayMoment(mcrl) + ", λl=" + Units.DisplayNone(lambda) + ", Cyl=" + Units.DisplayNone((float)Math.Sqrt(0.776 / lambda)) + "\r\n";
                    // With λ below 0.776, Mn rises from the yield moment toward the plastic moment
                    // in proportion to 1−λ/0.776. Example: λ=0.388 gives Sxn+0.5·(Zxn−Sxn), times
                    // Fy.
                    mn = (float)((Prop.Sxn + (1d - lambda / 0.776) * (Prop.Zxn - Prop.Sxn)) * fyComp);
                    eqFlex = eqReserve;
                }
            }
            else
            {
                // The effective-width path iterates: the moment is computed from the current
                // effective moduli, and EffProp is called with that moment. It stops when EffProp
                // reports Iterate as false, when two moments agree within 0.1%, or at pass 10.
                EffectiveProperties.ResetProp(this);

                for (iter = 1; iter <= 10; ++iter)
                {
                    // In the ASCE case, compression yield at the top fiber and tension yield at
                    // the bottom fiber are compared. The smaller moment governs, and its stress
                    // becomes fyDesign for the trace.
                    if (Material.N[2] > 0f)
                    {
                        mTop = PropEff.Sxt * fyComp;
                        mBot = PropEff.Sxb * fyTens;

                        if (mTop < mBot)
                        {
                            mn = mTop;
                            fyDesign = fyComp;
                        }
                        else
                        {
                            mn = mBot;
                            fyDesign = fyTens;
                        }
                    }
                    else
                    {
                        mn = PropEff.Sx * fyDesign;
                    }

                    // The break tests come after Mn is computed and before EffProp runs. On the
                    // final pass Mn is therefore based on the properties EffProp produced on the
                    // previous pass, and EffProp is not called again.
                    if (iter > 1 && !PropEff.Iterate) break;
                    if (iter > 1 && Math.Abs(mn / prev - 1f) < 0.001f) break;
                    if (iter == 10) break;
                    // A positive second argument requests positive bending about X.
                    EffectiveProperties.EffProp(this, 0f, mn, 0f, 0, Spec);
                    prev = mn;
                }

                if (CFS.blnTraceEffProp) CFS.strTrace = CFS.strTrace + PropEff.Trace + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Center of gravity shift: y=" + Units.DisplayLen1(PropEff.Ycg - Prop.Ycgn) + "\r\n";
                eqFlex = eqFlexure;
                // Rational analysis reported by the last EffProp call sets the fallback factors
                // for this moment.
                if (PropEff.RationalAnalysis) { omega = omegaRa; phi = phiRa; }

                if (Reserve & !(Material.N[2] > 0f) & CFS.SpecYear(Spec) >= 2012)
                {
                    // determine reserve for just compression fibers longitudinally stiffened

                    EffectivePropertiesType savedProp = PropEff;
                    // The reserve probe reruns EffProp at the net top-fiber yield moment. PropEff
                    // is saved beforehand and assigned back afterward, so the values recorded
                    // below are meant to come from the iteration rather than the probe.
                    EffectiveProperties.ResetProp(this);
                    EffectiveProperties.EffProp(this, 0f, Prop.Sxtn * fyComp, 0f, 0, Spec);

                    // LambdaMax from the probe is the slenderness used for reserve. A buckling
                    // moment is back-derived as My/λ² only for the trace, and Mn uses the same
                    // interpolation as the DSM reserve.
                    if (PropEff.LambdaMax < 0.776)
                    {
                        lambda = PropEff.LambdaMax;
                        mcrl = (float)(Prop.Sxn * fyComp / Math.Pow(lambda, 2d));
                        CFS.strTrace += "  Inelastic Reserve\r\n";
                        CFS.strTrace = CFS.strTrace + "    My=" + Units.DisplayMoment(Prop.Sxn * fyComp) + ", Mp=" + Units.DisplayMoment(Prop.Zxn * fyComp) + "\r\n";
                        CFS.strTrace = CFS.strTrace + "    Mcrl=" + Units.DisplayMoment(mcrl) + ", λl=" + Units.DisplayNone(lambda) + ", Cyl=" + Units.DisplayNone((float)Math.Sqrt(0.776 / lambda)) + "\r\n";
                        mn = (float)((Prop.Sxn + (1d - lambda / 0.776) * (Prop.Zxn - Prop.Sxn)) * fyComp);
                        eqFlex = eqReserve;
                    }

                    PropEff = savedProp;
                }
            }

            // Failing the positive-X qualification replaces any factors chosen above, including
            // phiBDsm or rational-analysis values.
            if (!Strength.MxpQual) { omega = omegaRa; phi = phiRa; }
            Strength.Mnxop = mn;
            Strength.Maxop = mn / omega;
            Strength.QMnxop = phi * mn;
            Strength.Ixep = PropEff.Ix;
            Strength.Sxtep = PropEff.Sxt;
            Strength.Sxbep = PropEff.Sxb;
            CFS.strTrace = CFS.strTrace + "  Sxe=" + Units.DisplayLen3(PropEff.Sx) + ", Fy=" + Units.DisplayStress(fyDesign) + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Mn=" + Units.DisplayMoment(mn) + "\t" + eqFlex + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Ωb=" + Strings.Format(omega) + ", φb=" + Strings.Format(phi) + "\r\n\r\n";

            // The tension-side moment uses the bottom net modulus at full yield with omegaB and
            // phiBxp. No qualification or rational-analysis fallback applies to it.
            mn = Prop.Sxbn * Stress.Fyaxpn;
            Strength.Maxtop = mn / omegaB;
            Strength.QMnxtop = phiBxp * mn;

            // Negative Bending Strength, adjacent to tension, Section F2
            fyDesign = Stress.Fyaxnn;
            omega = omegaB;
            phi = phiBxn;
            CFS.strTrace += "Negative Flexural Strength about X-axis\r\n";

            // Negative X bending repeats the positive case with Fyaxnn, DSM.Mcrlxn and MxnQual.
            if (!(Material.N[2] > 0f) & DSM.UseDSM & DSM.Mcrlxn > 0f)
            {
                phi = phiBDsm;
                my = Prop.Sx * fyDesign;
                mcrl = DSM.Mcrlxn * Prop.Sx * fyComp;
                lambda = (float)Math.Sqrt(my / mcrl);

                if (lambda <= 0.776)
                {
                    mn = my;
                    eqFlex = eqDsmFlexYield;
                }
                else
                {
                    mn = (float)((1 - 0.15 * Math.Pow(mcrl / my, 0.4)) * Math.Pow(mcrl / my, 0.4) * my);
                    eqFlex = eqDsmFlexLocal;
                }

                mnet = Prop.Sxn * fyDesign;

                if (mn > mnet)
                {
                    mn = mnet;
                    eqFlex = eqDsmFlexNet;
                }

                PropEff.Sx = mn / fyDesign;
                PropEff.Ix = Prop.Ix * PropEff.Sx / Prop.Sx;
                PropEff.Sxt = Prop.Sxt * PropEff.Sx / Prop.Sx;
                PropEff.Sxb = Prop.Sxb * PropEff.Sx / Prop.Sx;
                lambda = (float)Math.Sqrt(Prop.Sxn * fyComp / mcrl);

                if (lambda < 0.776 & Reserve & CFS.SpecYear(Spec) >= 2012)
                {
                    CFS.strTrace += "  Inelastic Reserve\r\n";
                    CFS.strTrace = CFS.strTrace + "    My=" + Units.DisplayMoment(Prop.Sxn * fyComp) + ", Mp=" + Units.DisplayMoment(Prop.Zxn * fyComp) + "\r\n";
                    CFS.strTrace = CFS.strTrace + "    Mcrl=" + Units.DisplayMoment(mcrl) + ", λl=" + Units.DisplayNone(lambda) + ", Cyl=" + Units.DisplayNone((float)Math.Sqrt(0.776 / lambda)) + "\r\n";
                    mn = (float)((Prop.Sxn + (1d - lambda / 0.776) * (Prop.Zxn - Prop.Sxn)) * fyComp);
                    eqFlex = eqReserve;
                }
            }
            else
            {
                EffectiveProperties.ResetProp(this);

                for (iter = 1; iter <= 10; ++iter)
                {
                    if (Material.N[2] > 0f)
                    {
                        // For negative bending the top fiber is in tension and the bottom in
                        // compression, so the stresses paired with Sxt and Sxb are swapped
                        // compared with the positive case.
                        mTop = PropEff.Sxt * fyTens;
                        mBot = PropEff.Sxb * fyComp;

                        if (mTop < mBot)
                        {
                            mn = mTop;
                            fyDesign = fyTens;
                        }
                        else
                        {
                            mn = mBot;
                            fyDesign = fyComp;
                        }
                    }
                    else
                    {
                        mn = PropEff.Sx * fyDesign;
                    }

                    if (iter > 1 && !PropEff.Iterate) break;
                    if (iter > 1 && Math.Abs(mn / prev - 1f) < 0.001f) break;
                    if (iter == 10) break;
                    // The moment is passed negated to EffProp to request negative bending.
                    EffectiveProperties.EffProp(this, 0f, -mn, 0f, 0, Spec);
                    prev = mn;
                }

                if (CFS.blnTraceEffProp) CFS.strTrace = CFS.strTrace + PropEff.Trace + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Center of gravity shift: y=" + Units.DisplayLen1(PropEff.Ycg - Prop.Ycgn) + "\r\n";
                eqFlex = eqFlexure;
                if (PropEff.RationalAnalysis) { omega = omegaRa; phi = phiRa; }

                if (Reserve & !(Material.N[2] > 0f) & CFS.SpecYear(Spec) >= 2012)
                {
                    // determine reserve for just compression fibers longitudinally stiffened

                    EffectivePropertiesType savedProp = PropEff;
                    EffectiveProperties.ResetProp(this);
                    // The negative reserve probe loads the section at the bottom-fiber net yield
                    // moment, negated.
                    EffectiveProperties.EffProp(this, 0f, -Prop.Sxbn * fyComp, 0f, 0, Spec);

                    if (PropEff.LambdaMax < 0.776)
                    {
                        lambda = PropEff.LambdaMax;
                        mcrl = (float)(Prop.Sxn * fyComp / Math.Pow(lambda, 2d));
                        CFS.strTrace += "  Inelastic Reserve\r\n";
                        CFS.strTrace = CFS.strTrace + "    My=" + Units.DisplayMoment(Prop.Sxn * fyComp) + ", Mp=" + Units.DisplayMoment(Prop.Zxn * fyComp) + "\r\n";
                        CFS.strTrace = CFS.strTrace + "    Mcrl=" + Units.DisplayMoment(mcrl) + ", λl=" + Units.DisplayNone(lambda) + ", Cyl=" + Units.DisplayNone((float)Math.Sqrt(0.776 / lambda)) + "\r\n";
                        mn = (float)((Prop.Sxn + (1d - lambda / 0.776) * (Prop.Zxn - Prop.Sxn)) * fyComp);
                        eqFlex = eqReserve;
                    }

                    PropEff = savedProp;
                }
            }

            // Failing the negative-X qualification replaces the factors for this moment only.
            if (!Strength.MxnQual) { omega = omegaRa; phi = phiRa; }
            Strength.Mnxon = mn;
            Strength.Maxon = mn / omega;
            Strength.QMnxon = phi * mn;
            Strength.Ixen = PropEff.Ix;
            Strength.Sxten = PropEff.Sxt;
            Strength.Sxben = PropEff.Sxb;
            CFS.strTrace = CFS.strTrace + "  Sxe=" + Units.DisplayLen3(PropEff.Sx) + ", Fy=" + Units.DisplayStress(fyDesign) + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Mn=" + Units.DisplayMoment(mn) + "\t" + eqFlex + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Ωb=" + Strings.Format(omega) + ", φb=" + Strings.Format(phi) + "\r\n\r\n";

            // The negative tension-side moment uses the top net modulus.
            mn = Prop.Sxtn * Stress.Fyaxnn;
            Strength.Maxton = mn / omegaB;
            Strength.QMnxton = phiBxn * mn;

            // Positive Bending Strength, adjacent to tension, Section F2
            fyDesign = Stress.Fyaypn;
            omega = omegaB;
            phi = phiByp;
            CFS.strTrace += "Positive Flexural Strength about Y-axis\r\n";

            // Y-axis bending repeats the X-axis logic with Sy, Syr and Syl, Fyaypn, DSM.Mcrlyp and
            // the third argument of EffProp.
            if (!(Material.N[2] > 0f) & DSM.UseDSM & DSM.Mcrlyp > 0f)
            {
                phi = phiBDsm;
                my = Prop.Sy * fyDesign;
                mcrl = DSM.Mcrlyp * Prop.Sy * fyComp;
                lambda = (float)Math.Sqrt(my / mcrl);

                if (lambda <= 0.776)
                {
                    mn = my;
                    eqFlex = eqDsmFlexYield;
                }
                else
                {
                    mn = (float)((1 - 0.15 * Math.Pow(mcrl / my, 0.4)) * Math.Pow(mcrl / my, 0.4) * my);
                    eqFlex = eqDsmFlexLocal;
                }

                mnet = Prop.Syn * fyDesign;

                if (mn > mnet)
                {
                    mn = mnet;
                    eqFlex = eqDsmFlexNet;
                }

                // The effective Y properties are scaled by Sye/Sy, mirroring the X-axis
                // back-calculation.
                PropEff.Sy = mn / fyDesign;
                PropEff.Iy = Prop.Iy * PropEff.Sy / Prop.Sy;
                PropEff.Syr = Prop.Syr * PropEff.Sy / Prop.Sy;
                PropEff.Syl = Prop.Syl * PropEff.Sy / Prop.Sy;
                lambda = (float)Math.Sqrt(Prop.Syn * fyComp / mcrl);

                if (lambda < 0.776 & Reserve & CFS.SpecYear(Spec) >= 2012)
                {
                    CFS.strTrace += "  Inelastic Reserve\r\n";
                    CFS.strTrace = CFS.strTrace + "    My=" + Units.DisplayMoment(Prop.Syn * fyComp) + ", Mp=" + Units.DisplayMoment(Prop.Zyn * fyComp) + "\r\n";
                    CFS.strTrace = CFS.strTrace + "    Mcrl=" + Units.DisplayMoment(mcrl) + ", λl=" + Units.DisplayNone(lambda) + ", Cyl=" + Units.DisplayNone((float)Math.Sqrt(0.776 / lambda)) + "\r\n";
                    mn = (float)((Prop.Syn + (1d - lambda / 0.776) * (Prop.Zyn - Prop.Syn)) * fyComp);
                    eqFlex = eqReserve;
                }
            }
            else
            {
                EffectiveProperties.ResetProp(this);

                for (iter = 1; iter <= 10; ++iter)
                {
                    if (Material.N[2] > 0f)
                    {
                        // For positive Y bending, the right fiber pairs with compression yield and
                        // the left with tension yield.
                        mTop = PropEff.Syr * fyComp;
                        mBot = PropEff.Syl * fyTens;

                        if (mTop < mBot)
                        {
                            mn = mTop;
                            fyDesign = fyComp;
                        }
                        else
                        {
                            mn = mBot;
                            fyDesign = fyTens;
                        }
                    }
                    else
                    {
                        mn = PropEff.Sy * fyDesign;
                    }

                    if (iter > 1 && !PropEff.Iterate) break;
                    if (iter > 1 && Math.Abs(mn / prev - 1f) < 0.001f) break;
                    if (iter == 10) break;
                    EffectiveProperties.EffProp(this, 0f, 0f, mn, 0, Spec);
                    prev = mn;
                }

                if (CFS.blnTraceEffProp) CFS.strTrace = CFS.strTrace + PropEff.Trace + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Center of gravity shift: x=" + Units.DisplayLen1(PropEff.Xcg - Prop.Xcgn) + "\r\n";
                eqFlex = eqFlexure;
                if (PropEff.RationalAnalysis) { omega = omegaRa; phi = phiRa; }

                if (Reserve & !(Material.N[2] > 0f) & CFS.SpecYear(Spec) >= 2012)
                {
                    // determine reserve for just compression fibers longitudinally stiffened

                    EffectivePropertiesType savedProp = PropEff;
                    EffectiveProperties.ResetProp(this);
                    // The positive-Y reserve probe loads the section at the right-fiber net yield
                    // moment.
                    EffectiveProperties.EffProp(this, 0f, 0f, Prop.Syrn * fyComp, 0, Spec);

                    if (PropEff.LambdaMax < 0.776)
                    {
                        lambda = PropEff.LambdaMax;
                        mcrl = (float)(Prop.Syn * fyComp / Math.Pow(lambda, 2d));
                        CFS.strTrace += "  Inelastic Reserve\r\n";
                        CFS.strTrace = CFS.strTrace + "    My=" + Units.DisplayMoment(Prop.Syn * fyComp) + ", Mp=" + Units.DisplayMoment(Prop.Zyn * fyComp) + "\r\n";
                        CFS.strTrace = CFS.strTrace + "    Mcrl=" + Units.DisplayMoment(mcrl) + ", λl=" + Units.DisplayNone(lambda) + ", Cyl=" + Units.DisplayNone((float)Math.Sqrt(0.776 / lambda)) + "\r\n";
                        mn = (float)((Prop.Syn + (1d - lambda / 0.776) * (Prop.Zyn - Prop.Syn)) * fyComp);
                        eqFlex = eqReserve;
                    }

                    PropEff = savedProp;
                }
            }

            // Failing the positive-Y qualification replaces the factors for this moment.
            if (!Strength.MypQual) { omega = omegaRa; phi = phiRa; }
            Strength.Mnyop = mn;
            Strength.Mayop = mn / omega;
            Strength.QMnyop = phi * mn;
            Strength.Iyep = PropEff.Iy;
            Strength.Sylep = PropEff.Syl;
            Strength.Syrep = PropEff.Syr;
            CFS.strTrace = CFS.strTrace + "  Sye=" + Units.DisplayLen3(PropEff.Sy) + ", Fy=" + Units.DisplayStress(fyDesign) + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Mn=" + Units.DisplayMoment(mn) + "\t" + eqFlex + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Ωb=" + Strings.Format(omega) + ", φb=" + Strings.Format(phi) + "\r\n\r\n";

            // The positive-Y tension-side moment uses the left net modulus.
            mn = Prop.Syln * Stress.Fyaypn;
            Strength.Maytop = mn / omegaB;
            Strength.QMnytop = phiByp * mn;

            // Negative Bending Strength, adjacent to tension, Section F2
            fyDesign = Stress.Fyaynn;
            omega = omegaB;
            phi = phiByn;
            CFS.strTrace += "Negative Flexural Strength about Y-axis\r\n";

            // Negative Y bending uses Fyaynn, DSM.Mcrlyn and MynQual, with the fiber pairing
            // reversed.
            if (!(Material.N[2] > 0f) & DSM.UseDSM & DSM.Mcrlyn > 0f)
            {
                phi = phiBDsm;
                my = Prop.Sy * fyDesign;
                mcrl = DSM.Mcrlyn * Prop.Sy * fyComp;
                lambda = (float)Math.Sqrt(my / mcrl);

                if (lambda <= 0.776)
                {
                    mn = my;
                    eqFlex = eqDsmFlexYield;
                }
                else
                {
                    mn = (float)((1 - 0.15 * Math.Pow(mcrl / my, 0.4)) * Math.Pow(mcrl / my, 0.4) * my);
                    eqFlex = eqDsmFlexLocal;
                }

                mnet = Prop.Syn * fyDesign;

                if (mn > mnet)
                {
                    mn = mnet;
                    eqFlex = eqDsmFlexNet;
                }

                PropEff.Sy = mn / fyDesign;
                PropEff.Iy = Prop.Iy * PropEff.Sy / Prop.Sy;
                PropEff.Syr = Prop.Syr * PropEff.Sy / Prop.Sy;
                PropEff.Syl = Prop.Syl * PropEff.Sy / Prop.Sy;
                lambda = (float)Math.Sqrt(Prop.Syn * fyComp / mcrl);

                if (lambda < 0.776 & Reserve & CFS.SpecYear(Spec) >= 2012)
                {
                    CFS.strTrace += "  Inelastic Reserve\r\n";
                    CFS.strTrace = CFS.strTrace + "    My=" + Units.DisplayMoment(Prop.Syn * fyComp) + ", Mp=" + Units.DisplayMoment(Prop.Zyn * fyComp) + "\r\n";
                    CFS.strTrace = CFS.strTrace + "    Mcrl=" + Units.DisplayMoment(mcrl) + ", λl=" + Units.DisplayNone(lambda) + ", Cyl=" + Units.DisplayNone((float)Math.Sqrt(0.776 / lambda)) + "\r\n";
                    mn = (float)((Prop.Syn + (1d - lambda / 0.776) * (Prop.Zyn - Prop.Syn)) * fyComp);
                    eqFlex = eqReserve;
                }
            }
            else
            {
                EffectiveProperties.ResetProp(this);

                for (iter = 1; iter <= 10; ++iter)
                {
                    if (Material.N[2] > 0f)
                    {
                        // For negative Y bending the right fiber is in tension and the left in
                        // compression.
                        mTop = PropEff.Syr * fyTens;
                        mBot = PropEff.Syl * fyComp;

                        if (mTop < mBot)
                        {
                            mn = mTop;
                            fyDesign = fyTens;
                        }
                        else
                        {
                            mn = mBot;
                            fyDesign = fyComp;
                        }
                    }
                    else
                    {
                        mn = PropEff.Sy * fyDesign;
                    }

                    if (iter > 1 && !PropEff.Iterate) break;
                    if (iter > 1 && Math.Abs(mn / prev - 1f) < 0.001f) break;
                    if (iter == 10) break;
                    // The Y moment is passed negated in the third argument to request negative
                    // bending.
                    EffectiveProperties.EffProp(this, 0f, 0f, -mn, 0, Spec);
                    prev = mn;
                }

                if (CFS.blnTraceEffProp) CFS.strTrace = CFS.strTrace + PropEff.Trace + "\r\n";
                CFS.strTrace = CFS.strTrace + "  Center of gravity shift: x=" + Units.DisplayLen1(PropEff.Xcg - Prop.Xcgn) + "\r\n";
                eqFlex = eqFlexure;
                if (PropEff.RationalAnalysis) { omega = omegaRa; phi = phiRa; }

                if (Reserve & !(Material.N[2] > 0f) & CFS.SpecYear(Spec) >= 2012)
                {
                    // determine reserve for just compression fibers longitudinally stiffened

                    EffectivePropertiesType savedProp = PropEff;
                    EffectiveProperties.ResetProp(this);
                    // The negative-Y reserve probe loads the section at the left-fiber net yield
                    // moment, negated.
                    EffectiveProperties.EffProp(this, 0f, 0f, -Prop.Syln * fyComp, 0, Spec);

                    if (PropEff.LambdaMax < 0.776)
                    {
                        lambda = PropEff.LambdaMax;
                        mcrl = (float)(Prop.Syn * fyComp / Math.Pow(lambda, 2d));
                        CFS.strTrace += "  Inelastic Reserve\r\n";
                        CFS.strTrace = CFS.strTrace + "    My=" + Units.DisplayMoment(Prop.Syn * fyComp) + ", Mp=" + Units.DisplayMoment(Prop.Zyn * fyComp) + "\r\n";
                        CFS.strTrace = CFS.strTrace + "    Mcrl=" + Units.DisplayMoment(mcrl) + ", λl=" + Units.DisplayNone(lambda) + ", Cyl=" + Units.DisplayNone((float)Math.Sqrt(0.776 / lambda)) + "\r\n";
                        mn = (float)((Prop.Syn + (1d - lambda / 0.776) * (Prop.Zyn - Prop.Syn)) * fyComp);
                        eqFlex = eqReserve;
                    }

                    PropEff = savedProp;
                }
            }

            // Failing the negative-Y qualification replaces the factors for this moment.
            if (!Strength.MynQual) { omega = omegaRa; phi = phiRa; }
            Strength.Mnyon = mn;
            Strength.Mayon = mn / omega;
            Strength.QMnyon = phi * mn;
            Strength.Iyen = PropEff.Iy;
            Strength.Sylen = PropEff.Syl;
            Strength.Syren = PropEff.Syr;
            CFS.strTrace = CFS.strTrace + "  Sye=" + Units.DisplayLen3(PropEff.Sy) + ", Fy=" + Units.DisplayStress(fyDesign) + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Mn=" + Units.DisplayMoment(mn) + "\t" + eqFlex + "\r\n";
            CFS.strTrace = CFS.strTrace + "  Ωb=" + Strings.Format(omega) + ", φb=" + Strings.Format(phi) + "\r\n\r\n";

            // The negative-Y tension-side moment uses the right net modulus.
            mn = Prop.Syrn * Stress.Fyaynn;
            Strength.Mayton = mn / omegaB;
            Strength.QMnyton = phiByn * mn;

            // Bimoment takes its own Ω and φ and falls back when the general qualification fails.
            omega = omegaW;
            phi = phiW;

            if (!Strength.Qual)
            {
                omega = omegaRa;
                phi = phiRa;
            }

            float wnMax, bimoment, bimomentSum = 0f;
            int lastPart, partNo;

            // Bimoment strength is computed only when CwOverride is zero; otherwise the sum stays
            // 0 and every bimoment result is zero.
            if (CwOverride == 0f)
            {
                for (lastPart = nPart, partNo = 1; partNo <= lastPart; ++partNo)
                {
                    wnMax = 0f;

                    // For each part, the largest |Wn| over its TPn entries (from index 1 to
                    // UBound) is the extreme fiber value. Parts whose largest |Wn| is 0 are
                    // skipped, so no division by zero occurs.
                    for (iter = 1; iter <= Information.UBound(Part[partNo].TPn); ++iter)
                    {
                        if (Math.Abs(Part[partNo].TPn[iter].Wn) > wnMax) wnMax = Math.Abs(Part[partNo].TPn[iter].Wn);
                    }

                    if (wnMax > 0f)
                    {
                        // Each part contributes Fy·Cw/Wn. Example: Cw=10, Wn=2 and Fy=50 give 250.
                        // The parts' contributions are summed into one section bimoment.
                        bimoment = fyComp * Part[partNo].Cwn / wnMax;
                        bimomentSum += bimoment;
                        CFS.strTrace = CFS.strTrace + "Bimoment Strength, " + Part[partNo].Name + "\r\n";
                        CFS.strTrace = CFS.strTrace + "  Cw=" + Units.DisplayLen6(Part[partNo].Cwn) + ", Wn=" + Units.DisplayLen2(wnMax) + ", Fy=" + Units.DisplayStress(fyComp) + "\r\n";
                        CFS.strTrace = CFS.strTrace + "  Bn=Fy·Cw/Wn=" + Units.DisplayBimoment(bimoment) + "\r\n";
                    }
                }

                // The factor line is written only if some part contributed.
                if (bimomentSum > 0f)
                {
                    CFS.strTrace = CFS.strTrace + "  Ωb=" + Strings.Format(omega) + ", φb=" + Strings.Format(phi) + "\r\n\r\n";
                }
            }

            // Nominal, allowable and factored bimoment all derive from the same sum, including
            // when it is zero.
            Strength.Bn = bimomentSum;
            Strength.Ba = bimomentSum / omega;
            Strength.QBn = phi * bimomentSum;
        }
    }
}
