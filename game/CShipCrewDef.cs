/// <summary>
/// The crew member that a ship's crew slot holds.
/// </summary>
public class CShipCrewDef : HonorStatic.CrewDef
{
}
