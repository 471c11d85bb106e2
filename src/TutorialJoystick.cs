/*
 * Runs the control tutorial. Start hides the jump and fire controls and logs step -1. AfterMove
 * logs step 1 the first time and step 2, with new prompt text, after that. It then reveals the
 * jump controls after firstDelay, and AfterJump reveals fire after secondDelay. The delayed steps
 * are scheduled with Invoke by method-name string, so renaming them stops the reveal.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialJoystick : MonoBehaviour
{
	public float firstDelay;
	public float secondDelay;

	public GameObject fireAnim; public Text fireText;
	public GameObject jumpAnim; public Text jumpText;

	public Image[] fireJoyst;
	public Image[] jumpBut;

	public GameObject moveJumpText;

	public TutorialJoystick ()
	{
		AndroidModel.AdInjectLog("xxz   TutorialJoystick::.ctor");
	}

	void Start ()
	{
		AndroidModel.AdInjectLog("xxz   TutorialJoystick::Start");
		AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(-1);
		EnableImages(fireJoyst, false);
		EnableImages(jumpBut, false);

		jumpAnim.SetActive(false);
		fireAnim.SetActive(false);

		jumpText.enabled = false;
		fireText.enabled = false;
	}

	void EnableImages (Image[] images,bool enable)
	{
		AndroidModel.AdInjectLog("xxz   TutorialJoystick::EnableImages");
		foreach (var im in images)
		{
			im.enabled = enable;	
		}
	}
	
	public void AfterMove ()
	{
		AndroidModel.AdInjectLog("xxz   TutorialJoystick::AfterMove");
		if (!loggedMove)
		{
			loggedMove = true;
			var analytics = AnalyticsModuleManager.instance;
			if (analytics != null)
			{
				analytics.devToDev.LogTutorialStep(1);
			}
		}
		else
		{
			moveJumpText.GetComponent<Text>().text = "按住 & 移动";
			var analytics = AnalyticsModuleManager.instance;
			if (analytics != null)
			{
				analytics.devToDev.LogTutorialStep(2);
			}
		}
		// Every call to AfterMove schedules another reveal, including repeat calls.
		Invoke("_AfterMove",firstDelay);
	}

	/// <summary>
	/// Stays false until the first AfterMove call, which separates step 1 from step 2.
	/// </summary>
	bool loggedMove;

	void _AfterMove ()
	{
		AndroidModel.AdInjectLog("xxz   TutorialJoystick::_AfterMove");
		EnableImages(jumpBut,true);
		jumpAnim.SetActive(true);
		jumpText.enabled = true;
	}

	public void AfterJump ()
	{
		AndroidModel.AdInjectLog("xxz   TutorialJoystick::AfterJump");
		Invoke("_AfterJump",secondDelay);
	}

	void _AfterJump ()
	{
		AndroidModel.AdInjectLog("xxz   TutorialJoystick::_AfterJump");
		EnableImages(fireJoyst,true);
		fireAnim.SetActive(true);
		fireText.enabled = true;
	}
}
