/*
 * Empty component: its Start and Update methods do nothing.
 */
using UnityEngine;

public class TransitionAsset : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }


}
