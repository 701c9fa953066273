/*
 * Loads the shipped material and shape databases, and each load must return an empty collection.
 * Materials are looked up by full path and by name in any letter case, and shapes by name; each
 * lookup returns the stored instance, and unknown entries give null.
 */
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using Xunit;

namespace IXRARIX.Tests.Data
{
	public class DatabaseTests
	{
		[Fact]
		public void MaterialDatabaseFindsShippedMaterials()
		{
			Assert.Empty( MaterialDatabase.LoadDatabase() );
			var concrete = Assert.IsType<Concrete>( MaterialDatabase.DB.MaterialFromPath( "IXRARIX\\Concrete\\Concrete (F'c = 4 ksi)" ) );
			Assert.Equal( 4.0, concrete.Fc );
			Assert.Equal( 3605.0, concrete.E );
			Assert.Same( concrete, MaterialDatabase.DB.FindMaterial( "concrete (f'c = 4 ksi)" ) );
			Assert.Null( MaterialDatabase.DB.MaterialFromPath( "IXRARIX\\Concrete\\Concrete (F'c = 9 ksi)" ) );
			Assert.Null( MaterialDatabase.DB.FindMaterial( "Unobtainium" ) );
		}

		[Fact]
		public async System.Threading.Tasks.Task ShapeDatabaseFindsShippedShapes()
		{
			Assert.Empty( await ShapeDatabase.LoadDatabaseAsync() );
			var hp = Assert.IsType<DatabaseIShape>( ShapeDatabase.DB.FindShape( "hp10x42", true, true ) );
			Assert.Equal( 12.4, hp.Area );
			Assert.Equal( 210.0, hp.I1 );
			Assert.Equal( 9.70, hp.Depth, 12 );
			Assert.Equal( 10.1, hp.Width, 12 );
			// A database shape comes back as the same object rather than a copy.
			Assert.Same( hp, hp.CloneIfMutable() );
			// With the second flag false, the same name is not found.
			Assert.Null( ShapeDatabase.DB.FindShape( "hp10x42", false, true ) );
			Assert.Null( ShapeDatabase.DB.FindShape( "HP99X1", true, true ) );
		}
	}
}
