/*
 * Shows a number as one or two particle digits by moving each digit emitter's texture-sheet start
 * frame, and can hold both emitters at a fixed rotation every frame.
 */
using UnityEngine;

public class HealingNumbers : MonoBehaviour {
    public ParticleSystem left;
    public ParticleSystem right;
    public bool freezeRot;

    public void SetNumbers(int num) {
        var leftSheet = left.textureSheetAnimation;
        var rightSheet = right.textureSheetAnimation;
        if (num < 10) {
            left.gameObject.SetActive(false);
            rightSheet.startFrame = (num + 1) / 10f;
        }
        else {
            left.gameObject.SetActive(true);
            // For 47 the left sheet starts at (4+1)/10 = 0.5 and the right at (7+1)/10 = 0.8;
            // below 10 only the right emitter shows.
            leftSheet.startFrame = (num / 10 + 1) / 10f;
            rightSheet.startFrame = (num % 10 + 1) / 10f;
        }

    }

    private void Update() {
        if (freezeRot) {
            left.transform.rotation = Quaternion.Euler(-90, 0, 0);
            right.transform.rotation = Quaternion.Euler(-90, 0, 0);
        }
    }
}
