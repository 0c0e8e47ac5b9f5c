/*
 * Keeps the first instance across scene loads; any later duplicate destroys its whole game object.
 */
using UnityEngine;

public class Persistent : MonoBehaviour
{
    public static Persistent thisScript;
 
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
