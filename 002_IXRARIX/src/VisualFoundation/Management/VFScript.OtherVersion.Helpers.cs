/*
 * Runs script commands and the analysis and reinforcement operations they call. Eval runs each
 * text input on top of the previous script state, so that earlier definitions stay available, and
 * returns the result or an error as text. WaitFor polls until an analysis result appears, and
 * ShowRC passes a named result case to the UI. Optimize and the two Specify overloads each build a
 * reinforcement edit and pass it to AdjustReinforcement. Each of these stops at the first failed
 * bar-set or option lookup and returns that error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using IXRARIX.Core;
using IXRARIX.Core.Math;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using IXRARIX.Design;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Geometry.Footing;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;

namespace IXRARIX.VisualFoundation.Management
{
	public partial class VFScript : IScript
	{
		private async Task<string> Eval(string input)
		{
			try
			{
				input = CheckScriptFile(input);

				// A new token source is created for each evaluation, and the finally block clears
				// it, so mCancel is non-null only while an evaluation is running.
				mCancel = new CancellationTokenSource();

				// The new state replaces mScript only when the call succeeds; if it throws, the
				// previous state is kept.
				mScript = await ((ScriptState)mScript).ContinueWithAsync(input, mOptions, mCancel.Token);

				// A null return value gives a null string rather than an exception.
				return mScript?.ReturnValue?.ToString();
			}
			catch (OperationCanceledException aCanceled)
			{
				return aCanceled.Message;
			}
			catch (Exception aError)
			{
				// Other errors return their message followed by two help hints, all joined into
				// one string.
				return List(MoreLinq.Enumerate(new[] {
						aError.Message,
						"Type Help() for a command line overview.",
						"Type Help(\"name of command\") to get help with a particular command",
					}));
			}
			finally
			{
				mCancel = null;
			}
		}

		private async Task<string> WaitFor(Func<TaskInfo> getInfo, Func<object> getResult)
		{
			while (true)
			{
				CheckCancel();

				// The result is checked only after the info is non-null; a null result at that
				// point reports failure. The loop ends only through this return or an exception.
				if (getInfo() != null)
					return getResult() != null ? "Analysis Finished" : "Analysis Failed";

				// Polling waits one second between checks.
				await Task.Delay(1000);
			}
		}

		private async Task ShowRC(string resultCase)
		{
			CheckCancel();

			var c = GetResultCase(resultCase);

			// An unknown result-case name raises an ArgumentException, which the UI is never
			// given.
			if (c == null)
				throw new ArgumentException(CouldntFind(resultCase));

			await mUI.SetVisRC(c);
		}

		private Return<SlabReinforcement> Optimize((string Size, double Count)[] barPatterns, bool topXTop, double topCover, bool bottomXTop, double bottomCover)
		{
			return AdjustReinforcement(reinf =>
			{
				var pats = OptimizeOptions(barPatterns);

				if (pats.Error != null)
					return pats.Error;

				// Optimize uses two mats, and both covers are converted from the small length
				// unit.
				return reinf
					.WithUseOneLayer(false)
					.WithTopMatXBarsTop(topXTop).WithTopCover(Conv(ETUnit.LENGTH_SMALL_UNIT, topCover))
					.WithBottomMatXBarsTop(bottomXTop).WithBottomCover(Conv(ETUnit.LENGTH_SMALL_UNIT, bottomCover))
					.WithDesignApproach(DesignApproach.Optimize)
					.WithBarPatterns(new OptimizationSets(pats.Item));
			});
		}

		private Return<SlabReinforcement> Specify(string xSize, double xSpacing, string ySize, double ySpacing, bool xBarsTop, double topCover, double bottomCover)
		{
			return AdjustReinforcement(reinf =>
			{
				var x = GetSet(xSize, xSpacing);

				if (x.Error != null)
					return x.Error;

				var y = GetSet(ySize, ySpacing);

				if (y.Error != null)
					return y.Error;

				// The single-mat layout replaces only the single X and Y sets; the existing top
				// and bottom sets are carried over unchanged.
				return reinf
					.WithUseOneLayer(true)
					.WithSingleMatXBarsTop(xBarsTop)
					.WithBottomCover(Conv(ETUnit.LENGTH_SMALL_UNIT, bottomCover))
					.WithDesignApproach(DesignApproach.Specify)
					.WithBarPatterns(new OptimizationSets(MoreLinq.SequenceOne(x.Item), MoreLinq.SequenceOne(y.Item), reinf.BarPatterns.TopX, reinf.BarPatterns.TopY, reinf.BarPatterns.BottomX, reinf.BarPatterns.BottomY));
			});
		}

		private Return<SlabReinforcement> Specify(string topXSize, double topXSpacing, string topYSize, double topYSpacing, string bottomXSize, double bottomXSpacing, string bottomYSize, double bottomYSpacing, bool topXTop, double topCover, bool bottomXTop, double bottomCover)
		{
			return AdjustReinforcement(reinf =>
			{
				var tx = GetSet(topXSize, topXSpacing);

				if (tx.Error != null)
					return tx.Error;

				var ty = GetSet(topYSize, topYSpacing);

				if (ty.Error != null)
					return ty.Error;

				var bx = GetSet(bottomXSize, bottomXSpacing);

				if (bx.Error != null)
					return bx.Error;

				var by = GetSet(bottomYSize, bottomYSpacing);

				if (by.Error != null)
					return by.Error;

				// The two-mat layout replaces all four top and bottom sets and keeps the existing
				// single-mat sets.
				return reinf
					.WithUseOneLayer(false)
					.WithTopMatXBarsTop(topXTop).WithTopCover(Conv(ETUnit.LENGTH_SMALL_UNIT, topCover))
					.WithBottomMatXBarsTop(bottomXTop).WithBottomCover(Conv(ETUnit.LENGTH_SMALL_UNIT, bottomCover))
					.WithDesignApproach(DesignApproach.Specify)
					.WithBarPatterns(new OptimizationSets(reinf.BarPatterns.SingleX, reinf.BarPatterns.SingleY, MoreLinq.SequenceOne(tx.Item), MoreLinq.SequenceOne(ty.Item), MoreLinq.SequenceOne(bx.Item), MoreLinq.SequenceOne(by.Item)));
			});
		}
	}
}
