/*
 * Manages the target list of the CinemachineTargetGroup on the same object, rebuilding its
 * m_Targets array from the shared newTargets list whenever something changes. SetCameraPosition
 * appends a zero-weight transform after the group's current targets. When the "allTargets" message
 * arrives, SetOtherTarget asks the HealthDamageManager found in Start for another target,
 * optionally appends the non-local players, and fades in weights through AddTargetWeight. With
 * checkDistance set, Update adds or removes that other target depending on how near it is to the
 * local player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Managers;
using Person;
using UnityEngine;

public class CameraGroupSetup : MonoBehaviour
{
    /// <summary>
    /// Final weight faded in for the entry whose transform is the local player's; every other faded
    /// entry ends at 1.
    /// </summary>
    public float localPlayerWeight;
    private CinemachineTargetGroup group;

    public bool addAllPlayers = true;
    
    public bool checkDistance;
    public float distance;

    /// <summary>
    /// Update matches this struct in newTargets by value, so target, weight and radius must all be
    /// equal.
    /// </summary>
    private CinemachineTargetGroup.Target otherTarget;

    /// <summary>
    /// Working copy of the group's targets; each change is written back with ToArray.
    /// </summary>
    private List<CinemachineTargetGroup.Target> newTargets = new List<CinemachineTargetGroup.Target>();

    public CameraGroupSetup()
    {
        AndroidModel.AdInjectLog("xxz   CameraGroupSetup::.ctor");
    }

    private void Awake()
    {
        AndroidModel.AdInjectLog("xxz   CameraGroupSetup::Awake");
        if (group == null)
        {
            group = GetComponent<CinemachineTargetGroup>();
        }
        // Awake fills these only if unset; SetCameraPosition rereads both anyway.
        if (startTargets == null)
        {
            startTargets = group.m_Targets;
        }
    }

    
    private HealthDamageManager hdm;
    

    private CinemachineTargetGroup.Target[] startTargets;

    private void Start()
    {
        AndroidModel.AdInjectLog("xxz   CameraGroupSetup::Start");
        // SetOtherTarget depends on hdm being set here before the "allTargets" message is handled.
        hdm = FindObjectOfType<HealthDamageManager>();
    }

    internal void SetCameraPosition(Transform tr)
    {
        AndroidModel.AdInjectLog("xxz   CameraGroupSetup::SetCameraPosition");
        group = GetComponent<CinemachineTargetGroup>();
        startTargets = group.m_Targets;

        // The new target starts at weight 0, so it does not pull the camera. With newTargets empty
        // and two starting targets, the array becomes three entries with tr at index 2.
        CinemachineTargetGroup.Target target = default(CinemachineTargetGroup.Target);
        target.target = tr;
        target.weight = 0;
        target.radius = 0;
        
        newTargets.AddRange(startTargets);
        newTargets.Add(target);

        group.m_Targets = newTargets.ToArray();
    }

    private void SetOtherTarget()
    {
        AndroidModel.AdInjectLog("xxz   CameraGroupSetup::SetOtherTarget");
        otherTarget.target = hdm.FindOtherTarget();
        otherTarget.weight = 1;
        otherTarget.radius = 0;

        
        // Each non-local key is appended at weight 0, and the array is rebuilt after each one.
        if (addAllPlayers)
        {
            foreach (var targ in hdm.healthDict.Keys)
            {
                if (targ.gameObject != Player.LocalPlayerInstance)
                {
                    CinemachineTargetGroup.Target tg = default(CinemachineTargetGroup.Target);
                    tg.target = targ.transform;
                    tg.weight = 0;
                    tg.radius = 0;
                    newTargets.Add(tg);
                    
                    group.m_Targets = newTargets.ToArray();
                }
            }
        }

        // Index 0 is skipped, so the first entry keeps its weight. Every later entry fades up from
        // 0, even one that already had full weight.
        for(int i = 0; i < group.m_Targets.Length;i++)
        {
            if(i != 0)
            {
                if (group.m_Targets[i].target == Player.LocalPlayerInstance.transform)
                {
                    StartCoroutine(AddTargetWeight(i, localPlayerWeight));
                }
                else
                {
                    StartCoroutine(AddTargetWeight(i, 1));
                }
            }
        }
    }

    private void Update()
    {
        AndroidModel.AdInjectLog("xxz   CameraGroupSetup::Update");
        if (checkDistance)
        {
            if (Player.LocalPlayerInstance != null & otherTarget.target != null)
            {
                // The positions are compared as Vector2, so z is ignored. With a distance of 5, a
                // player at (0,0) and another at (3,4) are exactly 5 apart, so the target is
                // added.
                if (Vector2.Distance(Player.LocalPlayerInstance.transform.position, otherTarget.target.position) <= distance)
                {
                    if (!newTargets.Contains(otherTarget))
                    {
                        newTargets.Add(otherTarget);
                        group.m_Targets = newTargets.ToArray();
                    }
                }
                else
                {
                    if (newTargets.Contains(otherTarget))
                    {
                        newTargets.Remove(otherTarget);
                        group.m_Targets = newTargets.ToArray();
                    }
                }
                    
            }
        }
    }

    private IEnumerator AddTargetWeight(int index, float weight)
    {
        AndroidModel.AdInjectLog("xxz   CameraGroupSetup::AddTargetWeight");
        float timer = 0;
        // Update may rebuild the array from newTargets meanwhile: the target is found by its
        // transform each frame, and its weight is kept in newTargets too.
        Transform target = group.m_Targets[index].target;
        
        while (timer < 1)
        {
            // The timer gains twice the frame time, so it reaches 1 after about half a second; at
            // 60 fps that is roughly 30 frames.
            timer += Time.deltaTime / 0.5f;
            index = Array.FindIndex(group.m_Targets, t => t.target == target);
            if (index >= 0)
                group.m_Targets[index].weight = Mathf.Lerp(0, weight, timer);
            int kept = newTargets.FindIndex(t => t.target == target);
            if (kept >= 0)
                newTargets[kept] = new CinemachineTargetGroup.Target { target = target, weight = Mathf.Lerp(0, weight, timer), radius = newTargets[kept].radius };
            yield return null;
        }
    }

    private void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   CameraGroupSetup::OnEnable");
        // Paired with OnDisable so that a disabled object stops receiving the message.
        Messenger.AddListener("allTargets", SetOtherTarget);
    }

    private void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   CameraGroupSetup::OnDisable");
        Messenger.RemoveListener("allTargets", SetOtherTarget);
    }
}
