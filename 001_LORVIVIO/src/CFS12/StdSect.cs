/*
 * Declares two COM-visible enumerations stored as 16-bit integers, for section shapes and
 * specification variants. Values run implicitly from zero in declaration order, so inserting or
 * reordering members changes the numbers COM clients see.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LORVIVIO.CFS12
{
	[ComVisible(true), Guid("EC062BDD-238C-4FE4-86D3-7F506E771204")]
	public enum SectionType : short
	{
		/// <summary>
		/// Value zero, so a default SectionType reads as Unknown.
		/// </summary>
		Unknown,

		Cee,

		CeeStiffened,

		Zee,

		ZeeStiffened,

		DoubleCee,

		DoubleCeeStiffened,

		Box,

		Tube,

		Angle,

		AngleStiffened,

		Hat,

		Cylinder
	}

	[ComVisible(true), Guid("EC062BDD-238C-4FE4-86D3-7F506E771205")]
	public enum Specification : short
	{
		/// <summary>
		/// From the 2001 group onward, each year has five entries, with Can paired only with LSD.
		/// </summary>
		AISI1999USASD,

		AISI1999USLRFD,

		AISI2001USASD,

		AISI2001USLRFD,

		AISI2001MexASD,

		AISI2001MexLRFD,

		AISI2001CanLSD,

		AISI2004USASD,

		AISI2004USLRFD,

		AISI2004MexASD,

		AISI2004MexLRFD,

		AISI2004CanLSD,

		AISI2007USASD,

		AISI2007USLRFD,

		AISI2007MexASD,

		AISI2007MexLRFD,

		AISI2007CanLSD,

		AISI2010USASD,

		AISI2010USLRFD,

		AISI2010MexASD,

		AISI2010MexLRFD,

		AISI2010CanLSD,

		AISI2012USASD,

		AISI2012USLRFD,

		AISI2012MexASD,

		AISI2012MexLRFD,

		AISI2012CanLSD,
		
		AISI2016USASD,

		AISI2016USLRFD,

		AISI2016MexASD,

		AISI2016MexLRFD,

		AISI2016CanLSD,

		AISI2018USASD,

		AISI2018USLRFD,

		AISI2018MexASD,

		AISI2018MexLRFD,

		AISI2018CanLSD
	}
}
