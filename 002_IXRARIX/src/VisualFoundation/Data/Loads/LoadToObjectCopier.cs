using System;
using System.Collections.Generic;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    /// <summary>
    /// The loads to copy onto other objects, each with the objects that receive a copy;
    /// LoadManager.CopyLoadsToOtherObjects carries them out.
    /// </summary>
    public class LoadToObjectCopier
    {
        public List<Tuple<PierLoad, List<Pier>>> PierCopySets { get; } = new List<Tuple<PierLoad, List<Pier>>>();

        public List<Tuple<MemberLoad, List<Member>>> MemberCopySets { get; } = new List<Tuple<MemberLoad, List<Member>>>();

        public List<Tuple<AreaLoad, List<Area>>> AreaCopySets { get; } = new List<Tuple<AreaLoad, List<Area>>>();
    }
}
