/*
 * Raises the static CreditsFinished event whenever a collider enters this object's trigger.
 */
using System;
using UnityEngine;

public class CreditsEndTrigger : MonoBehaviour {

    public static event Action CreditsFinished;

    void OnTriggerEnter(Collider collider)
    {
        
        if(CreditsFinished != null)
        {
            CreditsFinished();
        }
    }
}
