namespace IXRARIX.VisualFoundation.Data
{
    /// <summary>
    /// Stores StickyNotes contained in the project.
    /// </summary>
    class NoteCollection : ManagingCollection<StickeyNote>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NoteCollection() :
            base("StickeyNote")
        {
        }

        /// <summary>
        /// Checks if the specified note can be added to NoteCollection based
        /// on other notes in this collection.
        /// </summary>
        /// <param name="iObject"></param>
        /// <param name="jObject"></param>
        /// <returns></returns>
        protected override string Validate(StickeyNote iObject, StickeyNote jObject)
        {
            // Notes have no pairwise rules, so only name uniqueness and each note's own validity
            // apply.
            return null;
        }


        /// <summary>
        /// New notes are named "SN001", "SN002" and so on unless the prefix is overridden.
        /// </summary>
        protected override string DefaultPrefix => "SN";
    }
}
