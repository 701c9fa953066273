/*
 * Keeps a foundation model's service cases, their loads, and the factored combinations built from
 * them, and serializes all of it. Service cases are the root: loads live inside them, custom
 * combinations refer to them, and the building code manager generates code combinations from them.
 * Almost every change to cases or loads ends with RegenerateCombinations, which rebuilds and
 * renames the code combinations and refreshes mCachedCombinations. Methods take a shared Change
 * that gathers added, removed and modified objects, and they stop as soon as Change.ErrorMsg is
 * set. Write and Read must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    public class LoadManager : IReadonlyLoadManager
    {
		/// <summary>
		/// Controls which load sources CreateDefaultServiceCases turns into cases. Simple keeps
		/// only dead, live, seismic and wind sources. ASCE7 keeps every source except
		/// skewed-direction ones. ASCE7Skewed keeps every source.
		/// </summary>
		public enum ServiceCaseGeneration
		{
			Simple,
			ASCE7,
			ASCE7Skewed,
		}

		/// <summary>
		/// Root collection of service cases. Its ChangeEvent is wired to OnEmptyServiceCase so that
		/// changes to it regenerate the code combinations.
		/// </summary>
		private readonly ServiceCaseCollection mServiceCases;
		private readonly BuildingCodeManager<ServiceCase> mCodeManager;
		/// <summary>
		/// User-made combinations. Each has CodeName "Custom" and IsAutoGenerated false, which
		/// InternalAdd sets.
		/// </summary>
		private readonly FactoredCombinationCollection mCustomCombinations;
		/// <summary>
		/// Flat list returned by FactoredCombinations. RebuildCombinationCache fills it with code
		/// combinations first and custom ones after. Read fills it in read order instead, so it
		/// must be rebuilt before anything relies on that order.
		/// </summary>
		private readonly List<FactoredCombination> mCachedCombinations;
		/// <summary>
		/// Passed to the code manager on every activation, enable and regeneration. Write saves it
		/// as a short count followed by doubles.
		/// </summary>
		private List<double> mLiveLoadReductionFactors;

        /// <summary>
        /// Fixed at ASCE7Skewed, so CreateDefaultServiceCases currently makes a case for every load
        /// source.
        /// </summary>
        public ServiceCaseGeneration CurrentServiceCaseGeneration
		{
			get
			{
				return ServiceCaseGeneration.ASCE7Skewed;
			}
		}

		/// <summary>
		/// When beingCloned is true, no default cases are made and no codes are activated, because
		/// the following Read call fills cases, combinations and code state from the stream.
		/// RegenerateCombinations runs either way so the cache is valid straight after
		/// construction.
		/// </summary>
		public LoadManager(Criteria criteria, Change change, bool beingCloned)
		{
			Debugging.AssertObject(criteria, "criteria sent to LoadManager ctor");
			Debugging.AssertObject(change, "change sent to LoadManager ctor");

			mCodeManager = new BuildingCodeManager<ServiceCase>(criteria, () => new FactoredCombination(), true);

			mServiceCases = new ServiceCaseCollection();
			// Subscribed before the default cases are added, so those additions already go through
			// OnEmptyServiceCase.
			mServiceCases.ChangeEvent += OnEmptyServiceCase;

			mCustomCombinations = new FactoredCombinationCollection();
			mCachedCombinations = new List<FactoredCombination>();

			mLiveLoadReductionFactors = new List<double>();

			if(!beingCloned)
			{
				CreateDefaultServiceCases(change, false, true, false);

                // Activates the allowable and strength code sets against the default cases just
                // created. Both must come after CreateDefaultServiceCases so the generated
                // equations can use those cases.
                mCodeManager.ActivateCode("ASCE 7-16 ASD", CombinationType.Allowable, mServiceCases, mLiveLoadReductionFactors);
                mCodeManager.ActivateCode("ASCE 7-16 LRFD", CombinationType.Strength, mServiceCases, mLiveLoadReductionFactors);
			}
			RegenerateCombinations(change);
		}

		#region deep clone semantics

		/// <summary>
		/// Copies the manager by writing it to a memory stream and reading it back into a new
		/// instance built with beingCloned true. The caller's read reference resolves IDs during
		/// Read, and later during CloneGeneratedLoads. Generated plate loads and area-load
		/// delegates are then rebuilt for the copy.
		/// </summary>
		public LoadManager DeepClone(IReadReference project, Criteria criteria, IXRARIX.VisualFoundation.Data.Structure.IReadonlyModel model)
		{
            LoadManager sos = null;
			using(MemoryStream bs = new MemoryStream())
			{
				BinaryWriter bw = new BinaryWriter(bs);

				Write(bw);

				bs.Seek(0, SeekOrigin.Begin);

				BinaryReader br = new BinaryReader(bs);

                sos = new LoadManager(criteria, new Change(ChangeType.Data), true);

				// Registers the criteria first so objects read from the stream can find it by
				// reference.
				project.SetObject(criteria);
                sos.Read(br, project);
			}

			CloneGeneratedLoads(mServiceCases, project);

			FixDelegates(sos, model);
            return sos;
        }

		/// <summary>
		/// Gives every area load in the manager the model's AreaLoadGeometryGenerator as its
		/// calculator delegate. Only AreaLoad instances are touched.
		/// </summary>
		public static void FixDelegates(LoadManager manager, IXRARIX.VisualFoundation.Data.Structure.IReadonlyModel model)
		{
			foreach(Load load in manager.AllLoads)
			{
				if(load is AreaLoad)
				{
					(load as AreaLoad).SetCalculatorDelegate(model.AreaLoadGeometryGenerator);
				}
			}
		}

		/// <summary>
		/// For each area load in the given cases, looks up the object with the same ID in the read
		/// reference. It then re-creates every generated plate load on that object, pointing at the
		/// Plate with the matching ID and sharing the same Core. Every area load ID and plate ID
		/// must already be registered in readReference.
		/// </summary>
		public static void CloneGeneratedLoads(IEnumerable<ServiceCase> serviceCases, IReadReference readReference)
		{
			foreach (ServiceCase sc in serviceCases)
			{
				foreach (AreaLoad area in sc.AreaLoads)
				{
					AreaLoad readArea = readReference.FindObjectByID<AreaLoad>(area.ID);

					foreach (GeneratedPlateLoad glplateload in area.GeneratePlateLoads)
					{
						GeneratedPlateLoad genplateload = new GeneratedPlateLoad(readReference.FindObjectByID<Plate>(glplateload.Plate.ID), glplateload.Core);
						readArea.PrivateProjectAddLoad(genplateload);
					}
				}
			}
		}


		#endregion

		public void Write(BinaryWriter stream)
		{
			// The same stamp is written first and last, so Read can check both ends with
			// CheckVersion and DoubleCheckVersion.
			int version = 20170927; //date (YYYYMMDD) of last change
			stream.Write(version);

			mServiceCases.Write(stream);
			stream.Write(mCustomCombinations.Count);
			foreach (FactoredCombination combo in mCustomCombinations)
			{
				combo.Write(stream);
			}
			// Custom combinations go out before the code manager's state. Read depends on this
			// order.
			mCodeManager.Write(stream, true);
			// The count is written as a short, and Read uses ReadInt16 to match.
			stream.Write((short)mLiveLoadReductionFactors.Count);
			foreach (double factor in mLiveLoadReductionFactors)
			{
				stream.Write(factor);
			}
			stream.Write(version);
		}

		/// <summary>
		/// Mirrors Write and also handles older layouts, branching on the version returned by
		/// CheckVersion. Cached combinations are collected as they are read, and each object is
		/// registered in the project so later reads can resolve it.
		/// </summary>
		public void Read(BinaryReader stream, IReadReference project)
		{
			int version = ReadFile.CheckVersion(stream, "LoadManager", 20170927);

			mServiceCases.Read(stream, project);

            // Older files carry data that is no longer used. It is read and thrown away so the
            // stream stays aligned: five node collections, three integers, a string, three
            // booleans and an integer.
            if (version < 20160512)
            {
                DataCollection<Node> collectionSeismic = new DataCollection<Node>();
                collectionSeismic.Read(stream, project);
                collectionSeismic.Read(stream, project);
                collectionSeismic.Read(stream, project);
                collectionSeismic.Read(stream, project);
                collectionSeismic.Read(stream, project);

                stream.ReadInt32();
                stream.ReadInt32();
                stream.ReadInt32();
                stream.ReadString();

                stream.ReadBoolean();
                stream.ReadBoolean();
                stream.ReadBoolean();
                stream.ReadInt32();
            }
            // Reads one combination, adds it to the cache and registers it in the project before
            // returning it. Custom combinations read below go through this.
            Func<FactoredCombination> makeCachedCombo = () =>
                {
                    FactoredCombination cachedCombo = new FactoredCombination();
                    cachedCombo.Read(stream, project);
                    mCachedCombinations.Add(cachedCombo);
                    project.SetObject(cachedCombo);
                    return cachedCombo;
                };

            mCachedCombinations.Clear();
            // Older files store a list of combinations here. They are read only to move past them
            // and are not kept.
            if (version < 20170927)
			{
				int combinationCountWIP = stream.ReadInt32();
				for (int i = 0; i < combinationCountWIP; i++)
				{
					FactoredCombination WIP = new FactoredCombination();
					WIP.Read(stream, project);
				}
			}

            mCustomCombinations.Clear();
			int customCombinationCount = stream.ReadInt32();
			for (int i = 0; i < customCombinationCount; i++)
			{
				FactoredCombination combo = makeCachedCombo();

                // Retired deflection types are mapped on load: AllowableAndDeflections becomes
                // Allowable and Deflections becomes NoDesign.
                if (combo.CombinationType == CombinationType.AllowableAndDeflections)
                {
                    DataUtilities.ModifyData(combo, x => x.CombinationType = CombinationType.Allowable);
                }
                else if (combo.CombinationType == CombinationType.Deflections)
                {
                    DataUtilities.ModifyData(combo, x => x.CombinationType = CombinationType.NoDesign);
                }
                mCustomCombinations.Add(combo);
			}

			List<BaseFactoredCombination<ServiceCase>> deprecatedCombos;
			// deprecatedCombos holds code combinations the code manager could not place in a known
			// code set. Each is rebuilt below as a custom combination that keeps its name, cases,
			// factors and ID, with " (Custom)" added to its code name.
			mCodeManager.Read(stream, project, out deprecatedCombos);
			foreach (BaseFactoredCombination<ServiceCase> dep in deprecatedCombos)
			{
				FactoredCombination converted = new FactoredCombination(dep.Name, dep.CodeName + " (Custom)", dep.CombinationType, false, dep.IncludeInAnalysis);
				foreach (var caseAndFactor in dep.CasesAndFactors)
				{
					converted.AddServiceCase(caseAndFactor.Key, caseAndFactor.Value);
				}

				// Keeping the original ID lets objects that refer to the old combination resolve
				// to the converted one.
				converted.PrivateProjectSetID(dep.ID);
				project.SetObject(converted);

				mCustomCombinations.Add(converted);
				mCachedCombinations.Add(converted);
			}

			if (deprecatedCombos.Any())
			{
				project.SetWarning("A building code set was not found in the current list.  The cases have been converted to custom factored cases.");
			}

			// Code combinations are registered and cached after the custom ones, so after Read the
			// cache order is custom, converted, then code.
			foreach (BaseFactoredCombination<ServiceCase> combo in mCodeManager.CodeCombinations)
			{
				FactoredCombination realCombo = combo as FactoredCombination;
				Debugging.AssertObject(realCombo, "code manager made unknown combo type");
				project.SetObject(realCombo);
				mCachedCombinations.Add(realCombo);
			}

			mLiveLoadReductionFactors = new List<double>();
			// Files before this version have no reduction factors, so the list stays empty.
			if (version >= 20151022)
			{
				int factorCount = stream.ReadInt16();
				for (int i = 0; i < factorCount; i++)
				{
					double factor = stream.ReadDouble();
					mLiveLoadReductionFactors.Add(factor);
				}
			}

			ReadFile.DoubleCheckVersion(stream, version);
		}

		/// <summary>
		/// Builds a lookup holding every service case, custom combination, code combination and
		/// load, so objects can be found by ID.
		/// </summary>
		public ReadReference BuildReadReference()
		{
            IEnumerable<BaseData> toAdd =
				mServiceCases
				.Concat(mCustomCombinations as IEnumerable<BaseData>)
				.Concat(mCodeManager.CodeCombinations as IEnumerable<BaseData>)
				.Concat(AllLoads);

            ReadReference readReference = new ReadReference();
			foreach(BaseData obj in toAdd)
			{
				readReference.SetObject(obj);
			}
            return readReference;
        }

		public IReadOnlyList<ServiceCase> ServiceCases { get { return mServiceCases; } }
		/// <summary>
		/// The name must be unique among cases and all combinations, generated ones included. On a
		/// clash, ErrorMsg is set and nothing is added.
		/// </summary>
		public void Add(ServiceCase sc, Change change)
		{
			ValidateAddedName(sc.Name, change);

			if(change.ErrorMsg == null)
			{
				mServiceCases.Add(sc, change);
			}
		}

		public void Remove(ServiceCase toRemove, Change change)
		{
			Remove(new List<ServiceCase> { toRemove }, change);
		}
		/// <summary>
		/// For each case in turn: custom combinations that use it are changed to drop it, and those
		/// left with no cases are deleted. Then the case is removed, its loads are removed in the
		/// Change, and code combinations are regenerated. Processing stops at the first error, so
		/// earlier cases in the list may already be gone.
		/// </summary>
		public void Remove(IEnumerable<ServiceCase> toRemoveList, Change change)
		{
			foreach (ServiceCase toRemove in toRemoveList)
			{
				IEnumerable<FactoredCombination> needChange =
					from c in mCustomCombinations
					where c.ContainsServiceCase(toRemove)
					select c;
				ModificationSet<FactoredCombination> customChanges = new ModificationSet<FactoredCombination>();
				List<FactoredCombination> customDeletes = new List<FactoredCombination>();
				foreach (FactoredCombination combo in needChange)
				{
					FactoredCombination newCombo = new FactoredCombination(combo);
					newCombo.RemoveServiceCase(toRemove);

					// A combination whose only case was the removed one would end up empty, so it
					// is deleted instead of modified.
					if(newCombo.CasesAndFactors.Any())
					{
						customChanges.Add(new ModificationPair<FactoredCombination>(combo, newCombo));
					}
					else
					{
						customDeletes.Add(combo);
					}
				}
				if (customChanges.Any())
				{
					Modify(customChanges, change);
				}
				if (change.ErrorMsg != null)
				{
					return;
				}
				if (customDeletes.Any())
				{
					Delete(customDeletes, change);
				}
				if (change.ErrorMsg != null)
				{
					return;
				}

				if (mServiceCases.Remove(toRemove, change) && change.ErrorMsg == null)
				{
					// do we want to regenerate every time we remove a service case for efficency sake?
					change.RemoveRange(toRemove.Loads);
					RegenerateCombinations(change);
				}

				if (change.ErrorMsg != null)
				{
					return;
				}
			}
		}

		/// <summary>
		/// IsUserDefined must stay the same. The name is validated only when it actually changes,
		/// so keeping a name never counts as a clash with itself.
		/// </summary>
		public void Modify(ServiceCase original, ServiceCase template, Change change)
		{
			Debugging.AssertCondition(original.IsUserDefined == template.IsUserDefined, "can not change userdefined");
			string oldName = original.Name;
			ValidateChangedName(oldName, template.Name, change);

			if(change.ErrorMsg == null)
			{
				mServiceCases.Modify(original, template, change);
				if (change.ErrorMsg == null)
				{
					RegenerateCombinations(change);
				}
			}
		}

		/// <summary>
		/// Walks the LoadSource values from Dead_Loads to LastLoadSource and filters them by
		/// CurrentServiceCaseGeneration. Each kept source gets a case named from its short name,
		/// with a number added only if needed. Any name error from Add stops the loop.
		/// </summary>
		private void CreateDefaultServiceCases(Change change, bool includeInAnalysis = false, bool includeInBuildingCode = true, bool isUserDefined = false)
		{
			for(LoadSource ls = LoadSource.Dead_Loads; ls <= LoadUtilities.LastLoadSource; ls++)
			{
				if(CurrentServiceCaseGeneration == ServiceCaseGeneration.ASCE7Skewed ||
					!LoadUtilities.IsSkewedDirectionLoadSource(ls))
				{
					if(CurrentServiceCaseGeneration != ServiceCaseGeneration.Simple ||
						ls == LoadSource.Dead_Loads ||
						ls == LoadSource.Live_Loads ||
						LoadUtilities.IsSeismic(ls) ||
						LoadUtilities.IsWind(ls))
					{
						ServiceCase sc = new ServiceCase(NextName(LoadUtilities.LoadSourceNameShort(ls), false), ls, includeInAnalysis, includeInBuildingCode, isUserDefined);
						Add(sc, change);
						if(change.ErrorMsg != null)
						{
							return;
						}
					}
				}
			}
		}
			
		/// <summary>
		/// Handles changes from the service case collection by regenerating the code combinations
		/// in a fresh Change. Each added or modified object then raises a modify notification and
		/// each removed object a delete notification. Those events are attached to the original
		/// event as cascading effects.
		/// </summary>
		private void OnEmptyServiceCase(object s, DataChangeEventArgs e)
		{
			Change change = new Change(ChangeType.Data);

			RegenerateCombinations(change);

			foreach(BaseData o in change.Added)
			{
				DataChangeEventArgs newEvent = o.NotifyModify();
				e.CascadingEffects.Add(newEvent);
			}

			foreach(BaseData o in change.Removed)
			{
				DataChangeEventArgs newEvent = o.NotifyDelete();
				e.CascadingEffects.Add(newEvent);
			}
			foreach(BaseData o in change.Modified)
			{
				DataChangeEventArgs newEvent = o.NotifyModify();
				e.CascadingEffects.Add(newEvent);
			}
		}

		/// <summary>
		/// Code combinations come first, then custom ones, as built by RebuildCombinationCache.
		/// </summary>
		public IEnumerable<FactoredCombination> FactoredCombinations { get { return mCachedCombinations; } }
		public void AddCustomCombination(FactoredCombination customCombo, Change change)
		{
			InternalAdd(customCombo, change);
			if(change.ErrorMsg == null)
			{
				RebuildCombinationCache();
			}
		}

		/// <summary>
		/// Stops at the first name error without rebuilding the cache, so combinations added before
		/// the error stay in mCustomCombinations.
		/// </summary>
		public void AddCustomCombinations(IEnumerable<FactoredCombination> combos, Change change)
		{
			foreach (FactoredCombination combo in combos)
			{
				InternalAdd(combo, change);
				if (change.ErrorMsg != null)
				{
					return;
				}
			}
			RebuildCombinationCache();
		}

		/// <summary>
		/// Copies each combination into an independent custom one named "&lt;name&gt; (custom)",
		/// with a number added only if that name is taken, then adds them all through
		/// AddCustomCombinations.
		/// </summary>
		public void ConvertToCustom(IEnumerable<FactoredCombination> cases, Change change)
		{
			List<FactoredCombination> customCombos = new List<FactoredCombination>();
			foreach (FactoredCombination fcombo in cases)
			{
				FactoredCombination usingIndividual = new FactoredCombination(fcombo);
				usingIndividual.Name = NextName(fcombo.Name + " (custom)", false);
				usingIndividual.CodeName = "Custom";
				usingIndividual.IsAutoGenerated = false;

				customCombos.Add(usingIndividual);
			}
			AddCustomCombinations(customCombos, change);
		}
		/// <summary>
		/// Each inner list is one combination. The first tuple's string is its name, and each tuple
		/// gives a service case with its factor, so every inner list needs at least one entry.
		/// Combinations left with no usable case and factor are skipped.
		/// </summary>
		public void Add(List<List<Tuple<string, ServiceCase, double>>> combinations, Change change)
		{
			List<FactoredCombination> all = new List<FactoredCombination>();
			foreach (List<Tuple<string, ServiceCase, double>> combo in combinations)
			{
				FactoredCombination code = MakeCustomCombo(combo[0].Item1, combo.Select(p => Tuple.Create(p.Item2, p.Item3)));
				if (code.CasesAndFactors.Any())
				{
					all.Add(code);
				}
			}
			AddCustomCombinations(all, change);
		}

		private FactoredCombination MakeCustomCombo(string caseName, IEnumerable<Tuple<ServiceCase, double>> casesAndFactors)
		{
			FactoredCombination customCombo = new FactoredCombination(caseName, "Custom", CombinationType.NoDesign, false, true); //won't include these in layouts because we want the individual cases instead
			foreach (Tuple<ServiceCase, double> caseAndFactor in casesAndFactors)
			{
				// Pairs with a null case or a zero factor are dropped. For example, (D, 1.2), (L,
				// 0) and (null, 1.0) leave only D with 1.2.
				if (caseAndFactor.Item1 != null && !caseAndFactor.Item2.IsZero())
				{
					customCombo.AddServiceCase(caseAndFactor.Item1, caseAndFactor.Item2);
				}
			}
			return customCombo;
		}

		/// <summary>
		/// Forces the combination into custom form, checks that it uses only known service cases,
		/// and validates its name. It is added only if no error exists yet.
		/// </summary>
		private void InternalAdd(FactoredCombination customCombo, Change change)
		{
			customCombo.CodeName = "Custom";
			customCombo.IsAutoGenerated = false;
			EnforceServiceCases(customCombo);
			
			ValidateAddedName(customCombo.Name, change);
			if (change.ErrorMsg == null)
			{
				mCustomCombinations.Add(customCombo, change);
			}
		}

		public void Modify(ModificationSet<FactoredCombination> cases, Change change)
		{
			foreach (var p in cases) { EnforceServiceCases(p.Template); }

			foreach (var names in cases.Select(p => new { OriginalName = p.Original.Name, TemplateName = p.Template.Name }).ToList())
			{
				ValidateChangedName(names.OriginalName, names.TemplateName, change);
				if (change.ErrorMsg != null)
				{
					return;
				}
			}
			mCustomCombinations.Modify(cases, change);
			if(change.ErrorMsg == null)
			{
				RebuildCombinationCache();
			}
		}

		/// <summary>
		/// Stops at the first error without rebuilding the cache.
		/// </summary>
		public void Delete(IEnumerable<FactoredCombination> cases, Change change)
		{
			foreach (FactoredCombination fcombo in cases)
			{
				mCustomCombinations.Remove(fcombo, change);
				if (change.ErrorMsg != null)
				{
					return;
				}
			}
			RebuildCombinationCache();
		}

		private void EnforceServiceCases(FactoredCombination customCombo)
		{
			// A debug assertion only. It checks that every case in the combination is one of
			// mServiceCases.
			Debugging.AssertCondition(customCombo.CasesAndFactors.All(c => mServiceCases.Contains(c.Key)), "custom combo with reference to unknown service case?");
		}

		/// <summary>
		/// Removes the current code combinations in the Change, has the code manager rebuild them,
		/// and adds each new one to the Change. Names are checked against cases and custom
		/// combinations plus the generated names already given, so a code combination never takes a
		/// name in use. A clash is handed to NameGenerator with the pattern "&lt;name&gt; (n)"
		/// starting at 1.
		/// </summary>
		private void RegenerateCombinations(Change change)
		{
			change.RemoveRange(mCodeManager.CodeCombinations);
			mCodeManager.RegenerateBuildingCodeEquations(mServiceCases, mLiveLoadReductionFactors);

			NameComparer hash = new NameComparer(GetNames(false), true);
			foreach (BaseFactoredCombination<ServiceCase> combo in mCodeManager.CodeCombinations)
			{
				combo.Name = NameGenerator.Generate(combo.Name, combo.Name + " ({0})", s => !hash.Contains(s, true), 1);
				hash.Add(combo.Name, true);
				change.Add(combo);
			}
			RebuildCombinationCache();
		}

		/// <summary>
		/// Must run after any change to custom or code combinations, because FactoredCombinations
		/// reads only this list.
		/// </summary>
		private void RebuildCombinationCache()
		{
			mCachedCombinations.Clear();
			foreach (BaseFactoredCombination<ServiceCase> combo in mCodeManager.CodeCombinations)
			{
				FactoredCombination realCombo = combo as FactoredCombination;
				Debugging.AssertObject(realCombo, "realCombo in FactoredCombinations");
				mCachedCombinations.Add(realCombo);
			}
			mCachedCombinations.AddRange(mCustomCombinations);
		}

		public IEnumerable<string> BuildingCodeNames { get { return mCodeManager.BuildingCodeNames; } }
		public bool IsCodeEnabled(string codeName) { return mCodeManager.IsBuildingCodeEnabled(codeName); }
		public void OnCriteriaModified(Change change)
		{
			RegenerateCombinations(change);
		}

		/// <summary>
		/// Disables codes first, removing their combinations in the Change, and then enables codes,
		/// adding theirs. Codes already in the requested state are skipped. RegenerateCombinations
		/// then rebuilds every code combination against the new set of active codes.
		/// </summary>
		public void ModifyActiveBldgCodes(IEnumerable<string> toEnable, IEnumerable<string> toDisable, Change change)
		{
			foreach (string code in toDisable)
			{
				if (IsCodeEnabled(code))
				{
					mCodeManager.DisableBuildingCode(code);
					change.RemoveRange(FactoredCombinations.Where(equ => equ.CodeName == code));
				}
			}
			foreach (string code in toEnable)
			{
				if (!IsCodeEnabled(code))
				{
					mCodeManager.EnableBuildingCode(code, mServiceCases, mLiveLoadReductionFactors);
					change.AddRange(mCodeManager.CodeCombinations.Where(equ => equ.CodeName == code));
				}
			}
			RegenerateCombinations(change);
		}

		/// <summary>
		/// Combinations are regenerated only when the editor returns true.
		/// </summary>
		public void ShowCombinationEditor(Change change)
		{
			if (BuildingCodes.ShowCombinationEditor())
			{
				RegenerateCombinations(change);
			}
		}

		public void AddAllSelectableObjects(List<BaseData> all)
		{
			all.AddRange(AllLoads);
		}

		public IEnumerable<Load> SelectedLoads { get { return AllLoads.Where(l => l.IsSelected); } }
		/// <summary>
		/// Builds a new list on each call, so callers can change cases while looping over the
		/// result.
		/// </summary>
		public IEnumerable<Load> AllLoads { get { return mServiceCases.SelectMany(sc => sc.Loads).ToList(); } }

		/// <summary>
		/// Always adds a number, so the first service case name is the prefix followed by a number.
		/// Only ServiceCase and FactoredCombination are supported, and any other type throws in
		/// Prefix.
		/// </summary>
		public string NextCaseName<T>() where T : BaseData
		{
			return NextName(Prefix<T>(), true);
		}
		private string NextName(string baseName, bool alwaysAddNumber)
		{
			return NextName(baseName, alwaysAddNumber, GetNames(true));
		}
		private string NextName(string baseName, bool alwaysAddNumber, IEnumerable<string> existingNames)
		{
			return NameGenerator.Generate(baseName, existingNames, nameUsage: true, alwaysAddNumber: alwaysAddNumber);
		}

		private string Prefix<T>() where T : BaseData
		{
			if (typeof(T) == typeof(ServiceCase))
			{
				return mServiceCases.NamePrefix;
			}
			if (typeof(T) == typeof(FactoredCombination))
			{
				return mCustomCombinations.NamePrefix;
			}
			throw new IXRARIXException("Add new case type?");
		}

		/// <summary>
		/// Keeps any earlier error and checks the name only when none is set yet.
		/// </summary>
		private void ValidateAddedName(string addedName, Change change)
		{
			change.ErrorMsg = change.ErrorMsg ?? ValidateAddedName(addedName);
		}
		private void ValidateChangedName(string oldName, string newName, Change change)
		{
			change.ErrorMsg = change.ErrorMsg ?? ValidateChangedName(oldName, newName);
		}
		private string ValidateChangedName(string oldName, string newName)
		{
			if (!NameComparer.AreEqual(oldName, newName, nameUsage:true))
			{
				return ValidateAddedName(newName);
			}
			return null;
		}
		/// <summary>
		/// Checks against every service case, code combination and custom combination, matching
		/// whole words only.
		/// </summary>
		private string ValidateAddedName(string name)
		{
			if (NameComparer.WouldDuplicate(GetNames(true), name, matchWholeWordOnly:true))
			{
				return "Names must be unique.";
			}
			return null;
		}

		/// <summary>
		/// The flag controls whether code combination names are included. RegenerateCombinations
		/// leaves them out because it is replacing those combinations.
		/// </summary>
		private List<string> GetNames(bool includedGenerated)
		{
			List<BaseData> all = new List<BaseData>();
			all.AddRange(mServiceCases);
			if (includedGenerated)
			{
				all.AddRange(mCodeManager.CodeCombinations);
			}
			all.AddRange(mCustomCombinations);
			return all.Select(d => d.Name).ToList();
		}

		/// <summary>
		/// Returns user-facing messages for three checks. Invalid member loads are reported once in
		/// total. Each combination whose factors are all zero gets a message, and an empty
		/// combination counts too because allZero starts true. Each valid area load that belongs to
		/// a case but has a load area of zero or less gets a message.
		/// </summary>
		public IEnumerable<string> Problems()
		{
			List<string> ret = new List<string>();
			foreach (Load load in AllLoads)
			{
				if (load is MemberLoad && load.IsValid() != null)
				{
					ret.Add("Bad beam loads exist.");
					break;
				}
			}

			foreach (FactoredCombination fc in FactoredCombinations)
			{
				bool allZero = true;
				foreach (var kvp in fc.CasesAndFactors)
				{
					if (!kvp.Value.IsZero())
					{
						allZero = false;
					}
				}
				if (allZero)
				{
					ret.Add("Case " + fc.Name + " has no cases with load factors that are not zero.  Remove them.");
				}
			}

			foreach (AreaLoad al in AllLoads.OfType<AreaLoad>())
			{
				if(al.Parent != null && al.IsValid() == null && al.LoadArea <= 0)
				{
					ret.Add(al.Name + " for case " + al.Parent.Name + " does not lie on the footing. Please delete it or move it onto the foundation.");
				}
			}

			return ret;
		}
		/// <summary>
		/// The case must be one of the manager's service cases. Code combinations are regenerated
		/// only after a successful add.
		/// </summary>
		public void AddLoad<T>(T load, LoadCase sc, Change change) where T : Load, new()
		{
			Debugging.AssertCondition(AllLoadCases.Contains(sc), "can't add load to unknown case");

			sc.AddLoad(load, change);
			if(change.ErrorMsg == null)
			{
				RegenerateCombinations(change);
			}
		}

		public void AddLoads<T>(IEnumerable<T> loads, LoadCase sc, Change change) where T : Load, new()
		{
			Debugging.AssertCondition(AllLoadCases.Contains(sc), "can't add load to unknown case");

			sc.AddLoads(loads, change);
			if (change.ErrorMsg == null)
			{
				RegenerateCombinations(change);
			}
		}

		/// <summary>
		/// Does not regenerate combinations. When the template is an all-boundaries area load, the
		/// parent case recomputes its full-boundary values. The cast to ServiceCase holds because
		/// AllLoadCases yields only service cases, as the assertion checks.
		/// </summary>
		public void ModifyLoad<T>(T original, T template, Change change) where T : Load, new()
		{
			LoadCase parent = original.Parent;
			Debugging.AssertObject(parent, "service case needed for ModifyLoad");
			Debugging.AssertCondition(AllLoadCases.Contains(parent), "can't modify load in unknown case.");

			parent.ModifyLoad(original, template, change);
			if (change.ErrorMsg != null)
			{
				return;
			}

			if (template is AreaLoad && (template as AreaLoad).Type == AreaLoad.AreaLoadType.AllBoundariesLoad)
			{
				(parent as ServiceCase).UpdateFullBoundaryValues();
			}
		}

		/// <summary>
		/// Modifications are grouped by the original load's parent case and applied one case at a
		/// time. An error stops the loop, and cases already processed keep their changes.
		/// </summary>
		public void ModifyLoads<T>(ModificationSet<T> loads, Change change) where T : Load, new()
		{
			foreach (var group in loads.GroupBy(p => p.Original.Parent))
			{
				LoadCase parent = group.Key;
				Debugging.AssertCondition(AllLoadCases.Contains(parent), "can't modify load in unknown case.");

				var rightAndWrongCase = new ModificationSet<T>(group);
				parent.ModifyLoads(rightAndWrongCase, change);
				if (change.ErrorMsg != null)
				{
					return;
				}

                if (group.Select(p => p.Template).OfType<AreaLoad>().Any(al => al.Type == AreaLoad.AreaLoadType.AllBoundariesLoad))
				{
					(parent as ServiceCase).UpdateFullBoundaryValues();
				}
			}
		}

		/// <summary>
		/// Passes the full-boundary pressure and moments to the case, then regenerates combinations
		/// if that succeeded.
		/// </summary>
		public void SetFullBoundaryLoad(ServiceCase sc, bool hasFullLoad, double pressure, double mx, double my, Func<AreaLoad, IEnumerable<IMeshArea>> geometryGenerator, Change change)
		{
			Debugging.AssertCondition(AllLoadCases.Contains(sc), "can't add load to unknown case");

			sc.SetFullBoundaryLoad(hasFullLoad, pressure, mx, my, geometryGenerator, change);
			if (change.ErrorMsg == null)
			{
				RegenerateCombinations(change);
			}
		}

		private IEnumerable<LoadCase> AllLoadCases
		{
			get
			{
				foreach (ServiceCase sc in mServiceCases)
				{
					yield return sc;
				}
			}
		}

		/// <summary>
		/// Copies a pier, member or area load onto other elements in the same case. A pier load on
		/// a column that already has one in the case is summed into the existing load. For example,
		/// Fz of 10 plus a copied Fz of 5 gives 15. Member loads merge through MergeMemberLoads,
		/// while area loads are always added as new loads. wasSuperimposed reports whether any
		/// existing load was merged.
		/// </summary>
		public void CopyLoadsToOtherObjects(LoadToObjectCopier data, Change change, out bool wasSuperimposed)
		{
			Debugging.AssertObject(data, "data sent to LoadManager.CopyLoadsToOtherObjects");
			wasSuperimposed = false;
			foreach (var set in data.PierCopySets)
			{
				PierLoad pierLoad = set.Item1;
				List<Pier> columns = set.Item2;
				if (pierLoad != null && columns != null && columns.Any())
				{
					List<PierLoad> needAdd = new List<PierLoad>();
					List<Tuple<PierLoad, PierLoad>> needAddition = new List<Tuple<PierLoad, PierLoad>>();
					foreach (Pier column in columns)
					{
						PierLoad newLoad = new PierLoad(pierLoad, column);
						// Each copy must be valid before anything in this set is added or
						// modified.
						change.ErrorMsg = newLoad.IsValid();
						if (change.ErrorMsg != null)
						{
							return;
						}

						var sameColumnLoad = pierLoad.Parent.PierLoads.Where(nl => nl.Element == column);
						if(sameColumnLoad.Any())
						{
							// Each case is expected to hold at most one pier load per column. The
							// loop adds all six force and moment components to a copy of that
							// load.
							Debugging.AssertCondition(sameColumnLoad.Count() == 1, "should only be one");
							foreach(PierLoad old in sameColumnLoad)
							{
								newLoad = new PierLoad(old);
								newLoad.Fx += pierLoad.Fx;
								newLoad.Fy += pierLoad.Fy;
								newLoad.Fz += pierLoad.Fz;
								newLoad.Mx += pierLoad.Mx;
								newLoad.My += pierLoad.My;
								newLoad.Mz += pierLoad.Mz;

								needAddition.Add(new Tuple<PierLoad, PierLoad>(old, newLoad));

							}
						}
						else
						{
							needAdd.Add(newLoad);
						}
					}
					if(needAdd.Count > 0)
					{
						AddLoads(needAdd, pierLoad.Parent, change);
					}

					if(needAddition.Count > 0)
					{
						foreach(var tup in needAddition)
						{
							ModifyLoad(tup.Item1, tup.Item2, change);
							if (change.ErrorMsg != null)
							{
								return;
							}
							wasSuperimposed = true;
						}
					}
				}
			}
			foreach (var set in data.MemberCopySets)
			{
				MemberLoad memberLoad = set.Item1;
				List<Member> members = set.Item2;
				if (memberLoad != null && members != null && members.Any())
				{
					foreach (Member member in members)
					{
						MemberLoad newLoad = new MemberLoad(memberLoad);
						newLoad.Element = member;
						change.ErrorMsg = newLoad.IsValid();
						if (change.ErrorMsg != null)
						{
							return;
						}

						if(MergeMemberLoads(newLoad, change))
						{
							wasSuperimposed = true;
						}

					}
				}
			}

			foreach (var set in data.AreaCopySets)
			{
				AreaLoad areaLoad = set.Item1;
				List<Area> areas = set.Item2;
				if (areaLoad != null && areas != null && areas.Any())
				{
					List<AreaLoad> needAdd = new List<AreaLoad>();
					foreach (Area area in areas)
					{
						AreaLoad newLoad = new AreaLoad(areaLoad, area);
						change.ErrorMsg = newLoad.IsValid();
						if (change.ErrorMsg != null)
						{
							return;
						}
						needAdd.Add(newLoad);
					}
					AddLoads(needAdd, areaLoad.Parent, change);
				}
			}
		}

		/// <summary>
		/// Copies the given loads into each destination case in the order pier, member, then area,
		/// and each stage runs only if no error exists yet. Pier and member loads on an element
		/// that already has one in the destination are summed into that load. Area loads are added
		/// as new copies.
		/// </summary>
		public void CopyLoadsToOtherCases(IEnumerable<Load> loads, List<ServiceCase> toCases, Change change, out bool wasSuperimposed)
		{
			Debugging.AssertObject(toCases, "data sent to LoadManager.CopyLoadsToOtherCases");
			wasSuperimposed = false;
			foreach (ServiceCase dest in toCases)
			{
				List<PierLoad> needAdd = loads.Select(l => l as PierLoad).Where(l => l != null).Select(nl => new PierLoad(nl)).ToList();
				if (needAdd.Any())
				{
					List<PierLoad> needAddAsNew = new List<PierLoad>();
					List<Tuple<PierLoad, PierLoad>> needAddition = new List<Tuple<PierLoad, PierLoad>>();
					foreach (var nl in needAdd)
					{
						PierLoad newLoad = new PierLoad(nl);
						newLoad.Parent = dest;
						var sameColumnLoad = dest.PierLoads.Where(nol => nol.Element == nl.Element);
						if (sameColumnLoad.Any())
						{
							Debugging.AssertCondition(sameColumnLoad.Count() == 1, "should only be one");
							foreach (PierLoad old in sameColumnLoad)
							{
								newLoad = new PierLoad(old);
								newLoad.Fx += nl.Fx;
								newLoad.Fy += nl.Fy;
								newLoad.Fz += nl.Fz;
								newLoad.Mx += nl.Mx;
								newLoad.My += nl.My;
								newLoad.Mz += nl.Mz;

								needAddition.Add(new Tuple<PierLoad, PierLoad>(old, newLoad));
							}
						}
						else
						{
							needAddAsNew.Add(nl);
						}
					}
					if (needAddAsNew.Count > 0)
					{
						AddLoads(needAddAsNew, dest, change);
					}

					if (needAddition.Count > 0)
					{
						foreach (var tup in needAddition)
						{
							ModifyLoad(tup.Item1, tup.Item2, change);
							if (change.ErrorMsg != null)
							{
								return;
							}
							wasSuperimposed = true;
						}
					}
				}
				if (change.ErrorMsg == null)
				{
					// Each copy is given the destination as its parent before validation, so
					// MergeMemberLoads looks for an existing load in that case.
					List<MemberLoad> needAdd2 = loads.Select(l => l as MemberLoad).Where(l => l != null).Select(nl => new MemberLoad(nl)).ToList();
					if (needAdd2.Any())
					{
						foreach (var nl in needAdd2)
						{
							MemberLoad newLoad = new MemberLoad(nl);
							newLoad.Parent = dest;
							change.ErrorMsg = newLoad.IsValid();
							if (change.ErrorMsg != null)
							{
								return;
							}

							if (MergeMemberLoads(newLoad, change))
							{
								wasSuperimposed = true;
							}
						}
					}

					if (change.ErrorMsg == null)
					{
						List<AreaLoad> needAdd3 = loads.Select(l => l as AreaLoad).Where(l => l != null).Select(nl => new AreaLoad(nl)).ToList();
						if (needAdd3.Any())
						{
							AddLoads(needAdd3, dest, change);
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks in the new load's case for a member load on the same element. If one exists, the
		/// new load absorbs it with Add and then replaces it through ModifyLoad, and the method
		/// returns true. Otherwise the load is added as new and the method returns false. It also
		/// returns false when the modification fails.
		/// </summary>
		private bool MergeMemberLoads(MemberLoad newLoad, Change change)
		{
			LoadCase sc = newLoad.Parent;
			List<MemberLoad> needAdd = new List<MemberLoad>();
			List<Tuple<MemberLoad, MemberLoad>> needAddition = new List<Tuple<MemberLoad, MemberLoad>>();
			var sameMemberLoad = sc.MemberLoads.Where(mol => mol.Element == newLoad.Element);
			if (sameMemberLoad.Any())
			{
				Debugging.AssertCondition(sameMemberLoad.Count() == 1, "should only be one");
				foreach (MemberLoad old in sameMemberLoad)
				{
					newLoad.Add(old);

					needAddition.Add(Tuple.Create(old, newLoad));

				}
			}
			else
			{
				needAdd.Add(newLoad);
			}
			bool wasSuperimposed = false;
			if (needAdd.Count > 0)
			{
				AddLoads(needAdd, sc, change);
			}

			if (needAddition.Count > 0)
			{
				foreach (var tup in needAddition)
				{
					ModifyLoad(tup.Item1, tup.Item2, change);
					if (change.ErrorMsg != null)
					{
						return false;
					}

					wasSuperimposed = true;
				}
			}

			return wasSuperimposed;
		}


		/// <summary>
		/// Shifts area load centres by moveX and moveY in the plane, leaving the third coordinate
		/// unchanged.
		/// </summary>
		public void Move(bool onlySelected, double moveX, double moveY, Change change)
		{
			Move(onlySelected, c => c.WithAdd(moveX, moveY, 0), change);
		}
		/// <summary>
		/// Rotates area load centres by angle about aboutPoint around the global Z axis.
		/// </summary>
		public void Rotate(IPoint3D aboutPoint, double angle, bool onlySelected, Change change)
		{
			Move(onlySelected, c => c.WithRotateAbout(aboutPoint, angle, Vector3D.GlobalZ), change);
		}
		/// <summary>
		/// Only area loads that are neither full-boundary nor full-foundation loads move. When
		/// onlySelected is false, every such load moves. Each is replaced through ModifyLoads by a
		/// copy with the new centre.
		/// </summary>
		private void Move(bool onlySelected, Func<IPoint3D, IPoint3D> newCenter, Change change)
		{
			ModificationSet<AreaLoad> needsMoved = ModificationSet.ToModificationSet(ServiceCases
				.SelectMany(sc => sc.AreaLoads)
				.Where(al => !al.IsFullBoundaryLoad && !al.IsFullFoundationLoad)
				.Where(load => load.IsSelected || !onlySelected)
				.Select(load => ModificationPair.Create(load, new AreaLoad(load) { Center = newCenter(load.Center) })));
			if (needsMoved.Any())
			{
				ModifyLoads(needsMoved, change);
			}
		}

		private class FactoredCombinationCollection : CaseCollection<FactoredCombination>
		{
			public FactoredCombinationCollection()
				: base("Custom Combination", "Factored Combination")
			{
			}

			public override void Modify(FactoredCombination original, FactoredCombination template, Change change)
			{
				if (ValidateCustom(original, template, change))
				{
					base.Modify(original, template, change);
				}
			}

			public override void Modify(ModificationSet<FactoredCombination> data, Change change)
			{
				// All stops at the first failed pair, leaving that pair's message in ErrorMsg and
				// changing nothing.
				if (data.All(p => ValidateCustom(p.Original, p.Template, change)))
				{
					base.Modify(data, change);
				}
			}

			private static bool ValidateCustom(FactoredCombination original, FactoredCombination template, Change change)
			{
				Debugging.AssertObject(original, "original sent to FactoredCombinationCollection.Modify");
				Debugging.AssertObject(template, "template sent to FactoredCombinationCollection.Modify");
				if (original.IsAutoGenerated != template.IsAutoGenerated)
				{
					change.ErrorMsg = "Factored combinations cases can't change from autogenerated to custom (or vice versa).";
					return false;
				}
				if (template.IsAutoGenerated)
				{
					change.ErrorMsg = "Only custom factored combinations can be modified.";
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Base for both case collections. It stores the default name prefix, and its Validate
		/// returns null for every pair.
		/// </summary>
		private class CaseCollection<T> : ManagingCollection<T>, IManagingCollection where T : BaseData, new()
		{
			private readonly string mDefaultPrefix;

			public CaseCollection(string name)
				: base(name)
			{
				mDefaultPrefix = name;
			}

			protected CaseCollection(string prefix, string name)
				: base(name)
			{
				mDefaultPrefix = prefix;
			}

			protected override string DefaultPrefix
			{
				get { return mDefaultPrefix; }
			}

			protected override string Validate(T iObject, T jObject)
			{
				return null;
			}
		}

		/// <summary>
		/// Service case collection that rejects changes to IsUserDefined. It forwards reference
		/// notifications only when a case has been modified and is now empty.
		/// </summary>
		private class ServiceCaseCollection : CaseCollection<ServiceCase>
		{
			public ServiceCaseCollection()
				: base("Service Case", "Service Case")
			{
			}

			public override void Modify(ServiceCase original, ServiceCase template, Change change)
			{
				if (CheckTypeChange(original, template, change))
				{
					base.Modify(original, template, change);
				}
			}

			public override void Modify(ModificationSet<ServiceCase> data, Change change)
			{
				if (data.All(p => CheckTypeChange(p.Original, p.Template, change)))
				{
					base.Modify(data, change);
				}
			}

			private bool CheckTypeChange(ServiceCase original, ServiceCase template, Change change)
			{
				Debugging.AssertObject(original, "original sent to ServiceCaseCollection.Modify");
				Debugging.AssertObject(template, "template sent to ServiceCaseCollection.Modify");
				if (original.IsUserDefined != template.IsUserDefined)
				{
					change.ErrorMsg = "Service cases can't change from user defined to custom (or vice versa).";
					return false;
				}
				return true;
			}

			protected override string Validate(ServiceCase iObject, ServiceCase jObject)
			{
				return null;
			}

			protected override void OnReferenceNotification(object sender, DataChangeEventArgs args)
			{
				ServiceCase sc = sender as ServiceCase;
				// Only a modification that leaves a service case empty is passed on through
				// NotifyModify. Other notifications are ignored here.
				if (sc != null && args.State == DataState.Modified && sc.IsEmpty)
				{
					NotifyModify(args);
				}
			}
		}
	}
}
