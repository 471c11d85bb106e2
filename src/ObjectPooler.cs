/*
 * Keeps inactive instances of the configured prefabs and bullet prefabs and hands them out by
 * prefab name. It creates extra instances when an entry's willGrow flag is set. Start records
 * which prefabs carry a PhotonView and then fills both local pools. While Photon is connected,
 * those prefabs are skipped at creation and are served from a separate network pool filled through
 * PhotonNetwork.InstantiateSceneObject. Lookups match instance names, which Unity forms as the
 * prefab name plus "(Clone)". A running count of enabled effects calls two screenshot methods when
 * it reaches thresholds from the game settings.
 */
using System.Collections.Generic;
using System.Text;
using Photon.Pun;
using UnityEngine;
using Cinemachine;

public class ObjectPooler : MonoBehaviour
{
    public bool generatePoolReport = false;

    /// <summary>
    /// Assigned in Awake, so other scripts can reach the pool from their Start onward; a second
    /// ObjectPooler would overwrite it.
    /// </summary>
    public static ObjectPooler instance;

    [SerializeField] internal Transform pooledObjectParent;
    /// <summary>
    /// the objects you want pooled. 1 list per type
    /// </summary>
    public List<ObjectPoolItem> itemsToPool;
    /// <summary>
    /// the pool itself
    /// </summary>
    List<GameObject> pooledObjects = new List<GameObject>();

    [SerializeField] internal Transform BulletParent;
    [SerializeField] List<BulletsPoolItem> BulletsToPool = new List<BulletsPoolItem>();
    List<CollisionEffectsController> bullets = new List<CollisionEffectsController>();

    /// <summary>
    /// Holds the prefab assets themselves, not instances. CheckHasPhoton compares by reference, so
    /// callers must pass the prefab to get network routing.
    /// </summary>
    List<GameObject> hasPhoton = new List<GameObject>();

    /// <summary>
    /// Instances created over the network. They are reused once inactive, and entries that compare
    /// null after destruction are skipped.
    /// </summary>
    List<GameObject> networkPool = new List<GameObject>();

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SetHasPhoton();

