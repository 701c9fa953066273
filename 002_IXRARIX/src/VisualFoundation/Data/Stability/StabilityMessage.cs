using System.Collections.Generic;

using IXRARIX.Core.Utility;

using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Data.Stability
{
    /// <summary>
    /// This class represents a summary of the stability. That summary can be a message
    /// such as that the foundation is unstable correctly. 
    /// </summary>
    public class StabilityMessage : IStabilityItem
    {
        private readonly string _text;
        private readonly string _flyOverText;
        private readonly CurrentStatus _status;
        private readonly IReadOnlyList<IReportTable> _tables;

        public StabilityMessage(string text, string flyOverText, CurrentStatus status, IEnumerable<IReportTable> tables = null)
        {
            _text = text;
            _flyOverText = flyOverText;
            _status = status;
            // A null table sequence gives an empty list, so Tables is never null.
            _tables = tables.ToImmutableOrEmpty();
        }

        public string Text => _text;

        public string FlyOverText => _flyOverText;

        public CurrentStatus Status => _status;

        public IReadOnlyList<IReportTable> Tables => _tables;
    }
}
