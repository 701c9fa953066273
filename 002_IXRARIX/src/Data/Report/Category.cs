/*
 * Three category kinds, whose members number 0, 1 and 2 in declared order.
 */
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
   public enum Category
   {
      ProjectType,
      CustomerType,
      IXRARIXType
   }
}
