/*
 * Tells whether a setting applies to a whole table or to each object.
 */
namespace IXRARIX.Data.Report
{
   public enum Scope
   {
      TableWide, ByObject
   }
}
