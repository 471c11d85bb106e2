/*
 * Captures up to three screen images, game over and two effect stages, each taken at most once
 * until DestroyScreenshot frees them. Each Take method starts the coroutine only when its texture
 * is null. The coroutine waits 0.15 s, hides the ResultsHandler canvases, waits for the frame to
 * finish, captures, then restores the canvases. GetGameplayScreen prefers on30, then on25, then
 * the game-over image.
 */
using System.Collections;
using UnityEngine;

public class Screenshot : MonoBehaviour {
    Texture2D screenshot;

    Texture2D on25Effects;

    Texture2D on30Effects;

    public Screenshot() {
        AndroidModel.AdInjectLog("xxz   Screenshot::.ctor");
    }

    public Texture2D GetScreenshot() {
        AndroidModel.AdInjectLog("xxz   Screenshot::GetScreenshot");
        return screenshot;
    }

    public Texture2D GetGameplayScreen() {
        AndroidModel.AdInjectLog("xxz   Screenshot::GetGameplayScreen");
        if (on30Effects != null) {
            return on30Effects;
        }
        if (on25Effects != null) {
            return on25Effects;
        }
        return screenshot;
    }

    public void TakeScreenshot() {
        AndroidModel.AdInjectLog("xxz   Screenshot::TakeScreenshot");
        // The null check sees only finished captures, so calls during the wait each start one, and
        // the last to finish is kept.
        if (screenshot == null) {
            StartCoroutine(_Screenshot(ScreenType.gameover));
        }
    }

    public void Take25Effects() {
        AndroidModel.AdInjectLog("xxz   Screenshot::Take25Effects");
        if (on25Effects == null) {
            StartCoroutine(_Screenshot(ScreenType.on25));
        }
    }

    public void Take30Effects() {
        AndroidModel.AdInjectLog("xxz   Screenshot::Take30Effects");
        if (on30Effects == null) {
            StartCoroutine(_Screenshot(ScreenType.on30));
        }
    }

    IEnumerator _Screenshot(ScreenType type) {
        AndroidModel.AdInjectLog("xxz   Screenshot::_Screenshot");
        yield return new WaitForSeconds(0.15f);
        ResultsHandler results = FindObjectOfType<ResultsHandler>();
        if (results != null) {
            results.SetCanvases(false);
        }
        // Capturing after the frame ends makes the image the rendered frame, with the canvases
        // already hidden.
        yield return new WaitForEndOfFrame();
        if (type == ScreenType.gameover) {
            screenshot = ScreenCapture.CaptureScreenshotAsTexture();
        } else if (type == ScreenType.on25) {
            on25Effects = ScreenCapture.CaptureScreenshotAsTexture();
        } else {
            on30Effects = ScreenCapture.CaptureScreenshotAsTexture();
        }
        if (results != null) {
            results.SetCanvases(true);
        }
    }

    public void DestroyScreenshot() {
        AndroidModel.AdInjectLog("xxz   Screenshot::DestroyScreenshot");
        if (screenshot != null) {
            // Once destroyed, Unity's overloaded null check reports these fields as null, so the
            // Take methods will capture again.
            Destroy(screenshot);
        }
        if (on25Effects != null) {
            Destroy(on25Effects);
        }
        if (on30Effects != null) {
            Destroy(on30Effects);
        }
    }

    void OnDisable() {
        AndroidModel.AdInjectLog("xxz   Screenshot::OnDisable");
        // Stopping coroutines first keeps a pending capture from writing a texture after this
        // cleanup.
        StopAllCoroutines();
        DestroyScreenshot();
    }

    enum ScreenType {
        gameover,
        on25,
        on30,
    }
}
