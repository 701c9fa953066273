/*
 * Script commands that edit a foundation model by name: slab reinforcement, piles, piers, grade
 * beams, walls, wall and beam endpoints, service cases and rectangular area loads. Most edits take
 * the same path: CheckCancel, a lookup by name, a copy made with the type's copy constructor,
 * changes to that copy through a lambda, and one controller call that receives the old and new
 * object together. Add commands that take more than a point first let the controller add a default
 * object, then take the last entry of the project's list and modify it the same way. Every command
 * answers with a string: an error text, a not-found message, or a short status such as "Modified".
 * Numeric inputs pass through Conv or ConvLL before they reach the model.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Mesher;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.TwoD;

using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Plates.Concrete;
using static IXRARIX.Core.Interfaces.IPoint3DExtensions;
using static IXRARIX.Core.Utility.MoreLinq;
using static IXRARIX.Data.Materials.MaterialDatabase;


namespace IXRARIX.VisualFoundation.Management
{	
	public partial class VFScript : IScript
	{
		/// <summary>
		/// Each (size, spacing) pair becomes one candidate bar set. The first pair whose size
		/// Rebar.Parse rejects ends the command with that error, before the controller is called.
		/// With no pairs, the optimization set list is empty.
		/// </summary>
		public string DoubleMat_Optimize(string slab, bool topXTop, double topCover, bool bottomXTop, double bottomCover
			, params (string size, double spacing)[] barPatterns)
		{
			return ModifyReinforcing(slab, s =>
			{
				var newBarSets = new List<(string, SlabRebarSet)>();
				foreach(var barPattern in barPatterns)
				{
					// Return<T> converts implicitly from both an error string and a value, so
					// GetSet and these lambdas can return either one.
					var set = GetSet(barPattern.size, barPattern.spacing);
					if(set.Error != null)
						return set.Error;

					// Error was checked just above, so ValueOrThrow returns the set here.
					newBarSets.Add((barPattern.size, set.ValueOrThrow()));
				}

				// Two mats, optimized over the given bar patterns at every location; the single-mat
				// bar layer setting is carried over.
				return new SlabReinforcement(false, topXTop, bottomXTop, s.AreSingleMatXBarsTopLayer, DesignApproach.Optimize, new OptimizationSets(newBarSets.Select(b => b.Item2)), Conv(ETUnit.LENGTH_SMALL_UNIT, topCover), Conv(ETUnit.LENGTH_SMALL_UNIT, bottomCover));
			});
		}
		
		/// <summary>
		/// The first constructor argument true selects a single mat. The two-mat layer flags, the
		/// two-mat bar patterns and TwoMatTopCover are copied from the current reinforcement, so
		/// they survive the switch. Only the single X and Y patterns, the X layer flag and the
		/// bottom cover come from the arguments.
		/// </summary>
		public string SingleMat_Specify(string slab, bool xBarsTop, double bottomCover, string xSize, double xSpacing, string ySize, double ySpacing)
		{
			return ModifyReinforcing(slab, s =>
			{
				var xSet = GetSet(xSize, xSpacing);
				if(xSet.Error != null) return xSet.Error;
				
				var ySet = GetSet(ySize, ySpacing);
				if(ySet.Error != null) return ySet.Error;

				// OptimizationSets takes bottom X, bottom Y, top X, top Y, single X and single Y
				// in that order, as the s.BarPatterns names passed here show.
				return new SlabReinforcement(true, s.AreTopMatXBarsTopLayer, s.AreBottomMatXBarsTopLayer, xBarsTop, DesignApproach.Specify, new OptimizationSets(s.BarPatterns.BottomX, s.BarPatterns.BottomY, s.BarPatterns.TopX, s.BarPatterns.TopY, new[] { xSet.Item }, new[] { ySet.Item }), s.TwoMatTopCover, Conv(ETUnit.LENGTH_SMALL_UNIT, bottomCover));
			});
		}
		
		/// <summary>
		/// The four sets are checked in the order top X, top Y, bottom X, bottom Y, and the first
		/// unknown size is the error returned. The single-mat patterns and the single-mat X layer
		/// flag are kept from the current reinforcement.
		/// </summary>
		public string DoubleMat_Specify(string slab, bool topXTop, double topCover, bool bottomXTop, double bottomCover
			, string topXSize, double topXSpacing, string topYSize, double topYSpacing
			, string bottomXSize, double bottomXSpacing, string bottomYSize, double bottomYSpacing)
		{
			return ModifyReinforcing(slab, s =>
			{
				var topXSet = GetSet(topXSize, topXSpacing);
				if(topXSet.Error != null) return topXSet.Error;
				
				var topYSet = GetSet(topYSize, topYSpacing);
				if(topYSet.Error != null) return topYSet.Error;
				
				var bottomXSet = GetSet(bottomXSize, bottomXSpacing);
				if(bottomXSet.Error != null) return bottomXSet.Error;
				
				var bottomYSet = GetSet(bottomYSize, bottomYSpacing);
				if(bottomYSet.Error != null) return bottomYSet.Error;

				// The constructor takes the bottom sets before the top ones, which is the reverse
				// of this method's parameter order.
				return new SlabReinforcement(false, topXTop, bottomXTop, s.AreSingleMatXBarsTopLayer, DesignApproach.Specify, new OptimizationSets(new[] { bottomXSet.Item }, new[] { bottomYSet.Item }, new[] { topXSet.Item }, new[] { topYSet.Item }, s.BarPatterns.SingleX, s.BarPatterns.SingleY), Conv(ETUnit.LENGTH_SMALL_UNIT, topCover), Conv(ETUnit.LENGTH_SMALL_UNIT, bottomCover));
			});
		}

		
		/// <summary>
		/// The lambda receives the slab's current reinforcement and returns either a replacement or
		/// an error. On an error, the text is returned and the controller is not called. Otherwise
		/// the slab is copied with the new reinforcement, and the controller receives the found
		/// slab as the before state and the copy as the after state.
		/// </summary>
		private string ModifyReinforcing(string slab, Func<SlabReinforcement, Return<SlabReinforcement>> mod)
		{
			CheckCancel();
			var foundSlab = FindSlab(slab);
			if(foundSlab == null) return CouldntFind(slab);
		
			var reinf = mod(foundSlab.SlabReinforcement);
			if(reinf.Error != null) return reinf.Error;

			var newSlab = new Area(foundSlab) { SlabReinforcement = reinf };
			if(!VF.Controller.ModifyReinforcingParameters(ModificationSet.Create(foundSlab, newSlab))) return "Failed";
		
			return "Modified";
		}

		/// <summary>
		/// Rebar.Parse yields no value for an unknown size name. In that case the not-found text,
		/// with the list of valid sizes, is returned in place of a set. The spacing goes through
		/// Conv with the small length unit.
		/// </summary>
		private Return<SlabRebarSet> GetSet(string size, double spacing)
		{
			var rebarSize = Rebar.Parse(size);
			if(!rebarSize.HasValue)
				return CouldntFindRebar(size);

			return new SlabRebarSet(rebarSize.Value, Conv(ETUnit.LENGTH_SMALL_UNIT, spacing));
		}
		
		private string CouldntFindRebar(string size)
		{
			// The hint names every size in Rebar.Sizes by RebarSizeName, formatted by Print.
			return CouldntFind(size) + " Use one of the following:\n"+  Print(Rebar.Sizes.Select(Rebar.RebarSizeName));
		}

		/// <summary>
		/// The callers treat a null result from Find as no slab of that name among
		/// Project.Model.Areas.
		/// </summary>
		private static Area FindSlab(string name)
		{
			return Find(name, Project.Model.Areas);
		}

		public List<string> Piles()
		{
			return List(Project.Model.Piles);
		}
		
		/// <summary>
		/// Both coordinates go through ConvLL. AddMessage builds the reply from the controller's
		/// success flag and the pile list.
		/// </summary>
		public string AddPile(double x, double y)
		{
			CheckCancel();
			return AddPileMsg(VF.Controller.AddPile(new Point3D(ConvLL(x), ConvLL(y))));
		}
		
		public string AddPile(Location location)
		{
			return AddPile(location.X, location.Y);
		}
		
		/// <summary>
		/// Two controller calls are made: AddPile places a default pile, then ModifyPiles applies
		/// the name, length, angle, section and material. If the shape or material is not found,
		/// the command returns the not-found text without removing the pile that the first call
		/// added.
		/// </summary>
		public string AddPile(string name, double x, double y, double length, string shape
			, double theta, string material)
		{
			CheckCancel();
			if(!VF.Controller.AddPile(new Point3D(ConvLL(x), ConvLL(y))))
				return AddPileMsg(false);
			
			// The pile just added is taken as the last entry of Project.Piles. It is copied,
			// edited and sent back as a modification of itself.
			var pile = Project.Piles.Last();
			var newPile = new Pile(pile);

			// A null name keeps the name the pile received when it was added.
			if(name != null) newPile.Name = name;
			newPile.Length = ConvLL(length);
			newPile.Theta = Conv(ETUnit.ANGLE_UNIT, theta);
			// Only shapes of the section database are found, by name (case and spaces ignored).
			var section = ShapeDatabase.DB.FindShape(shape, true, true);
			if(section == null) return CouldntFind(shape);
			newPile.Section = section;
			
			// Any material type is accepted for a pile. SetPierMaterial, by contrast, accepts only
			// concrete.
			var mat = MaterialDatabase.DB.FindMaterial(material);
			if(mat == null) return CouldntFind(material);
			newPile.Material = mat;

			return AddPileMsg(VF.Controller.ModifyPiles(ModificationSet.Create(pile, newPile)));
		}
		
		public string AddPile(string name, Location location, double length, string shape
			, double theta, string material)
		{
			return AddPile(name, location.X, location.Y, length, shape, theta, material);
		}
		
		
		public string SetPileStiffness(string pile, double k)
		{
			return ModifyPile(pile, p =>
			{
				// Setting a stiffness makes it the pile's own, so the value is used.
				p.CustomStiffness = true;
				p.Stiffness = k;
			});
		}
		
		/// <summary>
		/// Only the flag is cleared; the stored Stiffness value stays on the pile.
		/// </summary>
		public string SetPileRigid(string pile)
		{
			return ModifyPile(pile, p =>
			{
				p.CustomStiffness = false;
			});
		}
		
		
		public string RefinePile(string pile, double offset, double startLength, double endLength)
		{
			return ModifyPile(pile, p => p.Refinement = GetRefine(offset, startLength, endLength));
		}
		
		/// <summary>
		/// The offset and the start and end lengths each go through Conv with the small length
		/// unit. UnRefinePile and UnRefinePier clear the refinement by setting it to null.
		/// </summary>
		private MeshRefinement GetRefine(double offset, double startLength, double endLength)
		{
			return new MeshRefinement(Conv(ETUnit.LENGTH_SMALL_UNIT, offset),
				Conv(ETUnit.LENGTH_SMALL_UNIT, startLength), Conv(ETUnit.LENGTH_SMALL_UNIT, endLength));
		}

		
		public string UnRefinePile(string pile)
		{
			return ModifyPile(pile, p => p.Refinement = null);
		}
		
		/// <summary>
		/// Each of the three capacity commands replaces CapacityType with one fixed value: tension
		/// only, compression only, or both.
		/// </summary>
		public string SetPileTensionOnly(string pile)
		{
			return ModifyPile(pile, p => p.CapacityType = PileCapacity.TensionOnly);
		}
		
		public string SetPileCompressionOnly(string pile)
		{
			return ModifyPile(pile, p => p.CapacityType = PileCapacity.CompressionOnly);
		}
		
		public string SetPileTwoWay(string pile)
		{
			return ModifyPile(pile, p =>
			{
				p.CapacityType = PileCapacity.TensionAndCompression;
			});
		}
		
		
		public string MovePileTo(string pile, double x, double y)
		{
			// The coordinates are absolute. MovePileBy, below, adds the converted offsets instead;
			// for example, a pile at X = 10 moved by dx = 2 ends at 10 + ConvLL(2).
			return ModifyPile(pile, p => { p.X = ConvLL(x); p.Y = ConvLL(y); });
		}
		
		public string MovePileTo(string pile, Location location)
		{
			return MovePileTo(pile, location.X, location.Y);
		}
		
		public string MovePileBy(string pile, double dx, double dy)
		{
			return ModifyPile(pile, p => { p.X += ConvLL(dx); p.Y += ConvLL(dy); });
		}
		
		
		/// <summary>
		/// The lambda edits a copy, so the found pile is left as it is and can serve as the before
		/// state. This overload has no error path: a refused change comes back as "Failed".
		/// </summary>
		private string ModifyPile(string pile, Action<Pile> mod)
		{
			CheckCancel();
			var foundPile = FindPile(pile);
			if(foundPile == null) return CouldntFind(pile);
		
			var newPile = new Pile(foundPile);
			mod(newPile);
			
			if(!VF.Controller.ModifyPiles(ModificationSet.Create(foundPile, newPile))) return "Failed";
		
			return "Modified";
		}
		
		
		private static Pile FindPile(string name)
		{
			return Find(name, Project.Model.Piles);
		}
		
		private static string AddPileMsg(bool added)
		{
			return AddMessage(added, Project.Model.Piles);
		}

		
		
		public List<string> Piers()
		{
			return List(Project.Model.Piers);
		}
		
		public string AddPier(double x, double y)
		{
			CheckCancel();
			return AddPierMsg(VF.Controller.AddPier(new Point3D(ConvLL(x), ConvLL(y))));
		}
		
		public string AddPier(Location location)
		{
			return AddPier(location.X, location.Y);
		}
		
		
		/// <summary>
		/// The new name is assigned without any check against the names of other piers.
		/// </summary>
		public string NamePier(string currentName, string newName)
		{
			return ModifyPier(currentName, p => { p.Name = newName; });
		}
		
		
		/// <summary>
		/// A square uses only Width, a rectangle uses Width for X and Height for Y, and the circle
		/// and octagon use Radius. Fields the chosen shape does not set keep their earlier values.
		/// </summary>
		public string SquarePierSize(string pier, double size)
		{
			return ModifyPier(pier, p => { p.Shape = PierShape.Square; p.Width = Conv(ETUnit.LENGTH_SMALL_UNIT, size); });
		}
		
		public string RectanglePierSize(string pier, double sizeX, double sizeY)
		{
			return ModifyPier(pier, p => { p.Shape = PierShape.Rectangle; p.Width = Conv(ETUnit.LENGTH_SMALL_UNIT, sizeX); p.Height = Conv(ETUnit.LENGTH_SMALL_UNIT, sizeY); });
		}
		
		public string CirclePierSize(string pier, double radius)
		{
			return ModifyPier(pier, p => { p.Shape = PierShape.Circle; p.Radius = Conv(ETUnit.LENGTH_SMALL_UNIT, radius); });
		}

		public string OctagonPierSize(string pier, double radius)
		{
			return ModifyPier(pier, p => { p.Shape = PierShape.Octagon; p.Radius = Conv(ETUnit.LENGTH_SMALL_UNIT, radius); });
		}
		
		
		public string SetPierHeight(string pier, double height)
		{
			return ModifyPier(pier, p => p.Length = ConvLL(height));
		}
		
		/// <summary>
		/// This uses the Func overload of ModifyPier. Returning null means success, while a
		/// returned text aborts the command.
		/// </summary>
		public string SetPierMaterial(string pier, string material)
		{
			return ModifyPier(pier, p =>
			{
				// The `as` cast turns a material that is found but not concrete into null, so it
				// gets the same not-found reply as an unknown name.
				var mat = MaterialDatabase.DB.FindMaterial(material) as Concrete;
				// An unknown or not concrete material ends the command before the pier is modified.
				if(mat == null) return CouldntFind(material);
				
				p.Material = mat;
				return null;
			});
		}
		
		public string SetPierTheta(string pier, double theta)
		{
			return ModifyPier(pier, p => p.Theta = Conv(ETUnit.ANGLE_UNIT, theta));
		}
		
		public string SetPierSelfWeight(string pier, bool includeWeight)
		{
			return ModifyPier(pier, p => p.NeedSelfWeight = includeWeight);
		}
		
		
		public string RefinePier(string pier, double offset, double startLength, double endLength)
		{
			return ModifyPier(pier, p => p.Refinement = GetRefine(offset, startLength, endLength));
		}
		
		public string UnRefinePier(string pier)
		{
			return ModifyPier(pier, p => p.Refinement = null);
		}
		
		
		public string MovePierTo(string pier, double x, double y)
		{
			return ModifyPier(pier, p => { p.X = ConvLL(x); p.Y = ConvLL(y); });
		}
		
		public string MovePierTo(string pier, Location location)
		{
			return MovePierTo(pier, location.X, location.Y);
		}
		
		public string MovePierBy(string pier, double dx, double dy)
		{
			return ModifyPier(pier, p => { p.X += ConvLL(dx); p.Y += ConvLL(dy); });
		}
		
		
		/// <summary>
		/// The Action is wrapped into a Func that returns null, so both overloads share one path.
		/// </summary>
		private string ModifyPier(string pier, Action<Pier> mod)
		{
			return ModifyPier(pier, p => { mod(p); return null; });
		}
		
		/// <summary>
		/// A non-null string from the lambda is returned before the controller is called, so the
		/// model is left unchanged.
		/// </summary>
		private string ModifyPier(string pier, Func<Pier,string> mod)
		{
			CheckCancel();
			var foundPier = FindPier(pier);
			if(foundPier == null) return CouldntFind(pier);
		
			var newPier = new Pier(foundPier);
			var error = mod(newPier);
			if(error != null) return error;
			
			if(!VF.Controller.ModifyPiers(ModificationSet.Create(foundPier, newPier))) return "Failed";
		
			return "Modified";
		}
		
		
		private static Pier FindPier(string name)
		{
			return Find(name, Project.Model.Piers);
		}
		
		private static string AddPierMsg(bool added)
		{
			return AddMessage(added, Project.Model.Piers);
		}

		
		
		public List<string> Beams()
		{
			return List(Project.Model.GradeBeams);
		}
		
		public string AddBeam(double xStart, double yStart, double xEnd, double yEnd)
		{
			CheckCancel();
			// Both end points go through ConvLL. The controller's success flag becomes the reply
			// through AddMessage and the grade beam list.
			return AddBeamMsg(VF.Controller.AddGradeBeam(new Point3D(ConvLL(xStart), ConvLL(yStart))
				, new Point3D(ConvLL(xEnd), ConvLL(yEnd))));
		}
		
		public string AddBeam(Location start, Location end)
		{
			return AddBeam(start.X, start.Y, end.X, end.Y);
		}
		
		/// <summary>
		/// This follows the same add-then-modify order as AddPile. Depth is stored as Height and
		/// width as Width, both converted with the small length unit.
		/// </summary>
		public string AddBeam(string name, double xS, double yS, double xE, double yE, double depth, double width
			, bool includeSelfWeight)
		{
			CheckCancel();
			if(!VF.Controller.AddGradeBeam(new Point3D(ConvLL(xS), ConvLL(yS)), new Point3D(ConvLL(xE), ConvLL(yE))))
				return AddBeamMsg(false);
			
			// The newly added beam is taken as the last entry of Project.GradeBeams.
			var beam = Project.GradeBeams.Last();
			var newBeam = new Member(beam);

			if(name != null) newBeam.Name = name;
			newBeam.Height = Conv(ETUnit.LENGTH_SMALL_UNIT, depth);
			newBeam.Width = Conv(ETUnit.LENGTH_SMALL_UNIT, width);
			newBeam.NeedSelfWeight = includeSelfWeight;

			return AddBeamMsg(VF.Controller.ModifyGradeBeams(ModificationSet.Create(beam, newBeam)));
		}
		
		public string AddBeam(string name, Location start, Location end, double depth, double width, bool includeSelfWeight)
		{
			return AddBeam(name, start.X, start.Y, end.X, end.Y, depth, width, includeSelfWeight);
		}
		
		public string BeamSubgradeModulus(string beam, double increment)
		{
			// ModifySubgrade is turned on together with the increment, which is converted with the
			// density unit.
			return ModifyBeam(beam, b => { b.ModifySubgrade = true; b.SubgradeIncrement = Conv(ETUnit.DENSITY_UNIT, increment); });
		}
		
		public string SetBeamTopFlush(string beam)
		{
			// Top flush maps to the beam dropped below the concrete model. The bottom flush
			// command maps to the beam raised above it.
			return ModifyBeam(beam, b => b.GradeBeamOffsetType = ETBeamOffset.DropppedBelowConcreteModel);
		}
		
		public string SetBeamCentered(string beam)
		{
			return ModifyBeam(beam, b => b.GradeBeamOffsetType = ETBeamOffset.CenteredOnConcreteModel);
		}
		
		public string SetBeamBottomFlush(string beam)
		{
			return ModifyBeam(beam, b => b.GradeBeamOffsetType = ETBeamOffset.RaisedAboveConcreteModel);
		}
		
		
		
		/// <summary>
		/// Beams and walls are both Member objects, but this searches only Project.Model.GradeBeams
		/// and submits through ModifyGradeBeams. A wall name therefore gets the not-found reply
		/// here.
		/// </summary>
		private string ModifyBeam(string beam, Action<Member> mod)
		{
			CheckCancel();
			var foundBeam = FindBeam(beam);
			if(foundBeam == null) return CouldntFind(beam);
		
			var newBeam = new Member(foundBeam);
			mod(newBeam);
			
			if(!VF.Controller.ModifyGradeBeams(ModificationSet.Create(foundBeam, newBeam))) return "Failed";
		
			return "Modified";
		}
		
		private static Member FindBeam(string name)
		{
			return Find(name, Project.Model.GradeBeams);
		}
		
		private static string AddBeamMsg(bool added)
		{
			return AddMessage(added, Project.Model.GradeBeams);
		}

		
		
		public List<string> Walls()
		{
			return List(Project.Model.Walls);
		}
		
		public string AddWall(double xStart, double yStart, double xEnd, double yEnd)
		{
			CheckCancel();
			return AddWallMsg(VF.Controller.AddWall(new Point3D(ConvLL(xStart), ConvLL(yStart))
				, new Point3D(ConvLL(xEnd), ConvLL(yEnd))));
		}
		
		public string AddWall(Location start, Location end)
		{
			return AddWall(start.X, start.Y, end.X, end.Y);
		}
		
		/// <summary>
		/// Wall height goes through ConvLL, while thickness uses the small length unit. Grade beam
		/// depth, by comparison, is converted with the small length unit.
		/// </summary>
		public string AddWall(string name, double xS, double yS, double xE, double yE, double height, double thickness
			, bool includeSelfWeight)
		{
			CheckCancel();
			if(!VF.Controller.AddWall(new Point3D(ConvLL(xS), ConvLL(yS)), new Point3D(ConvLL(xE), ConvLL(yE))))
				return AddWallMsg(false);
			
			// The newly added wall is taken as the last entry of Project.Walls.
			var wall = Project.Walls.Last();
			var newWall = new Member(wall);

			if(name != null) newWall.Name = name;
			newWall.Height = ConvLL(height);
			newWall.Width = Conv(ETUnit.LENGTH_SMALL_UNIT, thickness);
			newWall.NeedSelfWeight = includeSelfWeight;

			return AddWallMsg(VF.Controller.ModifyWalls(ModificationSet.Create(wall, newWall)));
		}
		
		public string AddWall(string name, Location start, Location end, double height, double thickness
			, bool includeSelfWeight)
		{
			return AddWall(name, start.X, start.Y, end.X, end.Y, height, thickness, includeSelfWeight);
		}
		
		public string WallSubgradeModulus(string wall, double increment)
		{
			return ModifyWall(wall, b => { b.ModifySubgrade = true; b.SubgradeIncrement = Conv(ETUnit.DENSITY_UNIT, increment); });
		}
		
		/// <summary>
		/// This searches only the walls and submits through ModifyWalls, mirroring ModifyBeam.
		/// </summary>
		private string ModifyWall(string wall, Action<Member> mod)
		{
			CheckCancel();
			var foundWall = FindWall(wall);
			if(foundWall == null) return CouldntFind(wall);
		
			var newWall = new Member(foundWall);
			mod(newWall);
			
			if(!VF.Controller.ModifyWalls(ModificationSet.Create(foundWall, newWall))) return "Failed";
		
			return "Modified";
		}
		
		private static Member FindWall(string name)
		{
			return Find(name, Project.Model.Walls);
		}
		
		private static string AddWallMsg(bool added)
		{
			return AddMessage(added, Project.Model.Walls);
		}





		public string MoveLineTo(string wallOrBeam, double xS, double yS, double xE, double yE)
		{
			return MoveLineTo(wallOrBeam, new Location(xS, yS), new Location(xE, yE));
		}
		
		public string MoveLineTo(string wallOrBeam, Location start, Location end)
		{
			return MoveMember(wallOrBeam, start, end);
		}
		
		/// <summary>
		/// The same vector, with zero Z, is added to both end nodes, so the member keeps its length
		/// and direction. Both node moves are sent in one controller call.
		/// </summary>
		public string MoveLineBy(string wallOrBeam, double dx, double dy)
		{
			CheckCancel();
			var foundLine = FindMember(wallOrBeam);
			if(foundLine == null) return CouldntFind(wallOrBeam);
			
			var motion = new Vector3D(ConvLL(dx), ConvLL(dy), 0);
			// In a MemberMove, true marks the start node (Node1) and false the end node (Node2).
			return MoveMember(new MemberMove(foundLine, true, foundLine.Node1.WithAdd(motion))
				, new MemberMove(foundLine, false, foundLine.Node2.WithAdd(motion)));
		}
		
		
		public string MoveStart(string wallOrBeam, double x, double y)
		{
			return MoveStart(wallOrBeam, new Location(x, y));
		}
		
		public string MoveStart(string wallOrBeam, Location start)
		{
			// A null end means only the start node is moved. MoveEnd does the reverse with a null
			// start.
			return MoveMember(wallOrBeam, start, null);
		}

		
		public string MoveEnd(string wallOrBeam, double x, double y)
		{
			return MoveEnd(wallOrBeam, new Location(x, y));
		}
		
		public string MoveEnd(string wallOrBeam, Location end)
		{
			return MoveMember(wallOrBeam, null, end);
		}
		
		
		/// <summary>
		/// Each Location that is given goes through Conv into a model point. A null Location yields
		/// no move for that end.
		/// </summary>
		private string MoveMember(string wallOrBeam, Location start, Location end)
		{
			CheckCancel();
			var foundLine = FindMember(wallOrBeam);
			if(foundLine == null) return CouldntFind(wallOrBeam);
			
			return MoveMember(start == null ? null : new MemberMove(foundLine, true, Conv(start))
				, end == null ? null : new MemberMove(foundLine, false, Conv(end)));
		}
		
		/// <summary>
		/// Null moves are dropped, so the controller receives one or two moves. The reply on
		/// failure is "Move Failed", not "Failed".
		/// </summary>
		private string MoveMember(MemberMove start, MemberMove end)
		{
			if(!VF.Controller.MoveMembers(new MemberMove[] { start, end }.Where(m => m != null).ToList()))
			    return "Move Failed";
			
			return "Moved";
		}
		
		
		private static Member FindMember(string name)
		{
			// Walls and grade beams are searched as one sequence, so these commands accept either
			// kind of member.
			return Find(name, Project.Model.Walls.Concat(Project.Model.GradeBeams));
		}




		public List<string> ServiceCases()
		{
			return List(Project.LoadManager.ServiceCases);
		}
		
		/// <summary>
		/// Defaults: the case is included in combinations and uses load pattern 0.
		/// </summary>
		public string AddServiceCase(string name, string source)
		{
			return AddServiceCase(name, source, true, 0);
		}
		
		public string AddServiceCase(string name, string source, bool includeInCombos, int pattern)
		{
			CheckCancel();
			// Load sources are matched by name. An unknown source gets a hint listing the long
			// names of all sources.
			var s = LoadUtilities.FindLoadSourceFromName(source);
			if(!s.HasValue)
				return CouldntFind(source) + " Use one of the following:\n"
					+ Print(LoadUtilities.Sources.Select(LoadUtilities.LoadSourceNameLong));
		
			var serviceCase = new ServiceCase(name, s.Value, false, includeInCombos, true);
			// LoadPattern is set after construction, because the constructor used here does not
			// take it.
			serviceCase.LoadPattern = pattern;
			if(!VF.Controller.AddServiceCase(serviceCase))
				return "Add Failed.";
			
			// On success the case name is returned rather than a status word, so the result can be
			// passed on to load commands.
			return name;
		}
		
		/// <summary>
		/// The case is copied and changed, and ModifyServiceCase receives the old and new case
		/// directly, without a ModificationSet.
		/// </summary>
		public string VerticalSelfWeight(string name)
		{
			CheckCancel();
			var foundCase = FindCase(name);
			if(foundCase == null) return CouldntFind(name);
			
			var newCase = new ServiceCase(foundCase);
			// Vertical self weight is one value of ServiceCase.SelfWeight. NoSelfWeight below sets
			// Exclude in the same way.
			newCase.SelfWeightType = ServiceCase.SelfWeight.VerticalDirection;

			if(!VF.Controller.ModifyServiceCase(foundCase, newCase))
				return "Modify Failed.";
			
			return "Self weight set to vertical.";
		}
			
		public string NoSelfWeight(string name)
		{
			CheckCancel();
			var foundCase = FindCase(name);
			if(foundCase == null) return CouldntFind(name);
			
			var newCase = new ServiceCase(foundCase);
			newCase.SelfWeightType = ServiceCase.SelfWeight.Exclude;

			if(!VF.Controller.ModifyServiceCase(foundCase, newCase))
				return "Modify Failed.";
			
			return "Self weight turned off.";
		}
			
		private static ServiceCase FindCase(string name)
		{
			return Find(name, VF.Controller.Project.LoadManager.ServiceCases);
		}
		
		
		
		
		/// <summary>
		/// Without a case name, the load goes to the case currently visible in the UI. When none is
		/// visible, a null name is passed on.
		/// </summary>
		public string RectangularLoad(double x, double y, double dx, double dy, double w, double mx, double my)
		{
			return RectangularLoad(mUI.VisibleCase()?.Name, x, y, dx, dy, w, mx, my);
		}
		
		public string RectangularLoad(string @case, double x, double y, double dx, double dy, double w, double mx, double my)
		{
			// A uniform load is given the same pressure w at both the start and the end.
			return AddRectLoad(@case, x, y, dx, dy, AreaLoad.PressureType.Uniform, w, w, mx, my);
		}
		
		public string RectangularLoad(double x, double y, double dx, double dy, double wStart, double wEnd
			, double mx, double my, bool linearX)
		{
			return RectangularLoad(mUI.VisibleCase()?.Name, x, y, dx, dy, wStart, wEnd, mx, my, linearX);
		}
		
		public string RectangularLoad(string @case, double x, double y, double dx, double dy, double wStart, double wEnd
			, double mx, double my, bool linearX)
		{
			// linearX selects LinearX; otherwise LinearY is used. wStart and wEnd are both passed
			// on to AddRegionLoad.
			return AddRectLoad(@case, x, y, dx, dy, linearX ? AreaLoad.PressureType.LinearX : AreaLoad.PressureType.LinearY
				, wStart, wEnd, mx, my);
		}
		
		private string AddRectLoad(string @case, double x, double y, double dx, double dy
			, AreaLoad.PressureType type, double wStart, double wEnd, double mx, double my)
		{
			// The centre and the extents dx and dy go through ConvLL here, the pressures in
			// AddRegionLoad.
			return AddRegionLoad(@case, new AreaLoad(new Point3D(ConvLL(x), ConvLL(y)), ConvLL(dx), ConvLL(dy)
				, VF.Controller.Project.Model.AreaLoadGeometryGenerator), type, wStart, wEnd, mx, my);
		}
	}
}
