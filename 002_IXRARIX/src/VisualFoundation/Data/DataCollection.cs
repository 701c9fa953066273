using System.Collections.Generic;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data
{
    public partial class DataCollection<T>
    {
        public DataCollection() : base("collection")
        {
            mData = new List<T>();
        }
    }
}
