using Managers;
using Photon.Pun;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is responsible for spawning respawning items.
/// Its generic so you can use it to spawn other objects, like ammo, health, power up, etc. 
/// </summary>
public class GunSpawner : MonoBehaviour
{
    public enum SpawnType { Point, Bound }
    public SpawnType type;

    public Color boundColor;
    [SerializeField]//Create a rectangle around the object to define its area
    internal Vector2 boundingBox = Vector2.zero;

    public DropItem[] items;//an array of items that the spawner will spawn

    public float dropDeltaTime; //how oftern new item spawns
    public float startDelay = 3f;
    public ParticleSystem spawnEffect;//effect is played before gun is dropped
    public float effectSpawnDelay;//time between playing the efect and spawning the gun
    private float time = 0f; // for counting droptime
    private int fullChance; // how many items can dropp - summ of the item probabilities
    private bool firstSpawn = false;//have we spawned first item
    private int randomInt; //random int (from 0 to fullChance)
    private bool start = false;
    public bool waitForMessage = true;
    private PhotonView photonView;
    private bool isBotLevel = false;

    public GunSpawner()
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::.ctor");
    }

    void Start()
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::Start");
        photonView = PhotonView.Get(this);
        for (int i = 0; i < items.Length; i++)//adding all drop chances all the object can have
        {
            fullChance += items[i].dropChance;
        }
        if (!waitForMessage) start = true;
        if (FindObjectOfType<ArtificialIntelligence.BotDatabase.Database>() != null) isBotLevel = true;
    }

    void Update()
    { //if we started, we need to reset the timer on spawn each dropDeltaTime seconds
        AndroidModel.AdInjectLog("xxz   GunSpawner::Update");
        if (start)
        {
            time += Time.deltaTime;

            if (time >= startDelay && !firstSpawn) // if it is the first time we need to wait only startDelay seconds
            {
                //randomly select item
                GetRandomInt();

                if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                {
                    photonView.RPC("SelectGun", RpcTarget.All, randomInt);
                }
                else if (!PhotonNetwork.IsConnected)
                {
                    SelectGun(randomInt);
                }

                firstSpawn = true;//we need to wait for spawn time seconds from now
                time = 0f;
            }

            if (time >= dropDeltaTime && firstSpawn)
            {
                //randomly select item
                GetRandomInt();

                if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                {
                    photonView.RPC("SelectGun", RpcTarget.All, randomInt);
                }
                else if (!PhotonNetwork.IsConnected)
                {
                    SelectGun(randomInt);
                }

                time = 0f;
            }
        }
    }
    void GetRandomInt()
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::GetRandomInt");
        randomInt = UnityEngine.Random.Range(0, (fullChance + 1));
    }

    /// <summary>
    /// Spawns the gun depending on rand
    /// </summary>
    [PunRPC]
    void SelectGun(int rand)
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::SelectGun");
        int chances = 0;
        for (int i = 0; i < items.Length; i++)// go through all the items
        {
            int rangeEnd = chances + items[i].dropChance;
            if (i == items.Length - 1) rangeEnd++;
            if (rand >= chances && rand < rangeEnd) // if rand is in this item range
            {
                Vector2 pos = SpawnPoint();
                if (spawnEffect != null)
                {
                    spawnEffect.gameObject.transform.position = pos;
                    spawnEffect.Play();
                }
                //spawn its object
                StartCoroutine(SpawnGun(items[i].gun, pos));
                break;//dont go any further
            }
            chances = rangeEnd; //if not, lets see if the gun is in the next object item
        }
    }

    Vector2 SpawnPoint()
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::SpawnPoint");
        Vector2 pos = transform.position;

        if (type == SpawnType.Bound)//unless its a point type, take its bounding box into account
        {
            if (boundingBox != Vector2.zero)//but only if it has a bounding box
            {
                float halfWidth = boundingBox.x / 2f;
                pos = new Vector2(transform.position.x + UnityEngine.Random.Range(-halfWidth, halfWidth), transform.position.y);
            }
            else (type) = SpawnType.Point;
        }

        return pos;//decide where to spawn and return the position
    }

    void OnDrawGizmos()
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::OnDrawGizmos");
        //make cool wire cubes
        Gizmos.color = boundColor;
        Gizmos.DrawWireCube(transform.position, new Vector3(boundingBox.x, boundingBox.y, 1f));
    }

    IEnumerator SpawnGun(GameObject gunObj, Vector2 position)
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::SpawnGun");
        yield return new WaitForSeconds(effectSpawnDelay);
        GameObject g = ObjectPooler.instance.GetPooledObject(gunObj, position, Quaternion.identity);
        if (g == null) yield break;
        g.SetActive(true);
    }

    private void StartSpawn()
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::StartSpawn");
        start = true;
    }

    private void OnSlideMiddle()
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::OnSlideMiddle");
        start = false;
    }

    private void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::OnEnable");
        Messenger.AddListener("startSpawn", StartSpawn);
        Messenger.AddListener("slideMiddle", OnSlideMiddle);
    }

    private void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   GunSpawner::OnDisable");
        Messenger.RemoveListener("startSpawn", StartSpawn);
        Messenger.RemoveListener("slideMiddle", OnSlideMiddle);
    }
}
