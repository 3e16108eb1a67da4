/*
 * Adds a ShakeThis extension that packs the force and duration into an iTween hashtable and shakes
 * the object's position.
 */
using UnityEngine;
using System.Collections;
public static class GameObjectExtensionsClass
{
    public static void ShakeThis(this GameObject gameObject, Vector3 force, float time)
    {
        Hashtable ht = new Hashtable();
        ht.Add("amount", force);
        ht.Add("time", time);
        iTween.ShakePosition(gameObject, ht);
    }
}
