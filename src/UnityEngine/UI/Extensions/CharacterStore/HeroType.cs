/*
 * Names the selectable hero costumes as enum constants.
 */
namespace UnityEngine.UI.Extensions.CharacterStore
{
	/// <summary>
	/// Implicit values run 0 (Leia) to 29 (Daenerys); reordering shifts later values.
	/// </summary>
	internal enum HeroType
	{
		Leia,
		Man,
		Ninja,
		Pirate,
		Potter,
		Robot,
		Tyson,
		SailorMoon,
		Thanos,
		Trump,
		Venom,
		Wrestler,
		Chearleader,
		PoisonIvy,
		Aquaman,
		Witcher,
		WonderWoman,
		HarleyQueen,
		Rick,
		Deadpool,
		JackSparrow,
		Vampire,
		Putin,
		Kitana,
		Kim,
		Joker,
		JohnSnow,
		Homer,
		Drunkard,
		Daenerys
	}
}
