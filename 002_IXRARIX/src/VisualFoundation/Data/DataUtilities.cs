using System;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data
{
    public static class DataUtilities
    {
        /// <summary>
        /// Changes an object in place, registered or not, past its guard against direct edits.
        /// </summary>
        public static void ModifyData<T>(T data, Action<T> modify) where T : BaseData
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
    }
}
