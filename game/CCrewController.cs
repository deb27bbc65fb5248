using System.Collections.Generic;
using HonorStatic;

/// <summary>
/// The ship's crew; the kinds of crew member come from the crew project.
/// </summary>
public class CCrewController
{
	public static List<CrewDef> s_crewDefs;
}
