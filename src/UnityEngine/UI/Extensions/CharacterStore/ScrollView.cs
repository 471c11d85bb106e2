/*
 * Runs the character store carousel: while enabled it follows the position controller's updates,
 * and UpdateData replaces the cells, sends the new count to the controller and redraws the cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace UnityEngine.UI.Extensions.CharacterStore
{
	public class ScrollView : FancyScrollView<CellDto>
	{
		[SerializeField] ScrollPositionController scrollPositionController;
		[SerializeField] CellMaker maker;

		public ScrollView()
		{
			AndroidModel.AdInjectLog("xxz   ScrollView::.ctor");
		}

		private void OnEnable()
		{
			AndroidModel.AdInjectLog("xxz   ScrollView::OnEnable");
			scrollPositionController.OnUpdatePosition += UpdatePosition;
		}

		private IEnumerator Start()
		{
			AndroidModel.AdInjectLog("xxz   ScrollView::Start");
			yield return new WaitForEndOfFrame();
			// Example: with 6 entries in maker.all, cellInterval = 1/3 + 1/6 = 0.5.
			cellInterval = 1f / 3f + 1f / maker.all.Count;
		}

		public void UpdateData(List<CellDto> data)
		{
			AndroidModel.AdInjectLog("xxz   ScrollView::UpdateData");
			cellData = data;
			scrollPositionController.SetDataCount(cellData.Count);
			UpdateContents();
		}

		private void OnDisable()
		{
			AndroidModel.AdInjectLog("xxz   ScrollView::OnDisable");
			scrollPositionController.OnUpdatePosition -= UpdatePosition;
		}
	}
}
