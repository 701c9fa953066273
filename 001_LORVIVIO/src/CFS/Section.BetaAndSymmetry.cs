/*
 * Computes capacity reduction factors for a cold formed steel section under axial force with
 * biaxial bending, plus symmetry and shape checks. BetaY uses elastic extreme-fibre stresses in
 * the principal axes. BetaP reads a plastic interaction surface, which PlasticSurface must first
 * build into the Plastic array. Both normalise P by Material.Fy[2] times area and the moments by
 * Material.Fy[2] times principal section moduli. PlasticSurface sweeps a copy obtained from
 * Clone() through rotations, and Rotate remaps the stored DSM critical values for quarter-turn
 * rotations. The remaining predicates test stored properties or delegate to the section's single
 * part.
 */
namespace LORVIVIO.CFS
{
    /// <summary>
    /// Section Class
    /// Encapsulates a cold formed steel section
    /// </summary>
    internal partial class Section
    {
        /// <summary>
        ///  Moment strength decrease factor based on axial force per unit length
        /// Section 3.3.2.3 (c)
        /// </summary>
        internal float BetaY(float P, float Mx, float My)
        {
            float BetaY;

            float Beta0, A0, S0, S1, I0, I1, B0, B1, B2;
            float X, Y;

            // With no moment at all the factor is 1, whatever P is.
            if (Mx == 0.0f && My == 0.0f)
            {
                BetaY = 1.0f;
            }
            else
            {
                // Rotates the applied moments into the principal axes by Prop.Alphan; X pairs with
                // I1n and Y with I2n below.
                X = (float)(Mx * System.Math.Cos(Prop.Alphan) - My * System.Math.Sin(Prop.Alphan));
                Y = (float)(My * System.Math.Cos(Prop.Alphan) + Mx * System.Math.Sin(Prop.Alphan));


                // Zero P with only one principal moment is also left unreduced.
                if (P == 0.0 && (X == 0.0 || Y == 0.0))
                {
                    BetaY = 1.0f;
                }
                else
                {
                    Beta0 = Material.Fy[2];

                    I0 = Prop.I1n;
                    I1 = Prop.I2n;

                    // A0 is the squash load; S0 and S1 are first-yield moments about each
                    // principal axis, using the larger of Dmax and -Dmin as the governing fibre
                    // distance.
                    A0 = Beta0 * Prop.An;
                    // Note: P, X, Y - Maximum stress points are at Alphan and Alphan + 90 for I0 and I1, respectively

                    Extremes e = ExtremeFibers(Prop.Alphan);
                    S0 = (float)(Beta0 * I0 / CFS.Max(e.Dmax, -e.Dmin));
                    e = ExtremeFibers((float)(Prop.Alphan + System.Math.PI / 2.0));
                    S1 = (float)(Beta0 * I1 / CFS.Max(e.Dmax, -e.Dmin));
                    // B0 is the length of the normalised action vector (P/A0, X/S0, Y/S1).
                    B0 = (float)System.Math.Sqrt(System.Math.Pow(P / A0, 2) + System.Math.Pow(X / S0, 2) + System.Math.Pow(Y / S1, 2));

                    // B1 is the direction of the stress gradient (X/I0, Y/I1); ExtremeFibers at
                    // Alphan plus B1 gives the fibre distances Dmax and Dmin along that gradient.
                    B1 = (float)System.Math.Atan2(Y / I1, X / I0);
                    e = ExtremeFibers(Prop.Alphan + B1);
                    // B2 is the gradient magnitude; dividing by whichever of cos and sin is larger
                    // avoids a near-zero divisor, e.g. B1 near 90 degrees makes cos(B1) about
                    // zero, so the Y branch runs.
                    if (System.Math.Abs(X / I0) > System.Math.Abs(Y / I1))
                    {
                        B2 = (float)(X / I0 / System.Math.Cos(B1));
                    }
                    else
                    {
                        B2 = (float)(Y / I1 / System.Math.Sin(B1));
                    }
                    // S0 and S1 are reused here for the absolute combined stress at the two
                    // extreme fibres.
                    S0 = System.Math.Abs(P / Prop.An + B2 * e.Dmax);
                    S1 = System.Math.Abs(P / Prop.An + B2 * e.Dmin);
                    // Example: P/A0 = 0.5 and X/S0 = 0.5 with Y = 0 give B0 = 0.707; if Dmax
                    // governs, the peak stress is 0.5Fy + 0.5Fy = Fy, so BetaY = 0.707.
                    BetaY = (float)(B0 * Beta0 / CFS.Max(S0, S1));
                }
            }
            return BetaY;
        }

