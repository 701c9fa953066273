/*
 * Names the kinds of task; the enum has one value, DesignSlab.
 */
namespace IXRARIX.Core.Pipeline
{
	public enum TaskName
	{
		DesignSlab
	}
}
