using System;
using System.Collections.Generic;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data
{
    public static class DataUtilities
    {
        /// <summary>
        /// Changes an object in place, registered or not, past its guard against direct edits.
        /// </summary>
        public static void ModifyData<T>(this T data, Action<T> modify) where T : BaseData
        {
            data.PrivateProjectSuppressIDCheck(true);
            try
            {
                modify(data);
            }
            finally
            {
                data.PrivateProjectSuppressIDCheck(false);
            }
        }

        /// <summary>
        /// Changes each of the objects in place, as ModifyData does one.
        /// </summary>
        public static void ModifyData<T>(this IEnumerable<T> items, Action<T> modify) where T : BaseData
        {
            foreach (var item in items)
            {
                item.ModifyData(modify);
            }
        }
    }
}
