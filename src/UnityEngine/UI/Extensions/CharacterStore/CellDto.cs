/*
 * Holds the Character shown by one store carousel cell.
 */
using UnityEngine;


namespace UnityEngine.UI.Extensions.CharacterStore
{
	public class CellDto
	{
		internal Character person;

		public CellDto()
		{
			AndroidModel.AdInjectLog("xxz   CellDto::.ctor");
		}
	}
}
