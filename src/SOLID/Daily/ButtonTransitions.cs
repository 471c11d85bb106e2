/*
 * On Start, makes sure the saved daily data exists, loads it, and decides which reward buttons
 * show. The daily button is checked first, against a 15-minute interval. Only when it is not ready
 * is the roulette button checked, against 5 minutes, and the roulette timer is shown while the
 * roulette is still waiting. When the daily reward is ready, the roulette button and timer are
 * left as they are.
 */
using SOLID.Time;
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Daily
{
    class ButtonTransitions : MonoBehaviour
    {
        #region Serializable Variables
        [SerializeField]
        private DailyRewardChecker dailyRewardChecker;
        [SerializeField]
        private RouletteChecker rouletteChecker;
        [SerializeField]
        private Button RouletteButton;
        [SerializeField]
        private GameObject RouletteTimer;
        [SerializeField]
        private Button DailyButton;
        [SerializeField]
        private RouletteTime rTime;
        [SerializeField]
        private DailyTime dTime;
        #endregion

        #region Variables
        DailyAssetManager assetManager = new DailyAssetManager();
        TimeEventRecorder timeEventRecorder = new TimeEventRecorder();
        #endregion

        #region Unity event functions
        void Start()
        {
            // CreateAsset runs before the Load in CheckForButtons, so the save file exists even on
            // first launch.
            assetManager.CreateAsset();

            CheckForButtons();
        }
        #endregion

        #region Methods
        void CheckForButtons()
        {
            DailyAsset data = assetManager.Load();

            // The checker itself shows or hides the button and, when the reward is not ready,
            // starts the countdown text.
            bool IsDailyReady = dailyRewardChecker.IsDailyRewardReady(DailyButton, data.dailyLastGiftTime, 15);

            if(IsDailyReady == false)
            {
                bool IsRouletteReady = rouletteChecker.IsRouletteReady(RouletteButton, data.rouletteLastGiftTime, 5);

                if(IsRouletteReady == false)
                {
                    RouletteTimer.gameObject.SetActive(true);
                }
                else
                {
                    RouletteTimer.gameObject.SetActive(false);
                }
            }
        }
        #endregion
    }
}
