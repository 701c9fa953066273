/*
 * Pairs a case value of type T with a display name, where the name is fixed at construction and
 * the case can be replaced.
 */
using IXRARIX.Data;

namespace IXRARIX.UI.Utilities
{
    public class DisplayRC<T>
    {
        private readonly string fullName;
        private T rc;

        public string FullName => fullName;
        public T Case
        {
            get => rc;
            set => rc = value;
        }

        public DisplayRC(T rc, string fullName)
        {
            this.fullName = fullName;
            this.Case = rc;
        }
    }
}
