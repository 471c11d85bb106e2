/*
 * Attaches a picked-up gun rigidbody to a ragdoll's chest and arms through joints, and aims it
 * each frame from a joystick vector. The gun's tag picks a two-hand or a one-hand setup. On the
 * owning or offline instance, Update reads input, flips the hands to match facing and toggles
 * melee, and FixedUpdate runs a downward raycast special. State changes that every client must see
 * go through Photon RPCs when connected, or are called directly offline. The owner streams
 * joystick to the other clients, and otherTarget is refreshed whenever the allTargets event fires.
 * Start must run before GetGun, since it fills armsRB and the player or bot reference.
 */
using UnityEngine;
using Photon.Pun;
using Ragdoll.Targets;
using Person;
using Person.Helpers;
using ArtificialIntelligence;

public class GunPosition : MonoBehaviour, IPunObservable
{
   #region Variables

   [Header("Two Hand Gun Setup")]
   public Vector2 rightConnectedAnchor;
   public Vector2 leftConnectedAnchor;
   /// <summary>
   /// Chest-relative anchor for the two-hand gun's distance joint. ChangeGunScalePos negates its x
   /// on each flip.
   /// </summary>
   public Vector2 gunDefaultPosition;
   /// <summary>
   /// Assigned only in SetTwoHandGun. ChangeGunScalePos reads it, so it is valid only after a
   /// two-hand gun has been taken.
   /// </summary>
   private DistanceJoint2D   dJoint;

   [Header("One Hand Gun Setup")]
   public Vector2 oneHandDefaultPos;
   public Rigidbody2D shootingArm;
   /// <summary>
   /// Scales the joystick into a one-hand anchor offset (see OneHandGunControl).
   /// </summary>
   public Vector2 joystickMod;
   private SpringJoint2D oneHandGunSJ;

   [Header("Other")]
   [SerializeField] internal CharacterType type;
   [SerializeField] internal Managers.InputManager inputManager;
   public Rigidbody2D chest;
   public float defaultArmGravity = 3f;
   public DistanceJoint2D leftArm;
   public DistanceJoint2D rightArm;
   public GameObject harleyHammer;
   private HarleyHammer hHammer;

   internal Rigidbody2D gunRB;
   /// <summary>
   /// Index 0 is the left arm and index 1 the right arm, both filled in Start.
   /// </summary>
   private Rigidbody2D[] armsRB = new Rigidbody2D[2];
   internal Player player;
   internal Bot bot;
   /// <summary>
   /// The facing last applied to the hands. Update compares it with joystick direction and with the
   /// character's own flip to decide when to re-flip.
   /// </summary>
   internal bool flip;
   [HideInInspector] public bool twoHands;
   [HideInInspector] public bool hasGun;
   /// <summary>
   /// Aim direction. It can be replaced by the aim-assist direction, and on remote instances it is
   /// overwritten by the network stream.
   /// </summary>
   [HideInInspector] public Vector2 joystick; 
   /// <summary>
   /// Joystick value before any aim-assist snapping.
   /// </summary>
   internal Vector2 rawJoystick;
   internal Target user;
   internal PhotonView photonView;
   internal bool melee;
   private MeleeCon meleeCon;
   internal Transform otherTarget;
   internal SpecialType specialType;
   /// <summary>
   /// Cooldown gate for HarleyHit, reset through Invoke.
   /// </summary>
   private bool harleyCanHit = true;
   public bool enableMelee = true;

   #endregion

