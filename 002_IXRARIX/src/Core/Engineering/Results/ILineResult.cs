using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Results at stations along a line: station i lies Offset(i) from the start.
	/// </summary>
	public interface ILineResult
	{
		string MemberName { get; }

		ILine3D UndisplacedLocation { get; }

		double Length { get; }

		int Locations { get; }

		double Offset(int location);
	}

	public interface ILineResult<T> : ILineResult
	{
		double this[T type, int location] { get; }

		IWhen When(T type, int location);
	}
}
