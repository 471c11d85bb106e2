/*
 * When the scene starts while a Photon connection exists, loads the last played level straight
 * away. When the other player leaves the room it disconnects, and the resulting disconnect
 * callback restores normal time settings and returns to the Menu scene.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;

public class MultiRestart : MonoBehaviourPunCallbacks {

    [SerializeField]
    private FaderToLevel fader;

    // Start is called before the first frame update
    void Start()
    {
		AndroidModel.AdInjectLog("xxz   MultiRestart::Start");
        if(PhotonNetwork.IsConnected)
        {
            ChangeMultiLevel();
        }
    }

    private void ChangeMultiLevel()
    {
		AndroidModel.AdInjectLog("xxz   MultiRestart::ChangeMultiLevel");
        fader.LoadWithoutFade(PlayerGlobalSettings.Instance.lastLevel, true);
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
		AndroidModel.AdInjectLog("xxz   MultiRestart::OnDisconnected");
        // Time scale and the physics step are global and persist across scene loads, so they are
        // set back to 1 and 0.02 before the menu loads.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;

        SceneManager.LoadScene("Menu");
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
		AndroidModel.AdInjectLog("xxz   MultiRestart::OnPlayerLeftRoom");
        PhotonNetwork.Disconnect();
    }

	public override void OnEnable()
	{
		AndroidModel.AdInjectLog("xxz   MultiRestart::OnEnable");
		PhotonNetwork.AddCallbackTarget(this);
	}

	public override void OnDisable()
	{
		AndroidModel.AdInjectLog("xxz   MultiRestart::OnDisable");
		PhotonNetwork.RemoveCallbackTarget(this);
	}

	public MultiRestart()
	{
		AndroidModel.AdInjectLog("xxz   MultiRestart::.ctor");
	}
}
