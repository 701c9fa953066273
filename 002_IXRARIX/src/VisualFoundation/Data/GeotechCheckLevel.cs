namespace IXRARIX.VisualFoundation.Data
{
    /// <summary>
    /// Used in the Geotechnical Recommendations page only
    /// </summary>
    public enum GeotechCheckLevel
    {
        /// <summary>
        /// Service against allowable
        /// </summary>
        Service,

        /// <summary>
        /// Strength against failure
        /// </summary>
        Strength
    }
}
