/*
 * Checks a cross-section against a specification's applicability limits (yield stress, inside bend
 * radius, width-to-thickness and edge-stiffener proportions) and returns one pass/fail flag. The
 * sign of a combined axial and biaxial bending stress at each element end decides which limit
 * applies to that element. Which limits apply depends on CFS.SpecYear, the DSM flag and whether
 * Material.N[2] is positive. Each failure found is appended once to Strength.Msg.
 */
namespace LORVIVIO.CFS
{
    #region

    using System;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;

    #endregion

    /// <summary>
    ///
    /// Section class
    /// 
    /// </summary>
    internal partial class Section
    {
        #region Methods

        /// <summary>
        /// Returns true if section meets the specification's applicability limits.
        /// </summary>
        /// <param name="Spec">AISI S100 specification</param>
        /// <param name="blnDSM">Whether doing a DSM analysis</param>
        /// <param name="P">Axial force (compression +)</param>
        /// <param name="Mx">Moment about X-axis</param>
        /// <param name="My">Moment about Y-axis</param>
        /// <returns>True if section meets limits</returns>
        public bool CheckLimits(short Spec, bool blnDSM, float P, float Mx, float My)
        {
            float hw = 0f;
            bool returnValue;
            var blnCheckLimits = true;

            // DSM analysis must be prequalified
            if (blnDSM)
            {
                // For DSM the result starts as the prequalification flag, so a non-prequalified
                // section fails whatever follows. Before 2016 that flag is the whole answer.
                blnCheckLimits = this.DSM.PreQualified;

                // Only S100-16 onwards checks further limits for DSM
                if (CFS.SpecYear(Spec) < 2016 | !blnCheckLimits)
                {
                    returnValue = blnCheckLimits;
                    return returnValue;
                }
            }

            // A positive N[2] turns off the R/t, d0/b0 and yield limits (they become MaxValue) and
            // selects the hardened values of the width limits below.
            bool blnHardenedStress = this.Material.N[2] > 0f;

            // The R/t limit is 20 for DSM and 10 otherwise, from 2012 on. MaxValue disables the
            // check because no real ratio exceeds it.
            float rtLim = Conversions.ToSingle(Interaction.IIf(blnHardenedStress | CFS.SpecYear(Spec) < 2012, float.MaxValue, Interaction.IIf(blnDSM, 20, 10)));

            // Both branches give 0.7, so the d0/b0 limit does not depend on the method. It applies
            // from 2016 on.
            float wLim = Conversions.ToSingle(Interaction.IIf(blnHardenedStress | CFS.SpecYear(Spec) < 2016, float.MaxValue, Interaction.IIf(blnDSM, 0.7, 0.7)));
            // The yield ceiling is 95 for DSM and 80 otherwise. It is compared with Fy[2] and
            // formatted through Units.DisplayStress for the message.
            float wLima = Conversions.ToSingle(Interaction.IIf(blnHardenedStress | CFS.SpecYear(Spec) < 2016, float.MaxValue, Interaction.IIf(blnDSM, 95.0, 80.0)));
            float x, y, c, d, r;
            float w;

            float xLim;
            float h;
         
            string msg;
            string ratio;
            float w1;
            float w2;
            float n0;
            float n1;

            if (this.Material.Fy[2] > wLima)
            {
                // Yield stress limit
                blnCheckLimits = false;
                msg = "Yield stress exceeds " + Units.DisplayStress(wLima, 0, true, "", 0, 0) + ".";
                // The message is appended only if the same text is not already in Strength.Msg, so
                // repeated calls do not stack duplicates. Every message below uses the same
                // pattern.
                if (Strings.InStr(this.Strength.Msg, msg, CompareMethod.Binary) == 0)
                {
                    this.Strength.Msg += msg + "\r\n";
                }
            }

            // Width/thickness limits don't apply without compression or bending
            if (P <= 0f & Mx == 0f & My == 0f)
            {
                // With no compression and no moments, only the yield and DSM results count.
                returnValue = blnCheckLimits;
            }
            else
            {
                // Check simplified plate maximum width-to-thickness

                // Check each part
                var loopTo = this.nPart;
                for (var iPart = 1; iPart <= loopTo; iPart++)
                {
                    var part = this.Part[iPart];
                    var t = this.Part[iPart].Thickness;
                    // c and d shift element coordinates by the part's position, less the part and
                    // section centroids, to give the x and y used in the bending terms.
                    c = part.XPosition - part.Xcg - this.Prop.Xcg;
                    d = part.YPosition - part.Ycg - this.Prop.Ycg;

                    // Start with the relative stress at the end of the last element
                    x = c + part.Element[part.nElem].X1;
                    y = d + part.Element[part.nElem].Y1;
                    // n is P/A + Mx·y/Ix + My·x/Iy, with compression positive; only its sign is
                    // used. Seeding n1 with the last element's end gives a closed part's first
                    // element the stress at the corner it shares with the last element. Example:
                    // P=10, A=2, no moments gives n=5 everywhere, so every element counts as fully
                    // compressed.
                    n1 = P / this.Prop.A + Mx * y / this.Prop.Ix + My * x / this.Prop.Iy;

                    // Check each element in this part
                    var loopTo1 = part.nElem;
                    for (var iElem = 1; iElem <= loopTo1; iElem++)
                    {
                        w = part.Element[iElem].Wid / t;
                        r = part.Element[iElem].Rad / t;

                        // Get the relative stress at the start of the element
                        x = c + part.Element[iElem].X0;
                        y = d + part.Element[iElem].Y0;
                        // n0, paired with n1 (still the previous element's end), shows whether the
                        // bend before this element is compressed on both sides. The R/t test must
                        // run before n1 is overwritten. An open part's first element has no
                        // preceding bend and is skipped.
                        n0 = P / this.Prop.A + Mx * y / this.Prop.Ix + My * x / this.Prop.Iy;

                        // Inside radius/thickness check
                        if (iElem > 1 | part.Closed)
                            if (n1 > 0f & n0 > 0f)
                                if (r > rtLim)
                                {
                                    blnCheckLimits = false;
                                    msg = "R/t exceeds " + Conversions.ToString(rtLim) + ".";
                                    if (Strings.InStr(this.Strength.Msg, msg, CompareMethod.Binary) == 0)
                                    {
                                        this.Strength.Msg += msg + "\r\n";
                                    }
                                }

                        // Get the relative stress at other side
                        x = c + part.Element[iElem].X1;
                        y = d + part.Element[iElem].Y1;
                        // n1 now holds this element's end stress and carries into the next
                        // element's bend check. Keeping xLim at MaxValue means no width check
                        // unless a case below sets a limit, as for elements in tension at both
                        // ends.
                        n1 = P / this.Prop.A + Mx * y / this.Prop.Ix + My * x / this.Prop.Iy;
                        xLim = float.MaxValue;
                        ratio = "w/t";
                        // Without DSM, an element with a preset K > 0 fails if either end is
                        // compressed. xLim stays at MaxValue for it, so the width check adds
                        // nothing.
                        if (!blnDSM & part.Element[iElem].K > 0f)
                        {
                            // Predetermined k for stiffened and partially-stiffened elements
                            if (n0 > 0f | n1 > 0f)
                            {
                                blnCheckLimits = false;
                            }
                        }
                        else
                        {
                            // The fully compressed first or last element of an open part is a free
                            // edge, limited by d/t to 50 (hardened) or 60. An end element under a
                            // stress gradient falls through to the h/t case instead.
                            if (n0 > 0f & n1 > 0f & !part.Closed & (iElem == 1 | iElem == part.nElem))
                            {
                                // Unstiffened edge elements
                                xLim = Conversions.ToSingle(Interaction.IIf(blnHardenedStress, 50, Interaction.IIf(blnDSM, 60, 60)));
                                ratio = "d/t";
                            }
                            else if (n0 > 0f & n1 > 0f & !part.Closed & (iElem == 2 | iElem == part.nElem - 1) & part.nElem >= 4)
                            {
                                // Edge-stiffened elements
                                xLim = Conversions.ToSingle(Interaction.IIf(blnHardenedStress, 50, Interaction.IIf(blnDSM, 160, 90)));
                                // A fully compressed second or second-to-last element of an open
                                // part with at least four elements is a flange carrying an edge
                                // stiffener. Its b/t limit is 50 hardened, 160 for DSM and 90
                                // otherwise.
                                ratio = "b/t";
                                if (w > 20.0f)
                                {
                                    // Only check d0/b0 for edge stiffener-flange junction w/t > 20.
                                    // Add mid lines of flange junction and stiffener
                                    w1 = (float)((part.Element[iElem].Rad + t) * Math.Tan(Math.Abs(part.Element[iElem].Arc) / 2));
                                    // (Rad + t)·tan(|Arc|/2) is the length a bend adds to each
                                    // adjoining flat to reach the mid line intersection. w1 is for
                                    // the flange's start bend and w2 for its end bend. Example:
                                    // Rad=0.1, t=0.05, Arc=π/2 gives 0.15.
                                    w2 = (float)((part.Element[iElem + 1].Rad + t) * Math.Tan(Math.Abs(part.Element[iElem + 1].Arc) / 2));
                                    h = part.Element[iElem].Wid + w1 + w2;

                                    // Add mid lines of stiffener and adjoining junction
                                    if (iElem == 2)
                                    {
                                        // For element 2 the lip is element 1 at the start bend, so
                                        // w1 is added. For the second-to-last element the lip is
                                        // the last element at the end bend, so w2 is added. Since
                                        // this branch only sees iElem ≥ 2, hw is always set here.
                                        hw = part.Element[iElem - 1].Wid + w1;
                                    }
                                    if (iElem > 2)
                                    {
                                        hw = part.Element[iElem + 1].Wid + w2;
                                    }
                                    // Example: a flange flat of 2.0 with w1 = w2 = 0.15 gives h =
                                    // 2.3. A lip flat of 0.5 gives hw = 0.65, a ratio of 0.28,
                                    // within 0.7.
                                    if (hw / h > wLim)
                                    {
                                        // Display d0/b0 exceedence message
                                        blnCheckLimits = false;
                                        msg = part.Name + " element " + Conversions.ToString(iElem) + " d₀/b₀ exceeds " + Conversions.ToString(wLim) + ".";
                                        if (Strings.InStr(this.Strength.Msg, msg, CompareMethod.Binary) == 0)
                                        {
                                            this.Strength.Msg += msg + "\r\n";
                                        }
                                    }
                                }
                            }
                            else if (n0 > 0f & n1 > 0f)
                            {
                                // Stiffened elements in compression
                                xLim = Conversions.ToSingle(Interaction.IIf(blnHardenedStress, 400, Interaction.IIf(blnDSM, 500, 500)));
                            }
                            else if (n0 * n1 < 0f)
                            {
                                // Elements under stress gradient
                                xLim = Conversions.ToSingle(Interaction.IIf(blnHardenedStress, 200, Interaction.IIf(blnDSM, 300, 200)));
                                // Opposite signs at the two ends mean a stress gradient, checked
                                // as h/t: 300 for DSM and 200 otherwise. Other fully compressed
                                // elements use 400 (hardened) or 500 and keep the w/t label.
                                ratio = "h/t";
                            }
                        }

                        // Maximum width/thickness check
                        if (w > xLim)
                        {
                            blnCheckLimits = false;
                            // Example message: "Web element 3 h/t exceeds 200.", with elements
                            // numbered from 1.
                            msg = part.Name + " element " + Conversions.ToString(iElem) + " " + ratio + " exceeds " + Conversions.ToString(xLim) + ".";
                            if (Strings.InStr(this.Strength.Msg, msg, CompareMethod.Binary) == 0)
                            {
                                this.Strength.Msg += msg + "\r\n";
                            }
                        }
                    }

                    // This clears only the local alias; the Part array is unchanged.
                    part = null;
                }
                // The result is false if any single check failed. Every check still runs, so all
                // messages are collected in one pass.
                returnValue = blnCheckLimits;
            }
            return returnValue;
        }

        #endregion
    }
}
