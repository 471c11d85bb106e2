/*
 * On Awake, builds one CellDto per serialized Character, in list order, and hands the list to the
 * scroll view.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    public class CellMaker : MonoBehaviour
    {
        [SerializeField] private ScrollView scrollView;
        [HideInInspector]
        [SerializeField] internal List<Character> all;

        private void Awake()
        {
            global::AndroidModel.AdInjectLog("xxz   CellMaker::Awake");
            var cells = Enumerable.Range(0, all.Count)
                .Select(i =>
                {
                    global::AndroidModel.AdInjectLog("xxz   CellMaker::'<Awake>b__2_0'");
                    return new CellDto { person = all[i] };
                })
                .ToList();
            scrollView.UpdateData(cells);
        }

        public CellMaker()
        {
            global::AndroidModel.AdInjectLog("xxz   CellMaker::.ctor");
            // The constructor gives all a non-null empty list, so Awake on an object with no
            // characters passes an empty cell list.
            all = new List<Character>();
        }
    }
}
