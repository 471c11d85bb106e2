/*
 * From Start, adds five points to the sprite shape spline half a second apart and rebakes the
 * collider after each, using offsets of (5,5) and (-5,-5) in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class SpriteShapeTest : MonoBehaviour
{
	private SpriteShapeController controller;
	private Spline spline;
	public AnimationCurve curve;
	public float curveMod;
	private Vector2 pointStart;

	void Start()
	{
		AndroidModel.AdInjectLog("xxz   SpriteShapeTest::Start");
		controller = GetComponent<SpriteShapeController>();
		spline = controller.spline;
		StartCoroutine(addDots());
	}

	IEnumerator addDots()
	{
		AndroidModel.AdInjectLog("xxz   SpriteShapeTest::addDots");
		Vector2 curveMap = new Vector2 (5f, 5f);

		for(int i = 0; i < 5; i++)
		{
			pointStart = spline.GetPosition(2);
			// Inserting at index 1 shifts later points back one index; the spline needs at least
			// three points for index 2 to exist.
			spline.InsertPointAt(1, pointStart + curveMap);
			controller.BakeCollider();
			curveMap = -curveMap;

			yield return new WaitForSeconds(0.5f);
		}
	}

	public SpriteShapeTest()
	{
		AndroidModel.AdInjectLog("xxz   SpriteShapeTest::.ctor");
	}
}
