using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class AchievementInfo
{
    public string nameToDisplay;            //name of the Achievement
    public int index;
    public StatName statisticName;          //Enum with the corresponding Stat Name
    [JsonIgnore]
    public int currentPoints;               //Current Points in the Achievement
    public string description;              //Description of Task
    [Header("Points")]
    public int t1Pts;                       //Amount of Points to complete Tier 1(bronze)
    public int t2Pts;                       //Amount of Points to complete Tier 2(gold)
    public int t3Pts;                       //Amount of Points to complete Tier 3(diamond)
    [Header("Prize")]
    public int t1souls;                     //Amount of Souls of Tier 1(bronze)
    public int t1coins;
    public int t2souls;                     //Amount of Souls of Tier 2(gold)
    public int t2coins;
    public int t3souls;                     //Amount of Souls of Tier 3(diamond)
    public int t3coins;

    [Header("Status")]
    [JsonIgnore]
    public bool t1got;                      //A bool to X if the user is got Tier 1(bronze) OR IS IN PROGRESS!
    [JsonIgnore]
    public bool t2got;                      //A bool to X if the user is got Tier 2(gold) OR IS IN PROGRESS!
    [JsonIgnore]
    public bool t3got;                      //A bool to X if the user is got Tier 3(diamond) OR IS IN PROGRESS!
    [JsonIgnore]
    public bool t1claimed;                  //A bool if the user claimed Tier 1(bronze) to show the chest open
    [JsonIgnore]
    public bool t2claimed;                  //A bool if the user claimed Tier 2(gold) to show the chest open
    [JsonIgnore]
    public bool t3claimed;                  //A bool if the user claimed Tier 3(diamond) to show the chest open
    [JsonIgnore]
    public bool t1watch;                    //Watch Achievement(1,2,3 tiers) for the watch functionality
    [JsonIgnore]
    public bool t2watch;                    //Watch Achievement(1,2,3 tiers) for the watch functionality
    [JsonIgnore]
    public bool t3watch;                    //Watch Achievement(1,2,3 tiers) for the watch functionality
    [JsonIgnore]
    internal bool hasTiers = true;

    [Header("Images")]
    [JsonIgnore]
    public Sprite lockedImage;              //Not chest images to show from tier 1(bronze) to tier 3(diamond)
    [JsonIgnore]
    public Sprite tier1Image;               //Tier 1(bronze) chest image(CLOSED) and(OPEN) if the Got field is true
    [JsonIgnore]
    public Sprite tier2Image;               //Tier 2(gold) chest image(CLOSED) and(OPEN) if the Got field is true
    [JsonIgnore]
    public Sprite tier3Image;               //Tier 3(diamond) chest image(CLOSED) and(OPEN) if the Got field is true
    [JsonIgnore]
    public bool t1more;
    [JsonIgnore]
    public bool t2more;
    [JsonIgnore]
    public bool t3more;
}
