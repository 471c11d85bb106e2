/*
 * Shows a modal box by pausing game time, fading in a background and scaling up a panel, either
 * after a timed delay or when a body collider enters this trigger; Hide reverses both animations
 * and restores time. Starting in the two listed tutorial scenes also logs a tutorial step.
 */
using UnityEngine;

public class BoxAnim : MonoBehaviour
{
	public float delay;
	public SLayout bg;
	public SLayout panel;
	public bool useTrigger;
	public GameObject toDisable;
	bool showed;

	void Start()
	{
		AndroidModel.AdInjectLog("xxz   BoxAnim::Start");
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial_3.1")
		{
			AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(16);
		}
		
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial_3.2")
		{
			AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(20);
		}

		if(!useTrigger)
		{
			// Invoke counts scaled time, so with delay 0.5 the box appears 1.5 seconds after
			// Start.
			Invoke("Show", 1f + delay);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		AndroidModel.AdInjectLog("xxz   BoxAnim::OnTriggerEnter2D");
		// True only when the other object's layer bit is already in the body mask: mask 0b1000
		// with layer 3 gives 0b1000 | 0b1000, which equals the mask.
		bool bodyLayer = GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer));

		if(!showed 
		&& bodyLayer)
		{
			showed = true;

			if(toDisable != null)
			{
				toDisable.SetActive(false);
			}

			Show();
		}
	}

	void Show()
	{
		AndroidModel.AdInjectLog("xxz   BoxAnim::Show");

		Time.timeScale = 0f;

		bg.gameObject.SetActive(true);

		bg.color = new Color(1f, 1f, 1f, 0f);
		bg.Animate(0.15f, () => { bg.color = new Color(1f, 1f, 1f, 1f); }, null);

		panel.gameObject.SetActive(true);

		panel.scale = 0f;

		panel.Animate(0.15f, () => { panel.scale = 1f; }, null);
	}

	public void Hide()
	{
		AndroidModel.AdInjectLog("xxz   BoxAnim::Hide");
		if(bg.isAnimating)
		{
			bg.CancelAnimations();
		}
		bg.Animate(0.15f, () => { bg.color = new Color(1f, 1f, 1f, 0f); }, () => { bg.gameObject.SetActive(false); });
		if(panel.isAnimating)
		{
			panel.CancelAnimations();
		}
		// Game time resumes only once the panel's closing animation finishes.
		panel.Animate(0.15f, () => { panel.scale = 0f; }, () => { panel.gameObject.SetActive(false); Time.timeScale = 1f; });
	}

	public BoxAnim()
	{
		AndroidModel.AdInjectLog("xxz   BoxAnim::.ctor");
	}
}
