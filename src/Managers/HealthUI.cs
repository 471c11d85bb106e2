/*
 * Serializable holder for the health display's UI references, including fill images, icons, hp
 * text and an SLayout whose starting position and scale SetStart records.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Managers
{
    [Serializable]
    public class HealthUI
    {
        
        public Image fillImage;
        public Image fillGBImage;
        public Image healthIcon;
        public Image win1Icon;
        public Image win2Icon;
        public Text hp;

        public SLayout hpS;
        
        
        internal Vector2 startPos;
        private float startScale;

        internal void EnableImages()
        {
            win1Icon.enabled = true;
            win2Icon.enabled = true;
        }

        internal void SetStart()
        {
            // If hpS is null, startPos and startScale keep their default values.
            if (hpS != null)
            {
                startPos = hpS.position;
                startScale = hpS.scale;
            }
        }
    }
}