   public GunPosition()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::.ctor");
   }

   #region MonoBehaviourCallbacks
   /// <summary>
   /// Any type other than Bot falls to the Player branch. Without a gun, both arm joints are
   /// disabled so the arms hang freely.
   /// </summary>
   private void Start()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::Start");
      if(harleyHammer != null)
      {
         hHammer = harleyHammer.GetComponent<HarleyHammer>();
      }
      if(enableMelee)
      {
         meleeCon = GetComponent<MeleeCon>();
      }      
      switch(type)
      {
         case CharacterType.Bot:
            bot = GetComponent<Bot>();
            if(meleeCon != null)
            {
               meleeCon.isBot = true;
            }
            if(bot.specials != null)
            {
               specialType = bot.specials.specialType;
            }
            break;

         default:
            player = GetComponent<Player>();
            if(meleeCon != null)
            {
               meleeCon.isBot = false;
            }
            if(player.specials != null)
            {
               specialType = player.specials.specialType;
            }
            break;
      }
      photonView = PhotonView.Get(this);
      user = GetComponent<Target>();
      armsRB[0] = leftArm.GetComponent<Rigidbody2D>();
      armsRB[1] = rightArm.GetComponent<Rigidbody2D>();
      if (!hasGun)
      {
         leftArm.enabled = false;
         rightArm.enabled = false;
      }
   }
   
   private void TakeGunStatistic()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::TakeGunStatistic");
      // && binds tighter than ||. The stat therefore counts when connected and owned, or when
      // offline for a player character outside the tutorial.
      if(PhotonNetwork.IsConnected && photonView.IsMine || (!PhotonNetwork.IsConnected
      && (int)user.type == (int)CharacterType.Player && !player.hm.tutorial))
      {
         PlayFabStats.instance.IncrementLocalStat(StatName.takeGun, 1, true);
      }      
   }   
   
   /// <summary>
   /// Any held gun is dropped first, which also resets hasGun and the arms. Melee stops, and
   /// gravity is zeroed so only the joints hold the gun. hasGun is set last, after DropGun has
   /// cleared it.
   /// </summary>
   public void GetGun(Rigidbody2D gun)
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::GetGun");
      if(hasGun)
      {
         DropGun();
      }
      if(melee)
      {
        meleeCon.StopMelee();
      }
      gunRB = gun;
      gunRB.GetComponent<Joint2D>().enabled = true;
      gunRB.gravityScale = 0;
      if (gunRB.gameObject.CompareTag("twoHandGun"))
      {
         twoHands = true;
         SetTwoHandGun();
      }
      else
      {
         twoHands = false;
         SetOneHandGun();
      }
      AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.takeGunAudio);
      TakeGunStatistic();
      hasGun = true;
   }
   
   /// <summary>
   /// RPC form: resolves the gun from its PhotonView id on each client.
   /// </summary>
   [PunRPC]
   private void GetGun(int id)
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::GetGun");
      GetGun(PhotonView.Find(id).GetComponent<Rigidbody2D>());
   }
   /// <summary>
   /// Ties the gun to the chest with its distance joint, connects both arms to it, and zeroes arm
   /// gravity so they don't sag. When the character already faces left, the arm anchors are swapped
   /// and the gun is mirrored.
   /// </summary>
   private void SetTwoHandGun()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::SetTwoHandGun");
      dJoint = gunRB.GetComponent<DistanceJoint2D>();
      dJoint.enabled = true;
      dJoint.connectedBody = chest;
      dJoint.connectedAnchor = gunDefaultPosition;
      leftArm.enabled = true;
      rightArm.enabled = true;
      leftArm.connectedBody = gunRB;
      rightArm.connectedBody = gunRB;
      // Local copy of the character's facing, stored into the field at the end of the method.
      bool flip = type == CharacterType.Player? player.flip : bot.flip;
      if (!flip)
      {
         leftArm.connectedAnchor = leftConnectedAnchor;
         rightArm.connectedAnchor = rightConnectedAnchor;
      }
      else
      {
         leftArm.connectedAnchor = rightConnectedAnchor;
         rightArm.connectedAnchor = leftConnectedAnchor;
         ChangeGunScalePos();
      }
      this.flip = flip;
      foreach (Rigidbody2D item in armsRB)
      {
         item.gravityScale = 0;
      }      
   }     

   /// <summary>
   /// Ties the gun to the chest with a spring joint. Only the left arm holds it, at the gun's
   /// origin, with hinge limits off so it can swing. The right arm is released, and the shooting
   /// arm's gravity is zeroed.
   /// </summary>
   private void SetOneHandGun()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::SetOneHandGun");
      oneHandGunSJ = gunRB.GetComponent<SpringJoint2D>();
      oneHandGunSJ.enabled = true;
      oneHandGunSJ.connectedBody = chest;
      oneHandGunSJ.connectedAnchor = oneHandDefaultPos;
      flip = type == CharacterType.Player? player.flip : bot.flip;
      leftArm.enabled = true;
      rightArm.enabled = false;
      leftArm.connectedBody = gunRB;
      leftArm.connectedAnchor = Vector2.zero;
      leftArm.GetComponent<HingeJoint2D>().useLimits = false;
      armsRB[0].gravityScale = 0;
      shootingArm.gravityScale = 0;      
   }
   
   /// <summary>
   /// Releases the joint, undoes any mirroring, unparents the gun, restores its gravity and throws
   /// it with an impulse of 10 toward the facing side: right when flip is false, left when true.
   /// </summary>
   public void DropGun()
   {   
      AndroidModel.AdInjectLog("xxz   GunPosition::DropGun");
      if (gunRB != null)
      {
         gunRB.GetComponent<GunController>().SetAim(false);
         gunRB.GetComponent<Joint2D>().enabled = false;
         gunRB.transform.localScale = Vector3.one;
         gunRB.transform.parent = null;
         gunRB.gravityScale = 3;
         if (!flip)
         {
            gunRB.AddForce(Vector2.right * 10f, ForceMode2D.Impulse);   
         }
         else
         {
            gunRB.AddForce(-Vector2.right * 10f, ForceMode2D.Impulse); 
         }                  
         gunRB = null;
      }      
      SetAfterGunState();
   }
   
   /// <summary>
   /// Restores the no-gun arm state: default gravity, arm joints off and hinge limits back on.
   /// </summary>
   private void SetAfterGunState()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::SetAfterGunState");
      hasGun = false;
      foreach (Rigidbody2D item in armsRB)
      {
         item.gravityScale = defaultArmGravity;
      }
      leftArm.enabled = false;
      rightArm.enabled = false;
      leftArm.GetComponent<HingeJoint2D>().useLimits = true;
      shootingArm.gravityScale = defaultArmGravity;
   }
   
   [PunRPC]
   public void DropGunOnPunch(bool release)
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::DropGunOnPunch");
      if (gunRB != null)
      {
         gunRB.GetComponent<Joint2D>().enabled = false;
         gunRB.GetComponent<GunController>().SetAfterPunchState(release);
         gunRB = null;
      }   
      SetAfterGunState();
   }   
   
   [PunRPC]
   private void SetNormalGunHands()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::SetNormalGunHands");
      if(type == CharacterType.Player)
      {
         player.ChangeJointLimit(player.iAnimation.elbowJoints, player.iAnimation.elbowNormalMin, 
               player.iAnimation.elbownNormalMax);
      }
      else
      {
         bot.ChangeJointLimit(bot.iAnimation.elbowJoints, bot.iAnimation.elbowNormalMin, 
               bot.iAnimation.elbownNormalMax);
      }      
      if (twoHands && gunRB != null)
      {
         ChangeGunScalePos();
         leftArm.connectedAnchor = leftConnectedAnchor;
         rightArm.connectedAnchor = rightConnectedAnchor;
      }
      if (melee)
      {
         meleeCon.SetNormalJoints();
      }
      flip = false;
   }

   [PunRPC]
   private void SetFlippedGunHands()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::SetFlippedGunHands");
      if(type == CharacterType.Player)
      {
         player.ChangeJointLimit(player.iAnimation.elbowJoints, player.iAnimation.elbowFlipMin, 
               player.iAnimation.elbowFlipMax);
      }
      else
      {
         bot.ChangeJointLimit(bot.iAnimation.elbowJoints, bot.iAnimation.elbowFlipMin, 
               bot.iAnimation.elbowFlipMax);
      }  
      if (twoHands && gunRB != null)
      {
         ChangeGunScalePos();
         leftArm.connectedAnchor = rightConnectedAnchor;
         rightArm.connectedAnchor = leftConnectedAnchor;
      }
      if (melee)
      {
         meleeCon.SetFlippedJoints();
      }
      flip = true;
   }  
   
   /// <summary>
   /// Negates the gun's x scale and the distance-joint anchor's x; for example, anchor (0.5, 0.2)
   /// becomes (-0.5, 0.2). It needs dJoint, so it is reached only on two-hand paths.
   /// </summary>
   private void ChangeGunScalePos()
   {  
      AndroidModel.AdInjectLog("xxz   GunPosition::ChangeGunScalePos");            
      Vector3 scale = gunRB.transform.localScale;     
      scale.x *= -1;
      gunRB.transform.localScale = scale;      
      Vector2 newDpos = dJoint.connectedAnchor;
      newDpos.x *= -1;
      dJoint.connectedAnchor = newDpos;
   }
   
   [PunRPC]
   private void SetMelee()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::SetMelee");
      if (flip)
      {
         meleeCon.SetFlippedJoints();
      }
      else
      {
         meleeCon.SetNormalJoints();
      }
      melee = true;
   }

   /// <summary>
   /// Only the owner, or any instance when offline, reads input and drives flips and melee. Aiming
   /// below runs on every instance that holds a gun, using the joystick that remote instances
   /// receive from the stream.
   /// </summary>
   private void Update()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::Update");
      if( (PhotonNetwork.IsConnected && photonView.IsMine) || 
         !PhotonNetwork.IsConnected )
      {
         if(type == CharacterType.Player)
         {
            joystick = inputManager.GunJoystick();
            rawJoystick = joystick;
         }
         // The character's facing, as distinct from the field this.flip that records the hands'
         // state.
         bool flip = type == CharacterType.Player? player.flip : bot.flip;
         MeleeCheck();
         // A joystick pointing left or right forces the matching hand facing. An x of exactly 0
         // makes the hands follow the character's facing instead.
         if (joystick.x < 0 && !this.flip)
         {
            if (PhotonNetwork.IsConnected)
            {
               photonView.RPC("SetFlippedGunHands", RpcTarget.All);
            }
            else
            {
               SetFlippedGunHands();
            }        
         }
         else if (joystick.x > 0 && this.flip)
         {
            if (PhotonNetwork.IsConnected)
            {
               photonView.RPC("SetNormalGunHands", RpcTarget.All);
            }
            else
            {
               SetNormalGunHands();
            }        
         }
         else if (joystick.x == 0 && flip != this.flip)
         {
            if (flip)
            {
               if (PhotonNetwork.IsConnected)
               {
                  photonView.RPC("SetFlippedGunHands", RpcTarget.All);
               }
               else
               {
                  SetFlippedGunHands();
               }        
            }
            else
            {
               if (PhotonNetwork.IsConnected)
               {
                  photonView.RPC("SetNormalGunHands", RpcTarget.All);
               }
               else
               {
                  SetNormalGunHands();
               } 
            }
         }
      }
      if(gunRB != null)
      {
         // Aim assist applies only to players. When the target is within distanceToCheck and less
         // than assistAngle off the aim, the joystick snaps to point straight at it. A zero
         // joystick is never snapped.
         if(otherTarget != null && type == CharacterType.Player 
         && Vector2.Distance(transform.position, otherTarget.position) 
         < GlobalController.instance.gameSettings.distanceToCheck 
         && Vector2.Angle(joystick, otherTarget.position - gunRB.transform.position) 
         < GlobalController.instance.gameSettings.assistAngle
         && joystick != Vector2.zero)
         {
            joystick = (otherTarget.position - gunRB.transform.position).normalized;
         }

         if(!twoHands)
         {
            OneHandGunControl();
         }
         // A mirrored gun's right axis points backwards, so the joystick is negated to keep the
         // muzzle toward the aim.
         if(gunRB.transform.localScale.x < 0)
         {
            gunRB.transform.right = -joystick;
         }
         else
         {
            gunRB.transform.right = joystick;
         }   
         // Keeps only the z angle, removing any x or y rotation that setting transform.right can
         // produce, so the gun stays in the 2D plane.
         gunRB.transform.rotation = Quaternion.Euler(0f, 0f, 
         gunRB.transform.rotation.eulerAngles.z);         
      }
   }

   /// <summary>
   /// The raycast special runs in the physics step, on the owner or offline only.
   /// </summary>
   private void FixedUpdate()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::FixedUpdate");
      if( (PhotonNetwork.IsConnected && photonView.IsMine) || 
         !PhotonNetwork.IsConnected )
      {
         HarleyQueen();
      }
   }

   #endregion   

   #region Other
   /// <summary>
   /// Bots feed their aim through here, because Update reads the input manager only for players.
   /// </summary>
   internal void BotJoystick(Vector2 normalizedDirection)
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::BotJoystick");
      joystick = normalizedDirection;
      rawJoystick = joystick;
   }   

   /// <summary>
   /// Melee is cleared once a gun is held. Without a gun, a non-zero joystick starts melee and a
   /// zero joystick stops it. Players using the moveAndShoot control type skip this check; for
   /// them, the trigger callbacks drive melee.
   /// </summary>
   private void MeleeCheck()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::MeleeCheck");
      if(hasGun && melee)
      {
         melee = false;
      }
      InputType newButtonsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
      switch (type)
      {
         case CharacterType.Bot:
            if(!hasGun && meleeCon != null)
            {
               if (!melee && joystick != Vector2.zero)
               {
                  if (PhotonNetwork.IsConnected)
                  {
                     photonView.RPC("SetMelee", RpcTarget.All);
                  }
                  else
                  {
                     SetMelee();
                  }            
               }
               else if (melee && joystick == Vector2.zero)
               {
                  if (PhotonNetwork.IsConnected)
                  {
                     photonView.RPC("StopMelee", RpcTarget.All);
                  }
                  else
                  {
                     meleeCon.StopMelee();
                  }
               }
            }
         break;

         default:
            if(!hasGun && meleeCon != null && newButtonsType != InputType.moveAndShoot)
            {
               if (!melee && joystick != Vector2.zero)
               {
                  if (PhotonNetwork.IsConnected)
                  {
                     photonView.RPC("SetMelee", RpcTarget.All);
                  }
                  else
                  {
                     SetMelee();
                  }            
               }
               else if (melee && joystick == Vector2.zero)
               {
                  if (PhotonNetwork.IsConnected)
                  {
                     photonView.RPC("StopMelee", RpcTarget.All);
                  }
                  else
                  {
                     meleeCon.StopMelee();
                  }   
               }
            }
         break;
      }
   }
   
   /// <summary>
   /// The raycast mask targets the opposing side: "enemyBody" when this object is on bodyLayer,
   /// "body" otherwise. A hit on a head-tagged rigidbody, while the hammer is inactive, fires
   /// HarleyHit on all clients.
   /// </summary>
   private void HarleyQueen()
   {  
      AndroidModel.AdInjectLog("xxz   GunPosition::HarleyQueen");
      if (specialType == SpecialType.HarleyQueen && harleyCanHit)
      {
         int mask;
         if(gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer)
         {
            mask = LayerMask.GetMask("enemyBody");
         }
         else
         {
            mask = LayerMask.GetMask("body");
         }         
       
         RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 
                            GlobalController.instance.gameSettings.specials.raycastLength, mask);
         if (hit && !harleyHammer.activeSelf && hit.rigidbody.gameObject.CompareTag("head"))
         {
            if (PhotonNetwork.IsConnected)
            {
               photonView.RPC("HarleyHit", RpcTarget.All, hit.point);
            }
            else
            {
               HarleyHit(hit.point);
            }         
         }
      }
   }
   
   [PunRPC]
   private void HarleyHit(Vector2 point)
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::HarleyHit");
      harleyCanHit = false;
      hHammer.target = point;
      harleyHammer.SetActive(true);
      Invoke("HarleyCanHit", GlobalController.instance.gameSettings.specials.harleyHitCooldown);
   }
   
   private void HarleyCanHit()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::HarleyCanHit");
      harleyCanHit = true;
   }
   #endregion

   #region Triggers
   /// <summary>
   /// The body mask has this object's own layer removed, so its own parts never count. For example,
   /// mask 24 on layer 3 becomes 16, and only a layer-4 collider passes. Players using moveAndShoot
   /// enter melee on body contact, while every other type also needs a non-zero joystick.
   /// </summary>
   private void OnTriggerEnter2D (Collider2D other) 
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::OnTriggerEnter2D");
      if (meleeCon != null)
      {
         LayerMask mask = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;
         mask &= ~(1 << gameObject.layer);
         bool layerCheck = mask.value == (mask | (1 << other.gameObject.layer));
         InputType newButtonsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
         switch (type)
         {
            case CharacterType.Player:
               if(layerCheck && newButtonsType == InputType.moveAndShoot && !melee)
               {
                  if(PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                  {
                     photonView.RPC("SetMelee", RpcTarget.All);
                  }
                  else
                  {
                     SetMelee();
                  }   
               }
            break;
   
            default:
               if(layerCheck && joystick != Vector2.zero && !melee)
               {
                  if(PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                  {
                     photonView.RPC("SetMelee", RpcTarget.All);
                  }
                  else
                  {
                     SetMelee();
                  }               
               }
            break;
         }         
      }      
   }
   /// <summary>
   /// Mirrors OnTriggerEnter2D: leaving a body collider stops melee under the same per-type
   /// conditions.
   /// </summary>
   private void OnTriggerExit2D (Collider2D other) 
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::OnTriggerExit2D");
      if (meleeCon != null)
      {
         LayerMask mask = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;
         mask &= ~(1 << gameObject.layer);
         bool layerCheck = mask.value == (mask | (1 << other.gameObject.layer));
         InputType newButtonsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
         switch (type)
         {
            case CharacterType.Player:
               if(layerCheck && newButtonsType == InputType.moveAndShoot && melee)
               {
                  if(PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                  {
                     photonView.RPC("StopMelee", RpcTarget.All);
                  }
                  else
                  {
                     meleeCon.StopMelee();
                  } 
               }
            break;
   
            default:
               if(layerCheck && joystick == Vector2.zero && melee)
               {
                  if(PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                  {
                     photonView.RPC("StopMelee", RpcTarget.All);
                  }
                  else
                  {
                     meleeCon.StopMelee();
                  }               
               }
            break;
         }      
      }      
   }   
   #endregion
   
   #region GunControls
   /// <summary>
   /// The gun's x scale is set to -1 when aiming left or flipped, and to 1 otherwise. A non-zero
   /// joystick moves the anchor, for example joystickMod (1.5, 1), default (0.8, 0.3) and joystick
   /// (0.6, 0.8) give (0.9, 1.1). A zero joystick returns x to plus or minus default.x by facing,
   /// and y to default.y.
   /// </summary>
   private void OneHandGunControl()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::OneHandGunControl");
      if((joystick.x < 0 || flip) && gunRB.transform.localScale.x != -1)
      {
         Vector3 gunRBScale = gunRB.transform.localScale;
         gunRBScale.x = -1;
         gunRB.transform.localScale = gunRBScale;
      }
      else if ((joystick.x > 0 || !flip) && gunRB.transform.localScale.x != 1)
      {
         Vector3 gunRBScale = gunRB.transform.localScale;
         gunRBScale.x = 1;
         gunRB.transform.localScale = gunRBScale;
      }

      Vector2 gunPos = oneHandGunSJ.connectedAnchor;
      if(joystick != Vector2.zero)
      {
         gunPos.x = joystick.x * joystickMod.x;
         gunPos.y = oneHandDefaultPos.y + joystick.y * joystickMod.y;
      }
      else
      {
         if(!flip && gunPos.x != oneHandDefaultPos.x)
         {
            gunPos.x = oneHandDefaultPos.x;
         }
         else if (flip && gunPos.x != -oneHandDefaultPos.x)
         {
            gunPos.x = -oneHandDefaultPos.x;
         }         
         gunPos.y = oneHandDefaultPos.y + joystick.y;
      }
      oneHandGunSJ.connectedAnchor = gunPos;
   }
   #endregion   



   #region PunPlayerMethods
   /// <summary>
   /// The owner writes joystick after Update, so any aim-assist result is included. The send and
   /// receive order must stay matched.
   /// </summary>
   public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::OnPhotonSerializeView");
      if(stream.IsWriting)
      {
         stream.SendNext(joystick);
      }
      else
      {
         joystick = (Vector2)stream.ReceiveNext();
      }
   }
   #endregion   

   #region Network
   /// <summary>
   /// The owner, or an offline player, targets what HealthDamageManager finds. Remote copies and
   /// offline bots target the local player.
   /// </summary>
   private void SetOtherTarget()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::SetOtherTarget");
      if(PhotonNetwork.IsConnected)
      {
         if(photonView.IsMine)
         {
            otherTarget = FindObjectOfType<Managers.HealthDamageManager>().FindOtherTarget();
         }
         else
         {
            otherTarget = Player.LocalPlayerInstance.transform;
         }
      }
      else
      {
         if(type == CharacterType.Player)
         {
            otherTarget = FindObjectOfType<Managers.HealthDamageManager>().FindOtherTarget();
         }
         else
         {
            otherTarget = Player.LocalPlayerInstance.transform;
         }
      }
   }
   #endregion

    #region Manager Handler
   /// <summary>
   /// Subscribing here and unsubscribing in OnDisable keeps disabled instances from being called.
   /// </summary>
   private void OnEnable()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::OnEnable");
      Messenger.AddListener(GameEvent.allTargets, SetOtherTarget);
   }
   private void OnDisable()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::OnDisable");
      Messenger.RemoveListener(GameEvent.allTargets, SetOtherTarget);      
   }
   #endregion
   #region Gizmos
   /// <summary>
   /// Draws the aim-assist reach from the gun toward otherTarget in the editor.
   /// </summary>
   private void OnDrawGizmosSelected()
   {
      AndroidModel.AdInjectLog("xxz   GunPosition::OnDrawGizmosSelected");
      if(gunRB != null && otherTarget != null)
      {
         Gizmos.DrawRay(gunRB.position, (otherTarget.position - gunRB.transform.position).normalized 
         * GlobalController.instance.gameSettings.distanceToCheck);
      }
   }
   #endregion   
}