        /// <summary>
        /// Generates the plastic interaction surface of the given section by numerical integration
        /// </summary>
        internal void PlasticSurface()
        {
            // Every rotation below acts on the copy s, and all geometry is read from it.
            Section s = Clone();
            string sAux = "";

            const int dSmax = 24, dThetamax = 71, dThetamax2 = 108;
            float NpySn = 0, MpSn = 0, MlSn = 0, bd, Yr, tee;
            float X, Y, X0, Y0, X1, Y1, Aux, YYn, YYp, Rin, Arc, Ang, Mp, Ml;
            short iPrev;
            float[] InAng = new float[4];

            // Aligns the copy with the principal axes before the sweep; each later row adds
            // dTheta.
            s.Rotate(-Prop.Alphan);
            s.CalcProperties(ref sAux, false);
            // Rows index the axis rotation and columns the neutral axis position; rows past
            // dThetamax are filled by the copy loop at the end.
            Plastic = new SurfacePoint[dThetamax2 + 1, dSmax + 1];

            // Normalisers: squash load bd, and moments mpy and mpz from Material.Fy[2] with the
            // aligned copy's Sxn and Syn.
            var sngFun = s.Material.Fy[2];
            var mpy = sngFun * s.Prop.Sxn;
            var mpz = sngFun * s.Prop.Syn;
            bd = sngFun * s.Prop.An;

            // 72 steps of 5 degrees, rows 0 to 71, cover 0 to 355 degrees.
            float dTheta = (float)(5 * System.Math.PI / 180);

            for (int iTheta = 0; iTheta <= dThetamax; iTheta++)
            {
                if (iTheta > 0)
                {
                    // Rotation is cumulative, so row iTheta has turned the copy by iTheta*dTheta
                    // from the principal orientation.
                    s.Rotate(dTheta);
                    s.CalcProperties(ref sAux, false);
                }
                for (int dS = 0; dS <= dSmax; dS++)
                {
                    // End columns put the whole section on one side of the axis: NpySn = bd gives
                    // Phi = 0, -bd gives Phi = pi, with Beta 1 and Theta set to the rotation
                    // angle.
                    if (dS == 0 || dS == dSmax)
                    {
                        NpySn = (dS == 0 ? bd : -bd);
                        Plastic[iTheta, dS].Theta = iTheta * dTheta;
                        Plastic[iTheta, dS].Beta = 1;
                        Plastic[iTheta, dS].Phi = (float)System.Math.Acos(NpySn / bd);
                    }
                    else
                    {
                        // Yr is the trial neutral axis level, cosine-spaced between Ymin and Ymax
                        // so points cluster near the extreme fibres; dS = 12 gives mid-depth, dS =
                        // 1 about 0.43 percent of the depth above Ymin.
                        Yr = (float)(s.Ymin + (s.Ymax - s.Ymin) * (1 - System.Math.Cos(System.Math.PI * dS / dSmax)) / 2);
                        // Accumulators in area units: NpySn is area above Yr minus area below,
                        // MpSn the absolute first moment about Yr, MlSn the signed first moment
                        // about the y axis.
                        NpySn = 0;
                        MpSn = 0;
                        MlSn = 0;
                        for (int iPart = 1; iPart <= s.nPart; iPart++)
                        {
                            Part p = s.Part[iPart];
                            tee = p.Thickness;

                            for (int iElem = 1; iElem <= p.nElem; iElem++)
                            {
                                // iPrev wraps to the last element, so a closed part's first corner
                                // uses the last element's angle.
                                iPrev = (short)(iElem == 1 ? p.nElem : iElem - 1);
                                // 1 - Corner
                                if (iElem > 1 || p.Closed)
                                {
                                    X0 = p.XPosition - p.Xcg + p.Element[iElem].Xac;
                                    Y0 = p.YPosition - p.Ycg + p.Element[iElem].Yac;
                                    Rin = p.Element[iElem].Rad + tee / 2;
                                    Arc = p.Element[iElem].Arc;
                                    // InAng[0] and InAng[3] are the arc's start and end angles;
                                    // the inner two start collapsed so an arc not cut by Yr forms
                                    // one piece.
                                    InAng[0] = (float)(p.Element[iPrev].Ang - System.Math.Sign(Arc) * System.Math.PI / 2);
                                    InAng[3] = InAng[0] + Arc;
                                    InAng[1] = InAng[0];
                                    InAng[2] = InAng[0];
                                    if (System.Math.Abs(Yr - Y0) < Rin)
                                    {
                                        // When Yr crosses the centreline circle, the two crossing
                                        // angles become the inner split points; the swap keeps
                                        // them in the arc's direction of travel so the three
                                        // sub-arcs stay consecutive.
                                        InAng[1] = AngleBetween(InAng[0], InAng[3], (float)System.Math.Asin((Yr - Y0) / Rin));
                                        InAng[2] = AngleBetween(InAng[0], InAng[3], (float)(System.Math.PI - System.Math.Asin((Yr - Y0) / Rin)));
                                        if (System.Math.Sign(InAng[2] - InAng[1]) != System.Math.Sign(InAng[3] - InAng[0]))
                                        {
                                            CFS.Swap(ref InAng[1], ref InAng[2]);
                                        }
                                    }
                                    for (int iAng = 0; iAng <= 2; iAng++)
                                    {
                                        // Zero-length sub-arcs are skipped, which also avoids
                                        // dividing by Aux = 0.
                                        if (InAng[iAng + 1] != InAng[iAng])
                                        {
                                            Arc = System.Math.Abs(InAng[iAng + 1] - InAng[iAng]) / 2;
                                            Ang = (InAng[iAng + 1] + InAng[iAng]) / 2;
                                            // Aux is the sub-arc length; X and Y are the centroid
                                            // of the thick annular sector, Rin*sin(Arc)/Arc plus a
                                            // tee squared over 12 correction.
                                            Aux = 2 * Rin * Arc;
                                            X = (float)(X0 + (System.Math.Pow(Rin, 2) + System.Math.Pow(tee, 2) / 12) * 2 * System.Math.Sin(Arc) * System.Math.Cos(Ang) / Aux);
                                            Y = (float)(Y0 + (System.Math.Pow(Rin, 2) + System.Math.Pow(tee, 2) / 12) * 2 * System.Math.Sin(Arc) * System.Math.Sin(Ang) / Aux);
                                            NpySn += Aux * tee * System.Math.Sign(Y - Yr);
                                            MpSn += Aux * tee * System.Math.Abs(Y - Yr);
                                            MlSn += Aux * tee * System.Math.Sign(Y - Yr) * X;
                                        }
                                    }
                                }
                                // Without a hole iTemp jumps to 2, so the body runs once over the
                                // whole segment; with a hole it runs twice, from the start to
                                // Xh0,Yh0 and from Xh1,Yh1 to the end, leaving the hole out.
                                for (int iTemp = 0; iTemp <= 1; iTemp++)
                                {
                                    X0 = p.XPosition - p.Xcg + p.Element[iElem].X0;
                                    Y0 = p.YPosition - p.Ycg + p.Element[iElem].Y0;
                                    X1 = p.XPosition - p.Xcg + p.Element[iElem].X1;
                                    Y1 = p.YPosition - p.Ycg + p.Element[iElem].Y1;
                                    if (p.Element[iElem].Hole == 0)
                                    {
                                        iTemp = 2;
                                    }
                                    if (iTemp == 0)
                                    {
                                        X1 = p.XPosition - p.Xcg + p.Element[iElem].Xh0;
                                        Y1 = p.YPosition - p.Ycg + p.Element[iElem].Yh0;
                                    }
                                    if (iTemp == 1)
                                    {
                                        X0 = p.XPosition - p.Xcg + p.Element[iElem].Xh1;
                                        Y0 = p.YPosition - p.Ycg + p.Element[iElem].Yh1;
                                    }
                                    X = (X0 + X1) / 2;
                                    Y = (Y0 + Y1) / 2;
                                    Aux = (float)System.Math.Sqrt(System.Math.Pow(X1 - X0, 2) + System.Math.Pow(Y1 - Y0, 2));
                                    // Segment crosses Yr: YYn and YYp are the lengths on the Y0
                                    // and Y1 sides, X is the crossing point, and each piece acts
                                    // at half its far end's distance from Yr.
                                    if ((Y0 - Yr) * (Y1 - Yr) < 0)
                                    {
                                        YYn = Aux * (Y0 - Yr) / (Y0 - Y1);
                                        YYp = Aux * (Y1 - Yr) / (Y1 - Y0);
                                        X = X0 + (X1 - X0) * YYn / Aux;
                                        NpySn += (YYp - YYn) * tee * System.Math.Sign(Y1 - Yr);
                                        MpSn += YYn * tee * System.Math.Abs(Y0 - Yr) / 2 + YYp * tee * System.Math.Abs(Y1 - Yr) / 2;
                                        MlSn += YYn * tee * System.Math.Sign(Y0 - Yr) * (X0 + X) / 2 + YYp * tee * System.Math.Sign(Y1 - Yr) * (X + X1) / 2;
                                    }
                                    else if ((Y + tee / 2 - Yr) * (Y - tee / 2 - Yr) < 0)
                                    {
                                        Y1 = Y + tee / 2 - Yr;
                                        Y0 = Yr - (Y - tee / 2);
                                        NpySn += Aux * Y1 - Aux * Y0;
                                        MpSn = (float)(MpSn + (Aux * System.Math.Pow(Y1, 2) / 2 + Aux * System.Math.Pow(Y0, 2) / 2));
                                        MlSn += Aux * Y1 * X - Aux * Y0 * X;
                                    }
                                    else
                                    {
                                        // Segment lies wholly on one side of Yr.
                                        NpySn += Aux * tee * System.Math.Sign(Y - Yr);
                                        MpSn += Aux * tee * System.Math.Abs(Y - Yr);
                                        MlSn += Aux * tee * System.Math.Sign(Y - Yr) * X;
                                    }
                                }
                            }
                            p = null;
                        }
                        // Moves the moments from the Yr line and the y axis to the net centroid
                        // (Xcgn, Ycgn).
                        MpSn -= NpySn * (s.Prop.Ycgn - Yr);
                        MlSn -= NpySn * s.Prop.Xcgn;
                        NpySn *= sngFun;
                        MpSn *= sngFun;
                        MlSn *= sngFun;
                        // Rotates the moments back by the row's angle so every row is expressed in
                        // the principal frame of row 0.
                        Mp = (float)(MpSn * System.Math.Cos(iTheta * dTheta) - MlSn * System.Math.Sin(iTheta * dTheta));
                        Ml = (float)(MlSn * System.Math.Cos(iTheta * dTheta) + MpSn * System.Math.Sin(iTheta * dTheta));
                        // Theta is the moment direction in normalised space; adding 2 pi when it
                        // falls more than pi below the rotation angle keeps it near that angle
                        // instead of wrapped to the negative side.
                        Plastic[iTheta, dS].Theta = (float)System.Math.Atan2(Ml / mpz, Mp / mpy);
                        if (Plastic[iTheta, dS].Theta < iTheta * dTheta - System.Math.PI) Plastic[iTheta, dS].Theta = (float)(Plastic[iTheta, dS].Theta + 2 * System.Math.PI);
                        // Beta is the point's radius in (N/bd, Mp/mpy, Ml/mpz) space and Phi its
                        // angle from the axial direction, 0 at +bd and pi at -bd.
                        Plastic[iTheta, dS].Beta = (float)System.Math.Sqrt(System.Math.Pow(NpySn / bd, 2) + System.Math.Pow(Mp / mpy, 2) + System.Math.Pow(Ml / mpz, 2));
                        Plastic[iTheta, dS].Phi = (float)System.Math.Acos(NpySn / bd / Plastic[iTheta, dS].Beta);
                        // Near the axial poles Theta is ill-defined, so it is pinned to the
                        // rotation angle as in the end columns.
                        if (System.Math.Abs(NpySn / bd / Plastic[iTheta, dS].Beta) > 0.9999)
                        {
                            Plastic[iTheta, dS].Theta = iTheta * dTheta;
                        }
                    }
                }
            }

            // Rows 72 to 108 repeat rows 0 to 36 with Theta shifted by 2 pi, so lookups near 360
            // degrees find neighbours beyond it; row 72 equals row 0 at Theta plus 2 pi.
            for (int j = dThetamax + 1; j <= dThetamax2; j++)
            {
                for (int dS = 0; dS <= dSmax; dS++)
                {
                    Plastic[j, dS].Theta = (float)(Plastic[j - (dThetamax + 1), dS].Theta + 2 * System.Math.PI);
                    Plastic[j, dS].Phi = Plastic[j - (dThetamax + 1), dS].Phi;
                    Plastic[j, dS].Beta = Plastic[j - (dThetamax + 1), dS].Beta;
                }
            }
            s = null;
        }

