/*
 * Keeps one instance alive across scene loads through its own static field; later copies destroy
 * their game objects.
 */
using UnityEngine;

public class PersistentCore : MonoBehaviour
{
    public static PersistentCore thisScript;
 
    void  Awake ()
    {
        if ( thisScript && thisScript != this)
        {
            Destroy(gameObject);
            return;
        }
 
        thisScript = this;
        DontDestroyOnLoad(this);
    }
}
