/*
 * Steps the upgrade tutorial's arrows. The exit arrow is hidden at start, ChangeArrows swaps the
 * scroll and buy arrows for it, and DisableExit hides it for good.
 */
using UnityEngine;

public class Tutorial32Arrows : MonoBehaviour
{
	public GameObject scrollArrow;
	public GameObject buyArrows;
	public GameObject exitArrow;
	/// <summary>
	/// Once DisableExit sets this, both methods do nothing, so the arrows cannot come back.
	/// </summary>
	bool finished = false;

	public Tutorial32Arrows()
	{
		AndroidModel.AdInjectLog( "xxz   Tutorial32Arrows::.ctor" );
	}

	void Start ()
	{
		AndroidModel.AdInjectLog( "xxz   Tutorial32Arrows::Start" );
		exitArrow.SetActive( false );
	}

	internal void ChangeArrows()
	{
		AndroidModel.AdInjectLog( "xxz   Tutorial32Arrows::ChangeArrows" );
		if( finished )
			return;
		buyArrows.SetActive( false );
		scrollArrow.SetActive( false );
		exitArrow.SetActive( true );
	}

	internal void DisableExit()
	{
		AndroidModel.AdInjectLog( "xxz   Tutorial32Arrows::DisableExit" );
		if( finished )
			return;
		exitArrow.SetActive( false );
		finished = true;
	}
}