        CreateObjects();
        CreateBullets();
    }

    private void SetHasPhoton()
    {
        foreach (var b in BulletsToPool)
        {
            if (b.hasPhotonView)
            {
                hasPhoton.Add(b.pooledBullet.gameObject);
            }
        }

        foreach (var o in itemsToPool)
        {
            if (o.hasPhotonView)
            {
                hasPhoton.Add(o.pooledObject);
            }
        }
    }

    private void CreateBullets()
    {
        foreach (var b in BulletsToPool)
        {
            for (int i = 0; i < b.pooledAmount; i++)
            {
                if (b.pooledBullet != null)
                {
                    // break leaves the inner loop, so while connected no local copies of this
                    // bullet are made at all; FromNetworkPool creates them on demand instead.
                    if (b.hasPhotonView && PhotonNetwork.IsConnected) break;

                    CollisionEffectsController bullet = Instantiate(b.pooledBullet, BulletParent);
                    bullet.gameObject.SetActive(false);

                    bullets.Add(bullet);
                }
            }
        }
    }

    /// <summary>
    /// Tries the network pool for PhotonView prefabs, then a free local bullet, then one new
    /// instance when willGrow allows it. Otherwise it logs and returns null. isFromNetwork is true
    /// only on the network hit. The default rot is the all-zero Quaternion struct, not
    /// Quaternion.identity.
    /// </summary>
    internal (CollisionEffectsController bullet, bool isFromNetwork) GetPooledBullet(CollisionEffectsController bd, Vector3 pos = new Vector3(), Quaternion rot = new Quaternion())
    {
        if (PhotonNetwork.IsConnected && CheckHasPhoton(bd.gameObject))
        {
            GameObject netBullet = FromNetworkPool(bd.gameObject, pos, rot);

            if (netBullet != null)
            {
                return (netBullet.GetComponent<CollisionEffectsController>(), isFromNetwork: true);
            }
            else
            {
                return (null, isFromNetwork: false);
            }
        }

        // Local bullets come back inactive, so the caller activates them after the position and
        // rotation set here.
        CollisionEffectsController localBullet = BulletFromPool(bd);

        if (localBullet != null)
        {
            localBullet.transform.position = pos;
            localBullet.transform.rotation = rot;

            return (localBullet, false);
        }

        localBullet = ExpandBulletPool(bd);

        if (localBullet != null)
        {
            localBullet.transform.position = pos;
            localBullet.transform.rotation = rot;

            return (localBullet, false);
        }
        MonoDebug.LogError("No " + bd.name + " object in pool. Returning null", true);
        return (null, false);
    }

    /// <summary>
    /// bd's name is compared with the prefab's name, so bd must be the prefab: an instance named
    /// "Arrow(Clone)" never equals the prefab name "Arrow". The bullet created here is then found
    /// by the normal scan.
    /// </summary>
    CollisionEffectsController ExpandBulletPool(CollisionEffectsController bd)
    {
        for (int i = 0; i < BulletsToPool.Count; i++)
        {
            if (BulletsToPool[i].pooledBullet != null &&
                BulletsToPool[i].pooledBullet.name == bd.gameObject.name &&
                BulletsToPool[i].willGrow)
            {
                CreateNewBulletToExpand(i);

                return BulletFromPool(bd);
            }
        }

        return null;
    }

    CollisionEffectsController BulletFromPool(CollisionEffectsController bd)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            // The prefab "Arrow" yields "Arrow(Clone)" here, which is the name Instantiate gives
            // each copy.
            if (!bullets[i].gameObject.activeInHierarchy && bullets[i].name == BuildString(bd.gameObject))
            {
                // Detaches the bullet from BulletParent before handing it out; it stays inactive.
                if (bullets[i].transform.parent != null)
                {
                    bullets[i].transform.SetParent(null);
                }

                return bullets[i];
            }
        }
        return null;
    }

    private void CreateNewBulletToExpand(int i)
    {
        CollisionEffectsController bullet = Instantiate(BulletsToPool[i].pooledBullet, BulletParent);
        bullet.gameObject.SetActive(false);
        bullets.Add(bullet);
    }

    /// <summary>
    /// This is a reference check against every bullet ever created, so it is also true for bullets
    /// currently in use.
    /// </summary>
    public bool IsInPool(CollisionEffectsController bd)
    {
        if (bullets.Contains(bd))
        {
            return true;
        }
        return false;
    }

    public void CreateObjects()
    {
        foreach (var o in itemsToPool)
        {
            for (int i = 0; i < o.pooledAmount; i++)
            {
                if (o.pooledObject != null)
                {
                    // As with bullets, a connected session skips the whole entry for PhotonView
                    // prefabs.
                    if (o.hasPhotonView && PhotonNetwork.IsConnected) break;

                    GameObject go = Instantiate(o.pooledObject, pooledObjectParent);
                    go.SetActive(false);
                    pooledObjects.Add(go);

                    // Only effect entries get OnDisablePoolerMessage, both here and in
                    // CreateNewObjectToExpand.
                    if (o.isEffect)
                    {
                        go.AddComponent<OnDisablePoolerMessage>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// PhotonView prefabs go to the network pool while connected; everything else is looked up by
    /// the prefab's name and then positioned. Returns null when nothing is free and the pool can't
    /// grow.
    /// </summary>
    public GameObject GetPooledObject(GameObject go, Vector3 pos = new Vector3(), Quaternion rot = new Quaternion())
    {
        if (PhotonNetwork.IsConnected && CheckHasPhoton(go))
        {
            return FromNetworkPool(go, pos, rot);
        }

        GameObject localGO = GetPooledObject(go.name);
        if (localGO == null) return null;
        localGO.transform.position = pos;
        localGO.transform.rotation = rot;

        return localGO;
    }

    /// <summary>
    /// Reuses the first live, inactive network instance named "&lt;prefab&gt;(Clone)" and places
    /// it. Otherwise it spawns a scene object by the prefab's name and keeps it for later reuse.
    /// </summary>
    GameObject FromNetworkPool(GameObject go, Vector3 pos = new Vector3(), Quaternion rot = new Quaternion())
    {
        for (int i = 0; i < networkPool.Count; i++)
        {
            if (networkPool[i] != null && !networkPool[i].activeInHierarchy && networkPool[i].name == BuildString(go))
            {
                networkPool[i].transform.position = pos;
                networkPool[i].transform.rotation = rot;
                return networkPool[i];
            }
        }

        var netGo = PhotonNetwork.InstantiateSceneObject(go.name, pos, rot);

        if (netGo != null) networkPool.Add(netGo);

        return netGo;
    }

    /// <summary>
    /// gets an object from the pool
    /// </summary>
    /// <param name="goName">the object we want</param>
    public GameObject GetPooledObject(string goName)
    {
        if (ObjectFromPool(goName) != null)
        {
            return ObjectFromPool(goName);
        }

        if (ExpandPool(goName) != null)
        {
            return ExpandPool(goName);
        }

        MonoDebug.LogError("No " + goName + " object in pool. Returning null", true);
        return null;
    }

    GameObject ExpandPool(GameObject go)
    {
        return ExpandPool(go.name);
    }

    /// <summary>
    /// goName is the bare prefab name, without "(Clone)", because it is matched against itemsToPool
    /// entries.
    /// </summary>
    GameObject ExpandPool(string goName)
    {
        for (int i = 0; i < itemsToPool.Count; i++)
        {
            if (itemsToPool[i].pooledObject != null &&
                itemsToPool[i].pooledObject.name == goName &&
                itemsToPool[i].willGrow)
            {
                CreateNewObjectToExpand(i);

                return ObjectFromPool(goName);
            }
        }

        return null;
    }

    private void CreateNewObjectToExpand(int i)
    {
        GameObject go = Instantiate(itemsToPool[i].pooledObject, pooledObjectParent);
        go.SetActive(false);
        pooledObjects.Add(go);

        if (itemsToPool[i].isEffect)
        {
            go.AddComponent<OnDisablePoolerMessage>();
        }
    }

    GameObject ObjectFromPool(GameObject go)
    {
        return ObjectFromPool(go.name);
    }

    GameObject ObjectFromPool(string goName)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy && pooledObjects[i].name == BuildString(goName))
            {
                if (pooledObjects[i].transform.parent != null)
                {
                    pooledObjects[i].transform.SetParent(null);
                }

                // A deactivated parent can leave activeSelf true, so after detaching, the object
                // is switched off to make sure it is returned inactive.
                if (pooledObjects[i].activeSelf) pooledObjects[i].SetActive(false);

                return pooledObjects[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Shared by both BuildString overloads; setting Length to 0 clears it before each name is
    /// built.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    string BuildString(GameObject go)
    {
        sb.Length = 0;
        sb.Append(go.name);
        sb.Append("(Clone)");

        return sb.ToString();
    }

    string BuildString(string goName)
    {
        sb.Length = 0;
        sb.Append(goName);
        sb.Append("(Clone)");

        return sb.ToString();
    }

    public bool IsInPool(GameObject go)
    {
        if (pooledObjects.Contains(go))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Raised by EnableEffect and lowered by DisableEffect. The threshold checks use equality, so
    /// each screenshot fires when the count reaches that exact value: with a threshold of 25, going
    /// from 24 to 25 triggers it, going to 26 does not, and dropping below and climbing back
    /// triggers it again.
    /// </summary>
    int activeEffects;

    public void EnableEffect()
    {
        activeEffects++;

        if (activeEffects == GlobalController.instance.gameSettings.effectsForScreenshot1)
        {
            GlobalController.instance.screenshot.Take25Effects();
        }
        if (activeEffects == GlobalController.instance.gameSettings.effectsForScreenshot2)
        {
            GlobalController.instance.screenshot.Take30Effects();
        }
    }

    public void DisableEffect()
    {
        activeEffects--;
    }

    bool CheckHasPhoton(GameObject go)
    {
        return hasPhoton.Contains(go);
    }

    private void GenerateReport(bool b)
    {

    }

    /// <summary>
    /// The same GenerateReport delegate is removed in OnDisable, so a disabled pooler stays off the
    /// messenger's lists.
    /// </summary>
    private void OnEnable()
    {
        Messenger<bool>.AddListener("winPanel", GenerateReport);
        Messenger<bool>.AddListener("losePanel", GenerateReport);
    }

    private void OnDisable()
    {
        Messenger<bool>.RemoveListener("winPanel", GenerateReport);
        Messenger<bool>.RemoveListener("losePanel", GenerateReport);
    }
}
