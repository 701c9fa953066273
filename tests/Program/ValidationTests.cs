using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Data.Management;
using IXRARIX.UI.Validation;
using IXRARIX.VisualFoundation.Validation;
using Xunit;

namespace IXRARIX.Tests.Program
{
	public class ValidationTests
	{
		/// <summary>
		/// Validation mode's commands, as its runner hands them a script line's tokens, on a saved
		/// project it opens (a 20 ft slab under its weight and 144 psf): Analyze waits, with the
		/// pipeline in the background as the UI thread has it, until design is done; the statics,
		/// footing, stability, bearing and design checks then hold against hand values, and fail
		/// with their message when they should.
		/// </summary>
		[Fact]
		public void ValidationActionsCheckAnAnalysedProject()
		{
			var vf = Slab.New();
			vf.SelfWeight("D");
			Assert.True(vf.SetFullBoundaryLoad(vf.Case("D"), true, -0.001, 0, 0));
			var path = UserUI.File("validation.vfp");
			ProjectFile.SaveFileDialog = (title, filter, folder, name) => path;
			Assert.True(vf.SaveProjectAs());
			ProjectFile.SaveFileDialog = null;
			Dispatcher.Run(async () =>
			{
				Assert.Null(ValidationActions.Open(path));
				var actions = new ActionCommand[] { new Analyze(), new CheckStatics(), new FootingResult(), new Stability(), new BearingUnity(), new FlexureDesignRequired(), new UnityCheck(), new TossResults() }
					.ToDictionary(a => a.Command, System.StringComparer.OrdinalIgnoreCase);
				Task<string> Run(params string[] tokens) => actions[tokens[0]].ValidateAsync(tokens);
				var q = 0.001 + 12 * vf.Project.Model.Concrete.Gamma;
				var weight = 240 * 240 * 12 * vf.Project.Model.Concrete.Gamma;

				Assert.Null(await Run("Analyze"));
				Assert.Equal("Analysis succeeded unexpectedly.", await Run("Analyze", "Fails"));
				Assert.Null(await Run("CheckStatics"));
				Assert.Equal("Statics check was expected to fail but didn't", await Run("CheckStatics", "Fails"));
				Assert.Null(await Run("CheckStatics", "1.4D", "SelfWeight", (1.4 * weight).ToString("R")));
				Assert.Null(await Run("CheckStatics", "D (1)", "Friction", (0.5 * q * 240 * 240).ToString("R")));
				Assert.Null(await Run("CheckStatics", "D (1)", "dz", "Applied", (-q * 240 * 240).ToString("R")));
				Assert.Null(await Run("FootingResult", "Validate", "0.6D", "Dz", "Min", (-0.6 * q / 0.1).ToString("R")));
				Assert.StartsWith("FootingResult: Expected", await Run("FootingResult", "Validate", "D (1)", "Dz", "Min", (-0.9 * q / 0.1).ToString("R")));
				// A pressure in ksi is held to its share, not to a thousandth of a ksi.
				Assert.Null(await Run("FootingResult", "Validate", "D (1)", "Bearing", "Max", (q * 1.0005).ToString("R")));
				Assert.StartsWith("FootingResult: Expected", await Run("FootingResult", "Validate", "D (1)", "Bearing", "Max", (q * 1.5).ToString("R")));
				Assert.Null(await Run("Stability", "Validate", "Sliding", "FS", "100"));
				Assert.Null(await Run("BearingUnity", "Max", (q / vf.Project.Criteria.AllowableBearingPressure).ToString("R")));
				Assert.Equal("BearingUnity: Only the Max bearing unity can be checked.", await Run("BearingUnity", "Min", "0"));
				Assert.Null(await Run("FlexureDesignRequired", "Max", "Bottom", "X", (0.0018 * 12 / 2).ToString("R")));
				Assert.Null(await Run("UnityCheck"));

				Assert.Null(await Run("TossResults"));
				Assert.Equal("No design checks to validate.", await Run("UnityCheck"));
				Assert.Equal("No statics checks to validate.", await Run("CheckStatics"));
			});
		}

		/// <summary>
		/// The UI thread's dispatcher as validation mode has it: work posted back from the
		/// pipeline's worker threads waits in a queue that this one thread works through, so the
		/// pipeline goes on in the background between the steps of a command.
		/// </summary>
		sealed class Dispatcher : SynchronizationContext
		{
			readonly BlockingCollection<(SendOrPostCallback Work, object State)> mQueue = new BlockingCollection<(SendOrPostCallback, object)>();

			public override void Post(SendOrPostCallback d, object state) => mQueue.Add((d, state));

			public static void Run(Func<Task> body)
			{
				var previous = Current;
				var dispatcher = new Dispatcher();
				SetSynchronizationContext(dispatcher);
				try
				{
					var task = body();
					task.ContinueWith(_ => dispatcher.mQueue.CompleteAdding(), TaskScheduler.Default);
					foreach (var (work, state) in dispatcher.mQueue.GetConsumingEnumerable())
						work(state);
					task.GetAwaiter().GetResult();
				}
				finally
				{
					SetSynchronizationContext(previous);
				}
			}
		}
	}
}
