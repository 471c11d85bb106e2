/*
 * On the master client, makes both players drop their gun through an RPC to all clients whenever
 * the two tracked gun positions hold the same gun rigidbody. The two positions are looked up again
 * each time the allTargets message is sent.
 */
using UnityEngine;
using Photon.Pun;

public class TwoPlayerGunFix : MonoBehaviour
{
    internal GunPosition p1Gun;
    internal GunPosition p2Gun;

    void Update()
    {
		AndroidModel.AdInjectLog("xxz   TwoPlayerGunFix::Update");

        if(PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient && p1Gun != null && p2Gun != null && p1Gun.gunRB != null && p2Gun.gunRB != null 
        && p1Gun.gunRB.gameObject == p2Gun.gunRB.gameObject)
        {
            p1Gun.photonView.RPC("DropGunOnPunch", RpcTarget.All, true);
            p2Gun.photonView.RPC("DropGunOnPunch", RpcTarget.All, true);
        }
    }

    private void SetGuns()
    {
		AndroidModel.AdInjectLog("xxz   TwoPlayerGunFix::SetGuns");
        GunPosition[] gps = FindObjectsOfType<GunPosition>();

        // Only the first two GunPosition objects found are kept; with fewer than two, p2Gun keeps
        // its previous value and may stay null, which turns the check off.
        for(var i = 0; i < gps.Length; i++)
        {
            if(i == 0)
            {
                p1Gun = gps[i];
            }
            else if(i == 1)
            {
                p2Gun = gps[i];
            }
        }
    }

    private void OnEnable()
    {
		AndroidModel.AdInjectLog("xxz   TwoPlayerGunFix::OnEnable");
        Messenger.AddListener("allTargets", SetGuns);
    }

    private void OnDisable()
    {
		AndroidModel.AdInjectLog("xxz   TwoPlayerGunFix::OnDisable");
        Messenger.RemoveListener("allTargets", SetGuns);
    }

    public TwoPlayerGunFix()
    {
		AndroidModel.AdInjectLog("xxz   TwoPlayerGunFix::.ctor");
    }
}