        /// <summary>
        ///  Capacity reduction factor based on axial force and bending moment in two directions
        ///  according to the plastic interaction surface
        /// </summary>
        internal float BetaP(float P, float Mx, float My)
        {
            float BetaP;
            float[] PhiBs = new float[6];
            float[] ThetaBs = new float[6];
            float[] BetaBs = new float[6];
            float[] Theta = new float[6];
            float[] Beta = new float[6];
            float mX, mY;
            float mMmax, A0, Is0, Is1;
            float Theta0, Phi0, Beta0;
            float Small;
            int iSurface = 0;

            // Reads Plastic, so PlasticSurface must have run; zero moments give 1 as in BetaY.
            if (Mx == 0.0f && My == 0.0f)
            {
                BetaP = 1.0f;
            }
            else
            {
                // Same principal-axis rotation and normalisation as BetaY.
                mX = (float)(Mx * System.Math.Cos(Prop.Alphan) - My * System.Math.Sin(Prop.Alphan));
                mY = (float)(My * System.Math.Cos(Prop.Alphan) + Mx * System.Math.Sin(Prop.Alphan));
                mMmax = Material.Fy[2];
                A0 = mMmax * Prop.An;
                Extremes e = ExtremeFibers(Prop.Alphan);
                Is0 = (float)(mMmax * Prop.I1n / CFS.Max(e.Dmax, -e.Dmin));
                e = ExtremeFibers((float)(Prop.Alphan + System.Math.PI / 2));
                Is1 = (float)(mMmax * Prop.I2n / CFS.Max(e.Dmax, -e.Dmin));
                // Theta0 is the load's moment direction and Phi0 its angle from the axial axis;
                // Beta0 serves only to obtain Phi0.
                Theta0 = (float)System.Math.Atan2(mY / Is1, mX / Is0);
                // Theta0 below 45 degrees is raised by 2 pi so rows precede it in the five-row
                // window; the copied rows past 2 pi cover such values.
                if (Theta0 < System.Math.PI / 4) Theta0 = (float)(Theta0 + 2 * System.Math.PI);
                Beta0 = (float)System.Math.Sqrt(System.Math.Pow(P / A0, 2) + System.Math.Pow(mX / Is0, 2) + System.Math.Pow(mY / Is1, 2));
                Phi0 = (float)System.Math.Acos(P / A0 / Beta0);
                // Small is pi over the column upper bound 24, a Phi spacing used as a tolerance.
                Small = (float)(System.Math.PI / Microsoft.VisualBasic.Information.UBound((Plastic), 2));
                for (int i = 0; i <= Microsoft.VisualBasic.Information.UBound((Plastic), 1); i+=1)
                {
                    short s = 0;
                    for (int j = 0; j <= Microsoft.VisualBasic.Information.UBound((Plastic), 2); j+=1)
                    {
                        // Collects up to five points per row, starting two columns before the
                        // first whose Phi exceeds Phi0, or from column 20 if none does;
                        // short-circuit keeps j+2 inside the 24 columns, and points not above the
                        // previous Phi by 0.1*Small are skipped.
                        if (j >= Microsoft.VisualBasic.Information.UBound((Plastic), 2) - 4 || Plastic[i, j + 2].Phi > Phi0)
                        {
                            if (j == 0 | Plastic[i, j].Phi > PhiBs[s] + 0.1 * Small)
                            {
                                s++;
                                PhiBs[s] = Plastic[i, j].Phi;
                                ThetaBs[s] = Plastic[i, j].Theta;
                                BetaBs[s] = Plastic[i, j].Beta;
                                if (s == 5)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // Theta and Beta hold a sliding window of at most five row points, index 0
                    // unused; once full, the oldest is shifted out.
                    if (iSurface == 5)
                    {
                        Theta[1] = Theta[2];
                        Theta[2] = Theta[3];
                        Theta[3] = Theta[4];
                        Theta[4] = Theta[5];
                        Beta[1] = Beta[2];
                        Beta[2] = Beta[3];
                        Beta[3] = Beta[4];
                        Beta[4] = Beta[5];
                    }
                    else
                    {
                        iSurface++;
                    }
                    // Interpolates this row at Phi0, giving one point of the surface's cut at
                    // constant Phi0.
                    Theta[iSurface] = LORVIVIO.Data.DataAnalysis.BezierInterpolate(s, PhiBs, ThetaBs, Phi0);
                    Beta[iSurface] = LORVIVIO.Data.DataAnalysis.BezierInterpolate(s, PhiBs, BetaBs, Phi0);
                    // A point whose Theta falls below the previous one is averaged into it,
                    // keeping Theta increasing for the final interpolation.
                    if (iSurface > 1 & Theta[iSurface] < Theta[iSurface - 1])
                    {
                        iSurface -= 1;
                        Theta[iSurface] = (float)(0.5 * (Theta[iSurface] + Theta[iSurface + 1]));
                        Beta[iSurface] = (float)(0.5 * (Beta[iSurface] + Beta[iSurface + 1]));
                    }
                    // Stops once the third of five entries lies past Theta0, so Theta0 falls
                    // inside the window.
                    if (iSurface == 5 && Theta[iSurface - 2] > Theta0)
                    {
                        break;
                    }
                }
                // The result is the surface radius along (Phi0, Theta0), interpolated across the
                // five row points.
                BetaP = LORVIVIO.Data.DataAnalysis.BezierInterpolate(5, Theta, Beta, Theta0);
            }
            return BetaP;
        }

        /// <summary>
        /// Rotates the centroid and principal axes of the component plates by the given angle
        /// </summary>
        internal void Rotate(float sngAngle)
        {
            bool same = false;
            float bak;
            // Each part rotates itself; the DSM critical values below are remapped only for
            // quarter turns.
            for (int iPart = 1; iPart <= nPart; iPart++)
            {
                this.Part[iPart].Rotate(sngAngle);
            }
            // The 0.999999 tolerance treats angles within about 0.08 degrees of a quarter turn as
            // exact; near zero nothing changes.
            if (System.Math.Cos(sngAngle) >= 0.999999f)
            {
                same = true;
            }
            else if (System.Math.Cos(sngAngle) <= -0.999999f)
            {
                // Half turn: positive and negative critical moments about each axis exchange.
                CFS.Swap(ref DSM.Mcrlxp, ref DSM.Mcrlxn);
                CFS.Swap(ref DSM.Mcrlyp, ref DSM.Mcrlyn);
                CFS.Swap(ref DSM.Mcrdxp, ref DSM.Mcrdxn);
                CFS.Swap(ref DSM.Mcrdyp, ref DSM.Mcrdyn);
                same = true;
            }
            else if (System.Math.Sin(sngAngle) >= 0.999999f)
            {
                // Plus a quarter turn: new xp takes old yp, yp takes old xn, xn takes old yn, yn
                // takes old xp; shear values swap.
                bak = DSM.Mcrlxp;
                DSM.Mcrlxp = DSM.Mcrlyp;
                DSM.Mcrlyp = DSM.Mcrlxn;
                DSM.Mcrlxn = DSM.Mcrlyn;
                DSM.Mcrlyn = bak;
                bak = DSM.Mcrdxp;
                DSM.Mcrdxp = DSM.Mcrdyp;
                DSM.Mcrdyp = DSM.Mcrdxn;
                DSM.Mcrdxn = DSM.Mcrdyn;
                DSM.Mcrdyn = bak;
                CFS.Swap(ref DSM.Vcry, ref DSM.Vcrx);
                same = true;
            }
            else if (System.Math.Sin(sngAngle) <= -0.999999f)
            {
                // Minus a quarter turn runs the reverse cycle: new xp takes old yn, yn takes old
                // xn, and so on.
                bak = DSM.Mcrlxp;
                DSM.Mcrlxp = DSM.Mcrlyn;
                DSM.Mcrlyn = DSM.Mcrlxn;
                DSM.Mcrlxn = DSM.Mcrlyp;
                DSM.Mcrlyp = bak;
                bak = DSM.Mcrdxp;
                DSM.Mcrdxp = DSM.Mcrdyn;
                DSM.Mcrdyn = DSM.Mcrdxn;
                DSM.Mcrdxn = DSM.Mcrdyp;
                DSM.Mcrdyp = bak;
                CFS.Swap(ref DSM.Vcry, ref DSM.Vcrx);
                same = true;
            }
            // Any other angle sets GeomChangeDSM, since no permutation of the stored values fits
            // it.
            if (!same)
            {
                GeomChangeDSM = true;
            }
        }

        /// <summary>
        /// Returns true if the cross section has the given axis of symmetry
        /// </summary>
        public bool HasSymmetry(Symmetry sym)
        {
            bool has;
            // Prop.Symmetry is a bit set: Unsymmetric matches only when no bit is set, any other
            // value needs all its bits, e.g. a two-bit value requires both axes.
            if (sym == Symmetry.Unsymmetric)
            {
                has = Prop.Symmetry == 0;
            }
            else
            {
                has = (Prop.Symmetry & (byte)sym) == (byte)sym;
            }
            return has;
        }

        /// <summary>
        /// Returns true if the cross section net of holes has the given axis of symmetry
        /// </summary>
        public bool HasSymmetryNet(Symmetry sym)
        {
            // Same test as HasSymmetry, applied to Prop.SymmetryNet.
            bool has;
            if (sym == Symmetry.Unsymmetric)
            {
                has = Prop.SymmetryNet == 0;
            }
            else
            {
                has = (Prop.SymmetryNet & (byte)sym) == (byte)sym;
            }
            return has;
        }

        /// <summary>
        ///  Returns true if the section is a single cylinder shape 
        /// </summary>
        public bool IsCylinder()
        {
            var cylinder = false;
            // Only a one-part section can be a cylinder; the test is delegated to that part.
            if (nPart == 1)
            {
                cylinder = this.Part[1].IsCylinder();
            }
            return cylinder;
        }

        /// <summary>
        ///  Returns true if the angle section is compact with 2 wide and equal elements
        /// </summary>
        private bool IsCompactAngle(float Fy)
        {
            bool compact = false;
            if (nPart == 1)
            {
                Part p = this.Part[1];
                // Needs two elements of equal length within 0.001*A/t (for constant thickness, 0.1
                // percent of centreline length) and width-to-thickness at most
                // 0.42*sqrt(Eo[2]/Fy); e.g. E/Fy = 29500/50 gives a limit of about 10.2.
                if (p.nElem == 2 && System.Math.Abs(p.Element[1].Len - p.Element[2].Len) < 0.001 * p.A / p.Thickness && p.Element[1].Wid / p.Thickness <= 0.42 * System.Math.Sqrt(Material.Eo[2] / Fy))
                {
                    compact = true;
                }
                p = null;
            }
            return compact;
        }

        /// <summary>
        /// Returns true if the Z-shape assumption is valid
        /// </summary>
        private object IsLTBZee(LoadDirections iDir)
        {
            object result;
            // Multi-part sections give false; otherwise the part's answer is returned as an
            // object.
            if (this.nPart != 1)
            {
                result = false;
            }
            else
            {
                result = this.Part[1].IsLTBZee(iDir);
            }
            return result;
        }

        /// <summary>
        /// Returns true if the section is unstiffened
        /// </summary>
        private bool IsUnstiffened(LoadDirections iDir, short iSign, bool blnGrossSct)
        {
            var su = false;
            // True as soon as any part is unstiffened for the direction and sign; parts are offset
            // from the gross centroid (Xcg, Ycg), or from the net one (Xcgn, Ycgn) when
            // blnGrossSct is false.
            for (short iPart = 1; iPart <= nPart; iPart += 1)
            {
                if (blnGrossSct)
                {
                    if (this.Part[iPart].IsUnstiffened(iDir, iSign, this.Part[iPart].XPosition - Prop.Xcg, this.Part[iPart].YPosition - Prop.Ycg))
                    {
                        su = true;
                        break;
                    }
                }
                else if (this.Part[iPart].IsUnstiffened(iDir, iSign, this.Part[iPart].XPosition - Prop.Xcgn, this.Part[iPart].YPosition - Prop.Ycgn))
                {
                    su = true;
                    break;
                }
            }
            return su;
        }
    }
}
