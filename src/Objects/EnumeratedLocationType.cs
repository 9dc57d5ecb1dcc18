/*
 * Location kinds; Location casts each row's LocationTypeID straight to this enum, so the numeric
 * values must match the stored IDs.
 */
namespace ZENVAFEN.VALRILOR.Model.Objects
{
	public enum EnumeratedLocationType
	{
		Nation = 1,
		NationWithTerritories = 2,
		Region = 3,
		State = 4,
		County = 5,
		Territory = 6,
		TerritoryCity = 7
	}
}
