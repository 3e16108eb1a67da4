/*
 * Internal interface that exposes a single read-only boolean, isSingletonObject, to implementers.
 */
using UnityEngine;

internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
